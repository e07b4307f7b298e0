using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CalbeNia.DAL.Interface;

namespace CalbeNia.DAL
{
    /// <summary>
    /// Generic primary key
    /// </summary>
    /// <remarks>
    /// Encapsulates one or multiple values with tools like type conversion and 
    /// value getter and settle.
    /// </remarks>
    public class PrimaryKey
    {
        #region Protected Fields

        /// <summary>
        /// Primary key values
        /// </summary>
        private PrimaryKeyValue[] values;

        #endregion

        #region Public Properties

        /// <summary>
        /// Collection of offsets
        /// </summary>
        /// <value>The offsets.</value>
        /// <remarks>
        /// Useful for structures with values group, for example query rows,
        /// where primary key/keys are not at the firs place
        /// </remarks>
        public int[] Offsets
        {
            // Returns a fresh array, so writing into it never changes the stored offsets; assign
            // the whole property instead.
            get
            {
                int[] array = new int[values.Length];

                for (int i = 0; i < values.Length; i++)
                    array[i] = values[i].Offset;
                
                return array;
            }

            set
            {
                // Copies by position and reads only as many entries as there are key values. A
                // shorter array throws IndexOutOfRangeException, and extra entries are ignored.
                for (int i = 0; i < values.Length; i++)
                    values[i].Offset = value[i];
            }
        }
        
        /// <summary>
        /// Gets or sets the values.
        /// </summary>
        /// <value>The values.</value>
        public object[] Values
        {
            get
            {
                // Each element comes from the value's getter delegate, so the result is a snapshot
                // taken at the moment of the read.
                object[] array = new object[values.Length];

                for (int i = 0; i < values.Length; i++)
                    array[i] = values[i].Value;

                return array;
            }

            set 
            {
                // Writes go through each setter delegate with no type conversion. The assigned
                // array must hold at least as many elements as there are key values.
                for (int i = 0; i < values.Length; i++)
                    values[i].Value = value[i];
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PrimaryKey"/> class.
        /// </summary>
        /// <param name="values">The values.</param>
        public PrimaryKey(params PrimaryKeyValue[] values)
        {
            // The array is stored as given, not copied, so a caller that keeps it can still change
            // this key's entries.
            this.values = values;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrimaryKey"/> class.
        /// </summary>
        public PrimaryKey()
        {
            // The default key is one int column at offset 0. Its getter always returns 0 and its
            // setter discards the value, so assignments to this key have no effect.
            values = new PrimaryKeyValue[] { new PrimaryKeyValue(0, typeof(int),
                () => { return 0; }, (object value) => { }) };
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the keys.
        /// </summary>
        /// <value>The keys.</value>
        [XmlIgnore]
        public PrimaryKeyValue[] Keys
        {
            // Exposes the internal array itself, so changes made through it affect this key
            // directly.
            get { return values; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the offsets.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<int> GetOffsets()
        {
            foreach (var entry in values)
                yield return entry.Offset;
        }

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<object> GetValues()
        {
            foreach (var entry in values)
                yield return entry.Value;

        }

        /// <summary>
        /// Sets the values.
        /// </summary>
        /// <param name="typeConverter">The type converter.</param>
        /// <param name="newValues">The new values.</param>
        public void SetValues(IFactoryTypeConverter typeConverter, object[] newValues)
        {
            // With no converter, values are assigned as they are, which is the same as setting
            // Values.
            if (typeConverter == null)
            {
                Values = newValues;
                return;
            }

            // Each incoming value is converted to the declared Type of its slot before it is
            // stored. For example, a long 5 for an int slot is handed to the converter with
            // typeof(int).
            for (int i = 0; i < values.Length; i++)
                values[i].Value = typeConverter.ConvertSetValue(newValues[i], values[i].Type);
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="PrimaryKey"/> to <see cref="System.Int32"/>.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator int(PrimaryKey key)
        {
            object value;
            // Only a single-value key whose current value is a boxed int converts. A composite
            // key, or a key holding long or decimal, throws instead.
            if (key.values.Length != 1 || !((value = key.values[0].Value) is int))
                throw new InvalidCastException("PrimaryKey cannot be converted into primitive type: int");
            return (int)value;
        }
        
        #endregion
    }

    /// <summary>
    /// Enclosed primary key value
    /// </summary>
    /// <remarks>
    /// Encapsulates one primary key value, with delegates getter and setter,
    /// offset within the group (e.g. query row; not necessary), and type.
    /// </remarks>
    public class PrimaryKeyValue
    {
        #region Subclasses
       
        /// <summary>
        /// Method to get the value.
        /// </summary>
        /// <returns>Value retrieved.</returns>
        public delegate object GetterDelegate();
        
        /// <summary>
        /// Method to store the value.
        /// </summary>
        /// <param name="value">Value to store.</param>
        public delegate void SetterDelegate(object value);
        
        #endregion

        #region Protected Fields
        
        /// <summary>
        /// Value offset within the group
        /// </summary>
        private int offset;
      
        /// <summary>
        /// Getter delegate for value
        /// </summary>
        private GetterDelegate getter;
       
        /// <summary>
        /// Setter delegate for value
        /// </summary>
        private SetterDelegate setter;
       
        /// <summary>
        /// Value type
        /// </summary>
        private Type type;
        
        #endregion

        #region Public Properties
   
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public Type Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        /// <value>The offset.</value>
        public int Offset
        {
            get { return offset; }
            set { offset = value; }
        }
       
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public object Value
        {
            // Throws if no getter is set, and calls every getter subscribed through ValueGetter
            // while returning only the last result.
            get { return getter(); }
            // Throws if no setter is set. Every setter subscribed through ValueSetter receives the
            // value.
            set { setter(value); }
        }
        
        /// <summary>
        /// Registers the value getter.
        /// </summary>
        /// <value>The value getter.</value>
        public event GetterDelegate ValueGetter
        {
            // Combines with the delegate passed to the constructor instead of replacing it.
            add { getter += value; }
            remove { getter -= value; }
        }

        /// <summary>
        /// Registers the value stter.
        /// </summary>
        /// <value>The value stter.</value>
        public event SetterDelegate ValueSetter
        {
            add { setter += value; }
            remove { setter -= value; }
        }
        
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PrimaryKeyValue"/> class.
        /// </summary>
        /// <param name="offset">The offset.</param>
        /// <param name="type">The type.</param>
        /// <param name="getter">The getter.</param>
        /// <param name="setter">The setter.</param>
        public PrimaryKeyValue(int offset, Type type, GetterDelegate getter, SetterDelegate setter)
        {
            this.offset = offset;
            this.type = type;
            this.getter = getter;
            this.setter = setter;
        }
        
        #endregion
    }
}
