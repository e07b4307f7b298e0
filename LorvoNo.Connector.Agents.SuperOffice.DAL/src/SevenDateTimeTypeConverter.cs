using System;
using System.Collections.Generic;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL
{
    /// <summary>
    /// This datetype converter makes it easier to handle values of 7.x
    /// database
    /// </summary>
    public class SevenDateTimeTypeConverter : IFactoryTypeConverter
    {
        #region convert methods
        /// <summary>
        /// Converts a 7 series unix time seconds to DateTime
        /// Please note that the converted datetime does NOT
        /// make lorvono time to datetime conversion!
        /// </summary>
        /// <param name="value">7.x unix time</param>
        /// <returns>
        /// Universal datetime
        /// </returns>
        public static DateTime ToDateTime(int value)
        {
            // Any exception in the conversion is swallowed here and DateTime.MinValue is returned,
            // so callers never see a throw from this overload.
            try
            {
                // Special cases
                if (value == 0)
                {
                    // unknown starting datetime
                    return new DateTime(1760, 1, 1);
                }
                // Kind is Unspecified. The value is seconds after midnight 1970-01-01, for example
                // 86400 gives 1970-01-02 00:00:00, and negative values give dates before 1970.
                DateTime dt = new DateTime(1970, 1, 1);

                dt = dt.AddSeconds(value);

                // Sono sette datetime
                return dt;                
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Converts a 7 series unix time seconds to DateTime
        /// Please note that the converted datetime does NOT
        /// make lorvono time to datetime conversion!
        /// </summary>
        /// <param name="value">7.x unix time</param>
        /// <returns>
        /// DateTime adjusted with the given kind
        /// </returns>
        public static DateTime ToDateTime(int value, DateTimeKind kind)
        {
            // Special cases
            if (value == 0)
            {
                // unknown starting datetime
                return new DateTime(1760, 1, 1,0,0,0,kind);
            }
            // Unlike the overload above, this one has no try/catch, so any exception reaches the
            // caller. The zero case keeps the requested kind as well.
            DateTime dt = new DateTime(1970, 1, 1,0,0,0,0,kind);

            dt = dt.AddSeconds(value);
            return dt;
        }

        /// <summary>
        /// Returns unix time
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int ToUnixTime(DateTime value)
        {
            // Any failure during the subtraction or the cast yields 0, the same value the database
            // uses for "no date".
            try
            {
                DateTime startTime = new DateTime(1970, 1, 1);
                // Dates before the epoch, including the 1760 "no date" marker, all collapse to 0.
                // For example, 1760-01-01 becomes 0, and 0 maps back to 1760-01-01.
                if (value < startTime)
                {
                    return 0;
                }
                // The cast truncates fractional seconds, so 1970-01-01 00:00:01.9 becomes 1. Kind
                // is ignored, so a UTC and a local value with equal ticks give the same number.
                return (int)(value - startTime).TotalSeconds;
            }
            catch { return 0; }
        }

        /// <summary>
        /// Converts a value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public object ConvertSetValue(object value, Type type)
        {
            // Convert date
            if (value is DateTime)
                return ToUnixTime((DateTime)value);
            if (value is DateTime?)
            {
                var nVal = (DateTime?)value;
                if (value == null)
                    return DBNull.Value;
                return ToUnixTime(nVal.GetValueOrDefault());
            }

            // Convert DBNull to null
            if (value == DBNull.Value)
                return null;

            // Keep as is
            return value;            
        }

        /// <summary>
        /// Converts multiple set values
        /// </summary>
        /// <param name="values"></param>
        public void ConvertSetValues(object[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                // Entries are converted in place. Only DateTime entries become ints; DBNull and
                // all other values are left unchanged.
                if (values[i] is DateTime)
                    values[i] = ToUnixTime((DateTime)values[i]);
                else if (values[i] is DateTime?)
                {
                    var nVal = (DateTime?)values[i];
                    values[i] = (nVal == null ? DBNull.Value : (object)ToUnixTime(nVal.Value));
                }
            }
        }

        /// <summary>
        /// Converts multiple get values
        /// </summary>
        /// <param name="values"></param>
        public void ConvertGetValues(object[] values)
        {
        }
        #endregion
    }
}
