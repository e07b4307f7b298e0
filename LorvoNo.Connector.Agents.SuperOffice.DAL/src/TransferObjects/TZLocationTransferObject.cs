using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Structure;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>
    /// Transferobject which contains row data for the database table TZLocation.
    /// </summary>
    public class TzlocationTransferObject: ITransferObject, IPrimaryKeyAccessor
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
        /// This property, maps the column 'TZLOCATIONID' in the database table. The column has the following properties: not null.
        /// </summary>
        protected int tZLocationId;
        /// <summary>
        /// This property, maps the column 'COUNTRY_ID' in the database table. The column has the following properties: not null.
        /// </summary>
        protected int countryId;
        /// <summary>
        /// This property, maps the column 'LOCATION_CODE' in the database table. The column has the following properties: type = (NVARCHAR) size = 20: no default value, nullable.
        /// </summary>
        protected string locationCode;
        /// <summary>
        /// This property, maps the column 'GROUP_NAME' in the database table. The column has the following properties: type = (NVARCHAR) size = 50: no default value, nullable.
        /// </summary>
        protected string groupName;
        /// <summary>
        /// This property, maps the column 'REGION_NAME' in the database table. The column has the following properties: type = (NVARCHAR) size = 100: no default value, nullable.
        /// </summary>
        protected string regionName;
        /// <summary>
        /// This property, maps the column 'CITIES' in the database table. The column has the following properties: type = (NCLOB|NVARCHAR) size = -1: no default value, nullable.
        /// </summary>
        protected string cities;
        /// <summary>
        /// This property, maps the column 'SHORT_NAME' in the database table. The column has the following properties: not null.
        /// </summary>
        protected string shortName;
        /// <summary>
        /// This property, maps the column 'DESCRIPTION' in the database table. The column has the following properties: type = (NVARCHAR) size = 1000: no default value, nullable.
        /// </summary>
        protected string description;
        /// <summary>
        /// This property, maps the column 'IS_BUILT_IN' in the database table. The column has the following properties: default value = (0), not null.
        /// </summary>
        protected Nullable<short> isBuiltIn;
        /// <summary>
        /// This property, maps the column 'IS_ACTIVE' in the database table. The column has the following properties: default value = (1), not null.
        /// </summary>
        protected Nullable<short> isActive;
        /// <summary>
        /// This property, maps the column 'IS_DELETED' in the database table. The column has the following properties: default value = (0), not null.
        /// </summary>
        protected Nullable<short> isDeleted;
        /// <summary>
        /// This property, maps the column 'REGISTERED' in the database table. The column has the following properties: not null.
        /// </summary>
        protected int registered;
        /// <summary>
        /// This property, maps the column 'REGISTERED_ASSOCIATEID' in the database table. The column has the following properties: not null.
        /// </summary>
        protected int registeredAssociateId;
        /// <summary>
        /// This property, maps the column 'UPDATED' in the database table. The column has the following properties: not null.
        /// </summary>
        protected int updated;
        /// <summary>
        /// This property, maps the column 'UPDATED_ASSOCIATEID' in the database table. The column has the following properties: not null.
        /// </summary>
        protected int updatedAssociateId;
        /// <summary>
        /// This property, maps the column 'UPDATED_COUNT' in the database table. The column has the following properties: not null.
        /// </summary>
        protected short updatedCount;
        #endregion

        /// <summary>
        /// Create a new Transferobject, and initialize the primairy key.
        /// </summary>
        public TzlocationTransferObject()
        {
            // Single-part key bound to tZLocationId through delegates, so reading the key always
            // yields the current field value.
            _primaryKey = new PrimaryKey(new PrimaryKeyValue[] { new PrimaryKeyValue(0, typeof(int), delegate() { return tZLocationId; }, delegate(object value) { tZLocationId = (int)value; }) });
        }

        #region IPrimaryKeyAccessor Members

        /// <summary>
        /// Returns the constructor-built key.
        /// </summary>
        PrimaryKey IPrimaryKeyAccessor.GetID()
        {
            return _primaryKey;
        }

        /// <summary>
        /// The new key's values reach tZLocationId through this object's key.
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
            // Sixteen values in the column order SetObject reads, 0 to 15. The nullable string
            // columns and the three flag fields are turned into DBNull.Value when null.
            return new object[] { tZLocationId, countryId, (locationCode == null ? DBNull.Value : (object)locationCode), (groupName == null ? DBNull.Value : (object)groupName), (regionName == null ? DBNull.Value : (object)regionName), (cities == null ? DBNull.Value : (object)cities), (shortName == null ? DBNull.Value : (object)shortName), (description == null ? DBNull.Value : (object)description), (isBuiltIn == null ? DBNull.Value : (object)isBuiltIn.Value), (isActive == null ? DBNull.Value : (object)isActive.Value), (isDeleted == null ? DBNull.Value : (object)isDeleted.Value), registered, registeredAssociateId, updated, updatedAssociateId, updatedCount };
        }

        /// <summary>
        /// The method will set the object from the database values.
        /// </summary>
        /// <param name="typeConverter">Interface reference which have the option to convert.(if it is not null)</param>
        /// <param name="values">The array of objects from the database.</param>
        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
        {
            // Without a converter the integer columns must arrive as boxed int; any other numeric
            // box throws InvalidCastException.
            if(typeConverter == null)
            {
                tZLocationId = (int)values[0];
                countryId = (int)values[1];
                // Each string column maps DBNull to null, including shortName, so a read row can
                // hold null in fields that are passed unchanged on write.
                locationCode = (values[2] == DBNull.Value ? null : (string)values[2]);
                groupName = (values[3] == DBNull.Value ? null : (string)values[3]);
                regionName = (values[4] == DBNull.Value ? null : (string)values[4]);
                cities = (values[5] == DBNull.Value ? null : (string)values[5]);
                shortName = (values[6] == DBNull.Value ? null : (string)values[6]);
                description = (values[7] == DBNull.Value ? null : (string)values[7]);
                // The flag fields unbox only from a boxed short; a boxed int or byte throws.
                isBuiltIn = (values[8] == DBNull.Value ? null : (Nullable<short>)values[8]);
                isActive = (values[9] == DBNull.Value ? null : (Nullable<short>)values[9]);
                isDeleted = (values[10] == DBNull.Value ? null : (Nullable<short>)values[10]);
                registered = (int)values[11];
                registeredAssociateId = (int)values[12];
                updated = (int)values[13];
                updatedAssociateId = (int)values[14];
                // updatedCount goes through Convert.ToInt16, so any numeric box in the range
                // -32768 to 32767 is accepted, e.g. int 5 becomes 5; larger values throw
                // OverflowException.
                updatedCount = Convert.ToInt16(values[15]);
            }
            else
            {
                // With a converter every column, nullable or not, is converted to its field type,
                // and DBNull handling is left to the converter.
                this.tZLocationId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
                this.countryId = (int)typeConverter.ConvertSetValue(values[1], typeof(int));
                this.locationCode = (string)typeConverter.ConvertSetValue(values[2], typeof(string));
                this.groupName = (string)typeConverter.ConvertSetValue(values[3], typeof(string));
                this.regionName = (string)typeConverter.ConvertSetValue(values[4], typeof(string));
                this.cities = (string)typeConverter.ConvertSetValue(values[5], typeof(string));
                this.shortName = (string)typeConverter.ConvertSetValue(values[6], typeof(string));
                this.description = (string)typeConverter.ConvertSetValue(values[7], typeof(string));
                this.isBuiltIn = (Nullable<short>)typeConverter.ConvertSetValue(values[8], typeof(Nullable<short>));
                this.isActive = (Nullable<short>)typeConverter.ConvertSetValue(values[9], typeof(Nullable<short>));
                this.isDeleted = (Nullable<short>)typeConverter.ConvertSetValue(values[10], typeof(Nullable<short>));
                this.registered = (int)typeConverter.ConvertSetValue(values[11], typeof(int));
                this.registeredAssociateId = (int)typeConverter.ConvertSetValue(values[12], typeof(int));
                this.updated = (int)typeConverter.ConvertSetValue(values[13], typeof(int));
                this.updatedAssociateId = (int)typeConverter.ConvertSetValue(values[14], typeof(int));
                this.updatedCount = (short)typeConverter.ConvertSetValue(values[15], typeof(short));
            }
        }
        #endregion
    }
}
