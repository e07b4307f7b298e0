/*
 * Moves a web link between typed fields and a flat array of seventeen column values. GetObject
 * boxes the fields and turns empty nullable ids into DBNull.Value. SetObject fills the fields
 * back, either through a supplied converter or by direct casts that turn DBNull into null. The key
 * object built in the constructor reads and writes urlId itself, so key and field cannot disagree.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>
    /// This object represents the properties and methods of a Url.
    /// Row object for a web link. GetObject and SetObject share one fixed column order, so adding
    /// or moving a field means changing both arrays at the same index.
    /// </summary>
    [System.Serializable]
    public class UrlTransferObject : CalbeNia.DAL.Interface.ITransferObject, CalbeNia.DAL.Interface.IPrimaryKeyAccessor
    {
        protected CalbeNia.DAL.PrimaryKey _primaryKey;
        protected int urlId;
        protected int? contactId;
        protected int? personId;
        protected int? projectId;
        protected int? reservedId1;
        protected int? reservedId2;
        protected short type;
        protected string description;
        protected string urlAddress;
        protected short rank;
        protected int registered;
        protected int registeredAssociateId;
        protected int updated;
        protected int updatedAssociateId;
        protected short updatedCount;
        protected string urlAddress1;
        protected string urlAddress2;
        public UrlTransferObject()
        {
            // One int key value at index 0 whose getter and setter close over urlId, so setting
            // the key's value sets the field.
            _primaryKey = new CalbeNia.DAL.PrimaryKey(new CalbeNia.DAL.PrimaryKeyValue(
                        0,
                        typeof(int),
                        () => { return urlId; },
                        (object value) => { urlId = (int)value; }));
        }

        CalbeNia.DAL.PrimaryKey CalbeNia.DAL.Interface.IPrimaryKeyAccessor.GetID()
        {
            return _primaryKey;
        }

        void CalbeNia.DAL.Interface.IPrimaryKeyAccessor.SetID(CalbeNia.DAL.PrimaryKey key)
        {
            // Copies the incoming values into the existing key instead of replacing it, so the
            // lambdas bound to this instance stay in use.
            _primaryKey.Values = key.Values;
        }

        object[] CalbeNia.DAL.Interface.ITransferObject.GetObject()
        {
            // Nullable ids go out as DBNull.Value when empty; for example, a link with no project
            // puts DBNull at index 3. The non-nullable numbers are boxed as they are.
            return new object[] { this.urlId, this.contactId == null ? System.DBNull.Value : (object)this.contactId.Value, this.personId == null ? System.DBNull.Value : (object)this.personId.Value, this.projectId == null ? System.DBNull.Value : (object)this.projectId.Value, this.reservedId1 == null ? System.DBNull.Value : (object)this.reservedId1.Value, this.reservedId2 == null ? System.DBNull.Value : (object)this.reservedId2.Value, (object)this.type, this.description, this.urlAddress, (object)this.rank, (object)this.registered, (object)this.registeredAssociateId, (object)this.updated, (object)this.updatedAssociateId, (object)this.updatedCount, (object)this.urlAddress1, (object)this.urlAddress2 };
        }

        void CalbeNia.DAL.Interface.ITransferObject.SetObject(CalbeNia.DAL.Interface.IFactoryTypeConverter typeConverter, object[] values)
        {
            if (typeConverter != null)
            {
                // With a converter, every column is converted to the field's exact type before the
                // cast, so the source value need not already be that type.
                this.urlId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
                this.contactId = (int?)typeConverter.ConvertSetValue(values[1], typeof(int?));
                this.personId = (int?)typeConverter.ConvertSetValue(values[2], typeof(int?));
                this.projectId = (int?)typeConverter.ConvertSetValue(values[3], typeof(int?));
                this.reservedId1 = (int?)typeConverter.ConvertSetValue(values[4], typeof(int?));
                this.reservedId2 = (int?)typeConverter.ConvertSetValue(values[5], typeof(int?));
                this.type = (short)typeConverter.ConvertSetValue(values[6], typeof(short));
                this.description = (string)typeConverter.ConvertSetValue(values[7], typeof(string));
                this.urlAddress = (string)typeConverter.ConvertSetValue(values[8], typeof(string));
                this.rank = (short)typeConverter.ConvertSetValue(values[9], typeof(short));
                this.registered = (int)typeConverter.ConvertSetValue(values[10], typeof(int));
                this.registeredAssociateId = (int)typeConverter.ConvertSetValue(values[11], typeof(int));
                this.updated = (int)typeConverter.ConvertSetValue(values[12], typeof(int));
                this.updatedAssociateId = (int)typeConverter.ConvertSetValue(values[13], typeof(int));
                this.updatedCount = (short)typeConverter.ConvertSetValue(values[14], typeof(short));
                this.urlAddress1 = (string)typeConverter.ConvertSetValue(values[15], typeof(string));
                this.urlAddress2 = (string)typeConverter.ConvertSetValue(values[16], typeof(string));
            }
            else
            {
                // Without a converter, int columns are unboxed directly. This throws
                // InvalidCastException unless the value is a boxed int, so a boxed long fails.
                this.urlId = (int)values[0];
                // Nullable ids check for DBNull first and map it to null; any other value must
                // still be a boxed int.
                this.contactId = (values[1] == System.DBNull.Value ? null : (int?)values[1]);
                this.personId = (values[2] == System.DBNull.Value ? null : (int?)values[2]);
                this.projectId = (values[3] == System.DBNull.Value ? null : (int?)values[3]);
                this.reservedId1 = (values[4] == System.DBNull.Value ? null : (int?)values[4]);
                this.reservedId2 = (values[5] == System.DBNull.Value ? null : (int?)values[5]);
                // Short columns use Convert.ToInt16 instead, which accepts any numeric type in
                // range. A boxed int 3 becomes 3, while 40000 throws OverflowException.
                this.type = System.Convert.ToInt16(values[6]);
                // DBNull in a string column becomes null; a value of any other non-string type
                // throws on the cast.
                this.description = (string)(values[7] == System.DBNull.Value ? null : values[7]);
                this.urlAddress = (string)(values[8] == System.DBNull.Value ? null : values[8]);
                this.rank = System.Convert.ToInt16(values[9]);
                this.registered = (int)values[10];
                this.registeredAssociateId = (int)values[11];
                this.updated = (int)values[12];
                this.updatedAssociateId = (int)values[13];
                this.updatedCount = System.Convert.ToInt16(values[14]);
                this.urlAddress1 = (string)(values[15] == System.DBNull.Value ? null : values[15]);
                this.urlAddress2 = (string)(values[16] == System.DBNull.Value ? null : values[16]);
            }
        }
    }
}
