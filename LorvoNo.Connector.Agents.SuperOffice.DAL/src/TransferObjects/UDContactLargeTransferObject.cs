using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Structure;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>
    /// Transferobject which contains row data for the database table UDContactLarge.
    /// </summary>
    public class UdcontactlargeTransferObject: ITransferObject, IPrimaryKeyAccessor
    {
        #region PrimaryKeys
        /// <summary>
        /// Primairy Key for the Transferobjects. The PrimaryKeyValue objects contains getter and setter delegates.
        /// This is used for inserting and updating rows.
        /// </summary>
        protected PrimaryKey _primaryKey;
        #endregion

        #region Properties
        /// <summary>
        /// This property, maps the column 'UDCONTACTLARGEID' in the database table. The column has the following properties: not null.
        /// </summary>
        protected int udcontactLargeId;
        /// <summary>
        /// This property, maps the column 'STRING41' in the database table. The column has the following properties: type = (NCLOB|NVARCHAR) size = -1: no default value, nullable.
        /// </summary>
        protected string string41;
        /// <summary>
        /// This property, maps the column 'STRING42' in the database table. The column has the following properties: type = (NCLOB|NVARCHAR) size = -1: no default value, nullable.
        /// </summary>
        protected string string42;
        /// <summary>
        /// This property, maps the column 'STRING43' in the database table. The column has the following properties: type = (NCLOB|NVARCHAR) size = -1: no default value, nullable.
        /// </summary>
        protected string string43;
        /// <summary>
        /// This property, maps the column 'STRING44' in the database table. The column has the following properties: type = (NCLOB|NVARCHAR) size = -1: no default value, nullable.
        /// </summary>
        protected string string44;
        /// <summary>
        /// This property, maps the column 'STRING45' in the database table. The column has the following properties: type = (NCLOB|NVARCHAR) size = -1: no default value, nullable.
        /// </summary>
        protected string string45;
        /// <summary>
        /// This property, maps the column 'STRING46' in the database table. The column has the following properties: type = (NCLOB|NVARCHAR) size = -1: no default value, nullable.
        /// </summary>
        protected string string46;
        /// <summary>
        /// This property, maps the column 'STRING47' in the database table. The column has the following properties: type = (NCLOB|NVARCHAR) size = -1: no default value, nullable.
        /// </summary>
        protected string string47;
        /// <summary>
        /// This property, maps the column 'STRING48' in the database table. The column has the following properties: type = (NCLOB|NVARCHAR) size = -1: no default value, nullable.
        /// </summary>
        protected string string48;
        /// <summary>
        /// This property, maps the column 'STRING49' in the database table. The column has the following properties: type = (NCLOB|NVARCHAR) size = -1: no default value, nullable.
        /// </summary>
        protected string string49;
        #endregion

        /// <summary>
        /// Create a new Transferobject, and initialize the primairy key.
        /// </summary>
        public UdcontactlargeTransferObject()
        {
            // Single-part key bound to udcontactLargeId through delegates, so the key always reads
            // and writes the live field.
            _primaryKey = new PrimaryKey(new PrimaryKeyValue[] { new PrimaryKeyValue(0, typeof(int), delegate() { return udcontactLargeId; }, delegate(object value) { udcontactLargeId = (int)value; }) });
        }

        #region IPrimaryKeyAccessor Members

        /// <summary>
        /// Returns the key built in the constructor.
        /// </summary>
        PrimaryKey IPrimaryKeyAccessor.GetID()
        {
            return _primaryKey;
        }

        /// <summary>
        /// The given key's values are written into udcontactLargeId through this object's key.
        /// </summary>
        void IPrimaryKeyAccessor.SetID(PrimaryKey key)
        {
            _primaryKey.Values = key.Values;
        }

        #endregion

        #region ITransferObject Members

        /// <summary>
        /// the method will return all the objects in an array of objects.
        /// </summary>
        /// <returns>object[] contains the objects off the TransferObject.</returns>
        object[] ITransferObject.GetObject()
        {
            // Ten values: the id at index 0, then string41 to string49 at indexes 1 to 9. Every
            // null string is sent as DBNull.Value, so empty text ("") and a missing value stay
            // distinct on write.
            return new object[] { udcontactLargeId, (string41 == null ? DBNull.Value : (object)string41), (string42 == null ? DBNull.Value : (object)string42), (string43 == null ? DBNull.Value : (object)string43), (string44 == null ? DBNull.Value : (object)string44), (string45 == null ? DBNull.Value : (object)string45), (string46 == null ? DBNull.Value : (object)string46), (string47 == null ? DBNull.Value : (object)string47), (string48 == null ? DBNull.Value : (object)string48), (string49 == null ? DBNull.Value : (object)string49) };
        }

        /// <summary>
        /// The method will set the object from the database values.
        /// </summary>
        /// <param name="typeConverter">Interface reference which have the option to convert.(if it is not null)</param>
        /// <param name="values">The array of objects from the database.</param>
        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
        {
            // Without a converter the id must be a boxed int, and each string column either DBNull
            // or a string; any other type throws InvalidCastException.
            if(typeConverter == null)
            {
                udcontactLargeId = (int)values[0];
                string41 = (values[1] == DBNull.Value ? null : (string)values[1]);
                string42 = (values[2] == DBNull.Value ? null : (string)values[2]);
                string43 = (values[3] == DBNull.Value ? null : (string)values[3]);
                string44 = (values[4] == DBNull.Value ? null : (string)values[4]);
                string45 = (values[5] == DBNull.Value ? null : (string)values[5]);
                string46 = (values[6] == DBNull.Value ? null : (string)values[6]);
                string47 = (values[7] == DBNull.Value ? null : (string)values[7]);
                string48 = (values[8] == DBNull.Value ? null : (string)values[8]);
                string49 = (values[9] == DBNull.Value ? null : (string)values[9]);
            }
            else
            {
                // With a converter each column is converted to its field type; whether DBNull
                // becomes null is up to the converter.
                this.udcontactLargeId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
                this.string41 = (string)typeConverter.ConvertSetValue(values[1], typeof(string));
                this.string42 = (string)typeConverter.ConvertSetValue(values[2], typeof(string));
                this.string43 = (string)typeConverter.ConvertSetValue(values[3], typeof(string));
                this.string44 = (string)typeConverter.ConvertSetValue(values[4], typeof(string));
                this.string45 = (string)typeConverter.ConvertSetValue(values[5], typeof(string));
                this.string46 = (string)typeConverter.ConvertSetValue(values[6], typeof(string));
                this.string47 = (string)typeConverter.ConvertSetValue(values[7], typeof(string));
                this.string48 = (string)typeConverter.ConvertSetValue(values[8], typeof(string));
                this.string49 = (string)typeConverter.ConvertSetValue(values[9], typeof(string));
            }
        }
        #endregion
    }
}
