/*
 * Converts between data value types with fixed en-US formatting, so numbers and booleans read and
 * write the same way whatever the thread culture is. One shared instance is exposed through
 * Instance, and the protected constructor means only subclasses can create others. Besides
 * ConvertTo, it defines one routine per target type (string, long, decimal and bool), stored in a
 * map keyed by that type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace LorvoNo.Connector.Plumbing
{
    public class DataValueDefaultConverter : IDataValueConverter
    {
        /// <summary>
        /// Same shape as ConvertTo, so a routine can stand in for a call aimed at its target type.
        /// </summary>
        protected delegate object ConversionDelegate(Type sourceType, object source, Type destinationType);

        /// <summary>
        /// Created by its initializer before the constructor body runs, so InitializeConversionMap
        /// can fill it.
        /// </summary>
        protected Dictionary<Type,ConversionDelegate> conversionMap = new Dictionary<Type,ConversionDelegate>();

        protected CultureInfo culture;
        protected NumberFormatInfo formatProvider;

        public static DataValueDefaultConverter Instance
        {
            get { return instance; }
        }

        protected DataValueDefaultConverter()
        {
            // A fixed culture keeps "1.5" parsing as one and a half regardless of the machine's
            // regional settings.
            this.culture = CultureInfo.GetCultureInfoByIetfLanguageTag("en-US");
            this.formatProvider = this.culture.NumberFormat;
            this.InitializeConversionMap();
        }

        protected void InitializeConversionMap()
        {

            // Keyed by destination type; each routine then branches on the source type.
            this.conversionMap[typeof(string)] = ConvertString;
            this.conversionMap[typeof(long)] = ConvertInt64;
            this.conversionMap[typeof(decimal)] = ConvertDecimal;
            this.conversionMap[typeof(bool)] = ConvertBool;

        }

        /// <summary>
        /// Each routine returns null for source types other than string, long, decimal and bool,
        /// and its casts throw InvalidCastException when source does not match sourceType.
        /// </summary>
        protected object ConvertString(Type sourceType,object source,Type destinationType)
        {
            
            if (sourceType.Equals(typeof(string)))
            {
                return source as string;
            }

            if (sourceType.Equals(typeof(long)))
            {
                // Plain digits without grouping, e.g. 1234L gives "1234".
                return Convert.ToString((long)source, this.formatProvider);
            }

            if (sourceType.Equals(typeof(decimal)))
            {
                return Convert.ToString((decimal)source, this.formatProvider);
            }

            if (sourceType.Equals(typeof(bool)))
            {
                // Booleans become "True" or "False".
                return Convert.ToString((bool)source, this.formatProvider);
            }

            return null;
            
        }

        protected object ConvertInt64(Type sourceType,object source,Type destinationType)
        {
            if (sourceType.Equals(typeof(string)))
            {
                return Convert.ToInt64(source as string, this.formatProvider);
            }

            if (sourceType.Equals(typeof(long)))
            {
                return (long)source;
            }

            if (sourceType.Equals(typeof(decimal)))
            {
                // Convert.ToInt64 rounds a decimal to the nearest even integer, so 2.5 becomes 2
                // and 3.5 becomes 4; values beyond the long range throw OverflowException.
                return Convert.ToInt64((decimal)source, this.formatProvider);
            }

            if (sourceType.Equals(typeof(bool)))
            {
                // true gives 1 and false gives 0.
                return Convert.ToInt64((bool)source, this.formatProvider);
            }
            
            return null;
        }

        protected object ConvertDecimal(Type sourceType, object source, Type destinationType)
        {
            if (sourceType.Equals(typeof(string)))
            {
                return Convert.ToDecimal(source as string, this.formatProvider);
            }

            if (sourceType.Equals(typeof(long)))
            {
                return Convert.ToDecimal((long)source);
            }

            if (sourceType.Equals(typeof(decimal)))
            {
                return (decimal)source;
            }

            if (sourceType.Equals(typeof(bool)))
            {
                return Convert.ToDecimal((bool)source, this.formatProvider);
            }

            return null;
        }

        protected object ConvertBool(Type sourceType, object source, Type destinationType)
        {
            if (sourceType.Equals(typeof(string)))
            {
                // Accepts "True" or "False" in any letter case with surrounding spaces trimmed; a
                // null string gives false, and other text throws FormatException.
                return Convert.ToBoolean(source as string, this.formatProvider);
            }

            if (sourceType.Equals(typeof(long)))
            {
                // Any nonzero number gives true and zero gives false.
                return Convert.ToBoolean((long)source, this.formatProvider);
            }

            if (sourceType.Equals(typeof(decimal)))
            {
                return Convert.ToBoolean((decimal)source, this.formatProvider);
            }

            if (sourceType.Equals(typeof(bool)))
            {
                return (bool)source;
            }

            return null;
        }


        /// <summary>
        /// Created once when the class is first used, and shared by DataValue and by the message id
        /// and hasher converters.
        /// </summary>
        protected static readonly DataValueDefaultConverter instance = new DataValueDefaultConverter();

        public object ConvertTo(Type sourceType,object source, Type destinationType)
        {
            // Uses Convert.ChangeType under en-US, e.g. "3.25" to decimal gives 3.25m; a null
            // source with a value type target, or a non-IConvertible source not already of the
            // target type, throws InvalidCastException.
            return Convert.ChangeType(source, destinationType, this.culture);
        }
    }
}
