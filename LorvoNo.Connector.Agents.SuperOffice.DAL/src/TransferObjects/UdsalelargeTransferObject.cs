/*
 * Holds one row of the Udsalelarge table as an integer key plus nine string columns, and converts
 * it to and from a positional object array for the CalbeNia data layer. The constructor builds a
 * primary key whose single value reads and writes udsalelargeId through delegates, so GetID and
 * SetID act on that field. GetObject and SetObject share one column order: index 0 is the key and
 * indexes 1 to 9 are string41 to string49. The two methods must change together.
 */
using System;
using CalbeNia.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects {
    /// <summary>
    /// Represents data from the table Udsalelarge.
    /// </summary>
    public class UdsalelargeTransferObject : CalbeNia.DAL.Interface.ITransferObject, CalbeNia.DAL.Interface.IPrimaryKeyAccessor {

        #region Constructor
		public UdsalelargeTransferObject() {
            // The getter and setter lambdas capture this instance, so the key always shows the
            // current udsalelargeId. The setter casts to int and throws on any other boxed type.
            // Position 0 with type int makes this the only key part.
            _primaryKey = new CalbeNia.DAL.PrimaryKey(new CalbeNia.DAL.PrimaryKeyValue[] { new CalbeNia.DAL.PrimaryKeyValue(0, typeof(int), new CalbeNia.DAL.PrimaryKeyValue.GetterDelegate(() => udsalelargeId), new CalbeNia.DAL.PrimaryKeyValue.SetterDelegate((object value) => { udsalelargeId = (int)value; })) });
		}
        #endregion

        #region Private member storage
        /// <summary>
        /// Set once in the constructor and shared by GetID and SetID.
        /// </summary>
        protected CalbeNia.DAL.PrimaryKey _primaryKey;
		protected int udsalelargeId;
		protected string string41;
		protected string string42;
		protected string string43;
		protected string string44;
		protected string string45;
		protected string string46;
		protected string string47;
		protected string string48;
		protected string string49;
        #endregion

        #region Interface Accessor methods
        CalbeNia.DAL.PrimaryKey CalbeNia.DAL.Interface.IPrimaryKeyAccessor.GetID() { return _primaryKey; }
        /// <summary>
        /// Writes the given key's values into udsalelargeId through this object's key.
        /// </summary>
        void CalbeNia.DAL.Interface.IPrimaryKeyAccessor.SetID(CalbeNia.DAL.PrimaryKey key) { _primaryKey.Values = key.Values; }
        /// <summary>
        /// Null strings become DBNull.Value so that the array can feed database parameters. The int
        /// key is boxed as it is.
        /// </summary>
        object[] CalbeNia.DAL.Interface.ITransferObject.GetObject() {
			return new object[] {
				udsalelargeId, 
                (object)string41 ?? (object)DBNull.Value, 
                (object)string42 ?? (object)DBNull.Value, 
                (object)string43 ?? (object)DBNull.Value, 
                (object)string44 ?? (object)DBNull.Value, 
                (object)string45 ?? (object)DBNull.Value, 
                (object)string46 ?? (object)DBNull.Value, 
                (object)string47 ?? (object)DBNull.Value, 
                (object)string48 ?? (object)DBNull.Value, 
                (object)string49 ?? (object)DBNull.Value, 
			};
        }
        /// <summary>
        /// Expects at least ten values in GetObject's order. A shorter array throws
        /// IndexOutOfRangeException.
        /// </summary>
        void CalbeNia.DAL.Interface.ITransferObject.SetObject(CalbeNia.DAL.Interface.IFactoryTypeConverter typeConverter, object[] values) {
			if (typeConverter == null) {
				// With no converter, DBNull in a string column becomes null. The key cast throws
				// unless values[0] is a boxed int; for example, a boxed long 5 fails.
				udsalelargeId = (int)values[0];
				string41 = (string)(values[1] == DBNull.Value ? null : values[1]);
				string42 = (string)(values[2] == DBNull.Value ? null : values[2]);
				string43 = (string)(values[3] == DBNull.Value ? null : values[3]);
				string44 = (string)(values[4] == DBNull.Value ? null : values[4]);
				string45 = (string)(values[5] == DBNull.Value ? null : values[5]);
				string46 = (string)(values[6] == DBNull.Value ? null : values[6]);
				string47 = (string)(values[7] == DBNull.Value ? null : values[7]);
				string48 = (string)(values[8] == DBNull.Value ? null : values[8]);
				string49 = (string)(values[9] == DBNull.Value ? null : values[9]);
			} else {
				// With a converter, each raw value is converted to the target type before the
				// cast, so the converter decides how null and DBNull are handled.
				udsalelargeId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
				string41 = (string)typeConverter.ConvertSetValue(values[1], typeof(string));
				string42 = (string)typeConverter.ConvertSetValue(values[2], typeof(string));
				string43 = (string)typeConverter.ConvertSetValue(values[3], typeof(string));
				string44 = (string)typeConverter.ConvertSetValue(values[4], typeof(string));
				string45 = (string)typeConverter.ConvertSetValue(values[5], typeof(string));
				string46 = (string)typeConverter.ConvertSetValue(values[6], typeof(string));
				string47 = (string)typeConverter.ConvertSetValue(values[7], typeof(string));
				string48 = (string)typeConverter.ConvertSetValue(values[8], typeof(string));
				string49 = (string)typeConverter.ConvertSetValue(values[9], typeof(string));
			}
        }
        #endregion

	}
}
