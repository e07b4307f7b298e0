using System;

namespace LorvoNo.Connector.Plumbing
{
    /// <summary>
    /// Holds one value with its strong type and converts on the way in and out: setters convert the
    /// incoming value to the strong type, and getters convert the stored value to the requested
    /// type. A value that implements IDataValueConverter does its own conversion. Otherwise the
    /// replaceable Converter is used, which defaults to the shared default converter.
    /// </summary>
    public class DataValue : IDataValue
    {
        /// <summary>
        /// Starts as string; only the constructors and SetValueStrong change it.
        /// </summary>
        private Type strongType = typeof(string);
        private object value;
        private IDataValueConverter converter = DataValueDefaultConverter.Instance;

        public Type StrongType
        {
            get { return strongType; }
        }

        public string String
        {
            get { return GetValue<string>(); }
            set { SetValue<string>(value); }
        }

        public long Integer
        {
            get { return GetValue<long>(); }
            set { SetValue<long>(value); }
        }

        public decimal Decimal
        {
            get {  return GetValue<decimal>(); }
            set { SetValue<decimal>(value); }
        }

        public bool Bool
        {
            get { return GetValue<bool>(); }
            set { SetValue<bool>(value); }
        }

        public DateTime DateTime
        {
            get { return GetValue<DateTime>(); }
            set{ SetValue<DateTime>(value); }
        }

        public IDataValueConverter Converter
        {
            get { return this.converter; }
            set { this.converter = value; }
        }

        public bool ConversionAvailable<TValueType>()
        {
            return ConversionAvailable(typeof(TValueType));
        }

        /// <summary>
        /// Returns true only for string, long, decimal and bool; DateTime is not in the list.
        /// </summary>
        public bool ConversionAvailable(Type valueType)
        {
            return valueType.Equals(typeof(string)) ||
                valueType.Equals(typeof(long)) ||
                valueType.Equals(typeof(decimal)) ||
                valueType.Equals(typeof(bool));
        }

        public TValueType GetDirect<TValueType>() where TValueType:class
        {
            // Returns the stored object as it is when it is of that reference type, and null
            // otherwise; no conversion runs.
            return this.value as TValueType;
        }

        public TValueType GetValue<TValueType>()
        {
            //Object assignment
            
            if (this.value is IDataValueConverter)
            {
                // A stored value that converts itself decides the result; for example, a stored
                // MessageId answers a string request with its hex extended key.
                return (TValueType)((IDataValueConverter)this.value).ConvertTo(this.strongType, this.value, typeof(TValueType));
            }

            // Example: after new DataValue(5) the value is 5L with strong type long, and reading
            // String yields "5" through the converter.
            return (TValueType)this.converter.ConvertTo(this.strongType,this.value, typeof(TValueType));
        }

        public void SetValue<TValueType>(TValueType value)
        {
            //Object assignment
            if (value is IDataValueConverter)
            {
                // A converter value decides its own stored form; a MessageHasher set into a
                // string-typed value is stored as its hex digest.
                this.value = ((IDataValueConverter)value).ConvertTo(typeof(TValueType),value,this.strongType);
                return;
            }
            // Example: setting String = "42" on a long-typed value stores 42L, so SetValue never
            // changes the strong type.
            this.value = this.converter.ConvertTo(typeof(TValueType), value, this.strongType);
        }

        /// <summary>
        /// Stores the value without conversion and adopts its type as the strong type
        /// </summary>
        public void SetValueStrong<TValueType>(TValueType value)
        {
            this.value = value;
            this.strongType = typeof(TValueType);
        }

        /// <summary>
        /// Shared by all constructors; stores the value without conversion.
        /// </summary>
        private void Initialize(Type type,object value)
        {
            this.strongType = type;
            this.value = value;
        }

        public DataValue(string value)
        {
            Initialize(typeof(string), value);
        }

        public DataValue(long value)
        {
            Initialize(typeof(long), value);
        }

        public DataValue (int value)
        {
            // Ints are widened and stored as long, so this value behaves like one built from a
            // long.
            Initialize(typeof(long), Convert.ToInt64(value));
        }

        public DataValue(decimal value)
        {
            Initialize(typeof(decimal), value);
        }

        public DataValue(double value)
        {
            // Doubles and floats are stored as decimal; Convert.ToDecimal throws OverflowException
            // outside the decimal range.
            Initialize(typeof(decimal), Convert.ToDecimal(value));
        }

        public DataValue(float value)
        {
            Initialize(typeof(decimal), Convert.ToDecimal(value));
        }

        public DataValue(bool value)
        {
            Initialize(typeof(bool), value);
        }

        public DataValue(DateTime value)
        {
            Initialize(typeof(DateTime), value);
        }

        /// <summary>
        /// The caller must make the value match the type; nothing is checked here.
        /// </summary>
        public DataValue(Type type,object value)
        {
            Initialize(type, value);
        }
    }
}
