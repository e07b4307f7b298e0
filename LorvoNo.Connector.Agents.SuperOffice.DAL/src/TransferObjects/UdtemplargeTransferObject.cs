/*
 * Carries one database row between the data layer and its caller: an integer key and nine nullable
 * strings. GetObject flattens the fields into a ten-slot array, key first and the strings in
 * order, turning null strings into DBNull.Value. SetObject reads an array of that layout back into
 * the fields. The primary key object wraps udtempLargeId through delegates, so GetID and SetID
 * work on the same field the arrays carry. Both array methods depend on the same slot order, so a
 * field that is added or moved must change in both together.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>
    /// This class maps to a transfer object of type Udtemplarge
    /// in the database. It implements the strongly typed accessors to the properties of the database object.
    /// It implements <see cref="ITransferObject"/> and <see cref="IPrimaryKeyAccessor"/>
    /// to provide the basic functionality of a transfer object.
    /// </summary>
    public class UdtemplargeTransferObject : ITransferObject, IPrimaryKeyAccessor
    {
        #region Fields
        /// <summary>
        /// Built once in the constructor and handed out by GetID; callers receive this instance, so
        /// later writes to udtempLargeId show through it.
        /// </summary>
        protected PrimaryKey _primaryKey;
        protected int udtempLargeId;
        /// <summary>
        /// string41 to string49 occupy slots 1 to 9 of the value array, in that order; null in a
        /// field stands for a database null.
        /// </summary>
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

        /// <summary>
        /// The key is not a copy of udtempLargeId: its getter and setter delegates read and write
        /// the field live, so the key and the field always agree.
        /// </summary>
        public UdtemplargeTransferObject()
        {
            #region Initializer
            _primaryKey = new PrimaryKey(new PrimaryKeyValue[] { new PrimaryKeyValue(0, typeof(System.Int32), delegate() { return udtempLargeId; }, delegate(object value) { udtempLargeId = (System.Int32)value; }) });
            #endregion
        }

        #region IPrimaryKeyAccessor Members

		PrimaryKey IPrimaryKeyAccessor.GetID()
		{
            return _primaryKey;
		}

        void IPrimaryKeyAccessor.SetID(PrimaryKey key)
        {
            // The values of a key passed here are written into udtempLargeId through this
            // object's key.
            _primaryKey.Values = key.Values;
        }

        #endregion

        #region ITransferObject Members

        object[] ITransferObject.GetObject()
		{
			// Ten slots: one for the key plus nine strings.
			object[] values = new object[10];

            #region Serializer
            // The key is boxed as it is; an int cannot be null, so there is no DBNull case here.
            values[0] = udtempLargeId;
            // For example, a null string41 becomes DBNull.Value in slot 1, and SetObject without a
            // converter turns it back into null.
            values[1] = string41 == null ? (object)DBNull.Value : (object)string41;
            values[2] = string42 == null ? (object)DBNull.Value : (object)string42;
            values[3] = string43 == null ? (object)DBNull.Value : (object)string43;
            values[4] = string44 == null ? (object)DBNull.Value : (object)string44;
            values[5] = string45 == null ? (object)DBNull.Value : (object)string45;
            values[6] = string46 == null ? (object)DBNull.Value : (object)string46;
            values[7] = string47 == null ? (object)DBNull.Value : (object)string47;
            values[8] = string48 == null ? (object)DBNull.Value : (object)string48;
            values[9] = string49 == null ? (object)DBNull.Value : (object)string49;
            #endregion

			return values;
        }

        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values) 
        {

            #region Deserializer
            // Without a converter the array must already hold the exact runtime types: slot 0 a
            // boxed int, and slots 1 to 9 strings or DBNull.Value, or the casts throw
            // InvalidCastException; fewer than ten slots throws IndexOutOfRangeException.
            if(typeConverter == null) {
                udtempLargeId = (System.Int32)values[0];
                string41 = (System.String)(values[1] == DBNull.Value ? null : values[1]);
                string42 = (System.String)(values[2] == DBNull.Value ? null : values[2]);
                string43 = (System.String)(values[3] == DBNull.Value ? null : values[3]);
                string44 = (System.String)(values[4] == DBNull.Value ? null : values[4]);
                string45 = (System.String)(values[5] == DBNull.Value ? null : values[5]);
                string46 = (System.String)(values[6] == DBNull.Value ? null : values[6]);
                string47 = (System.String)(values[7] == DBNull.Value ? null : values[7]);
                string48 = (System.String)(values[8] == DBNull.Value ? null : values[8]);
                string49 = (System.String)(values[9] == DBNull.Value ? null : values[9]);
            }else{ 
                // With a converter, each slot is passed with its target type and the result is
                // cast; how DBNull is handled is left to the converter.
                udtempLargeId = (System.Int32)typeConverter.ConvertSetValue(values[0], typeof(System.Int32));
                string41 = (System.String)typeConverter.ConvertSetValue(values[1], typeof(System.String));
                string42 = (System.String)typeConverter.ConvertSetValue(values[2], typeof(System.String));
                string43 = (System.String)typeConverter.ConvertSetValue(values[3], typeof(System.String));
                string44 = (System.String)typeConverter.ConvertSetValue(values[4], typeof(System.String));
                string45 = (System.String)typeConverter.ConvertSetValue(values[5], typeof(System.String));
                string46 = (System.String)typeConverter.ConvertSetValue(values[6], typeof(System.String));
                string47 = (System.String)typeConverter.ConvertSetValue(values[7], typeof(System.String));
                string48 = (System.String)typeConverter.ConvertSetValue(values[8], typeof(System.String));
                string49 = (System.String)typeConverter.ConvertSetValue(values[9], typeof(System.String));
            }
            #endregion
        }

        #endregion
    }
}
