/*
 * Moves a user group between typed fields and a flat value array, with DBNull standing for empty
 * optional columns in both directions. The constructor binds the key to userGroupId. SetObject
 * reads values through a converter when one is given, and otherwise by direct casts.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>
    /// This object represents the properties and methods of a Usergroup.
    /// Row object for a user group with eleven columns, written and read in the same index order.
    /// </summary>
    [System.Serializable]
    public class UsergroupTransferObject : CalbeNia.DAL.Interface.ITransferObject, CalbeNia.DAL.Interface.IPrimaryKeyAccessor
    {
        protected CalbeNia.DAL.PrimaryKey _primaryKey;
        protected int userGroupId;
        protected string name;
        protected short? rank;
        protected string tooltip;
        protected short? deleted;
        protected short? type;
        protected int registered;
        protected int registeredAssociateId;
        protected int updated;
        protected int updatedAssociateId;
        protected short updatedCount;
        public UsergroupTransferObject()
        {
            // Key value at index 0 whose getter and setter close over userGroupId, so the key
            // always reflects the field.
            _primaryKey = new CalbeNia.DAL.PrimaryKey(new CalbeNia.DAL.PrimaryKeyValue(
                        0,
                        typeof(int),
                        () => { return userGroupId; },
                        (object value) => { userGroupId = (int)value; }));
        }

        CalbeNia.DAL.PrimaryKey CalbeNia.DAL.Interface.IPrimaryKeyAccessor.GetID()
        {
            return _primaryKey;
        }

        void CalbeNia.DAL.Interface.IPrimaryKeyAccessor.SetID(CalbeNia.DAL.PrimaryKey key)
        {
            // Copies the values into the existing key so its lambdas stay bound to this instance.
            _primaryKey.Values = key.Values;
        }

        object[] CalbeNia.DAL.Interface.ITransferObject.GetObject()
        {
            object[] __retVal = new object[11];
            __retVal[0] = this.userGroupId;
            __retVal[1] = this.name;
            // Rank, tooltip, deleted and type go out as DBNull.Value when null; for example, a
            // group with no rank puts DBNull at index 2. Name is stored as it is.
            __retVal[2] = this.rank == null ? System.DBNull.Value : (object)this.rank.Value;
            __retVal[3] = this.tooltip == null ? System.DBNull.Value : (object)this.tooltip;
            __retVal[4] = this.deleted == null ? System.DBNull.Value : (object)this.deleted.Value;
            __retVal[5] = this.type == null ? System.DBNull.Value : (object)this.type.Value;
            __retVal[6] = this.registered;
            __retVal[7] = this.registeredAssociateId;
            __retVal[8] = this.updated;
            __retVal[9] = this.updatedAssociateId;
            __retVal[10] = this.updatedCount;
            return __retVal;
        }

        void CalbeNia.DAL.Interface.ITransferObject.SetObject(CalbeNia.DAL.Interface.IFactoryTypeConverter typeConverter, object[] values)
        {
            if (typeConverter != null)
            {
                // Each column is converted to the exact target type before the cast, including
                // short? for the optional numbers.
                this.userGroupId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
                this.name = (string)typeConverter.ConvertSetValue(values[1], typeof(string));
                this.rank = (short?)typeConverter.ConvertSetValue(values[2], typeof(short?));
                this.tooltip = (string)typeConverter.ConvertSetValue(values[3], typeof(string));
                this.deleted = (short?)typeConverter.ConvertSetValue(values[4], typeof(short?));
                this.type = (short?)typeConverter.ConvertSetValue(values[5], typeof(short?));
                this.registered = (int)typeConverter.ConvertSetValue(values[6], typeof(int));
                this.registeredAssociateId = (int)typeConverter.ConvertSetValue(values[7], typeof(int));
                this.updated = (int)typeConverter.ConvertSetValue(values[8], typeof(int));
                this.updatedAssociateId = (int)typeConverter.ConvertSetValue(values[9], typeof(int));
                this.updatedCount = (short)typeConverter.ConvertSetValue(values[10], typeof(short));
            }
            else
            {
                this.userGroupId = (int)values[0];
                this.name = (string)(values[1] == System.DBNull.Value ? null : values[1]);
                // Optional shorts are unboxed after the DBNull check, so any other value must be a
                // boxed short. A boxed int throws InvalidCastException here.
                this.rank = (values[2] == System.DBNull.Value ? null : (short?)values[2]);
                this.tooltip = (string)(values[3] == System.DBNull.Value ? null : values[3]);
                this.deleted = (values[4] == System.DBNull.Value ? null : (short?)values[4]);
                this.type = (values[5] == System.DBNull.Value ? null : (short?)values[5]);
                // The four audit ints are unboxed directly and must arrive as boxed ints.
                this.registered = (int)values[6];
                this.registeredAssociateId = (int)values[7];
                this.updated = (int)values[8];
                this.updatedAssociateId = (int)values[9];
                // updatedCount alone goes through Convert.ToInt16, which accepts any numeric type
                // in range; for example, a boxed int 2 becomes 2.
                this.updatedCount = System.Convert.ToInt16(values[10]);
            }
        }
    }
}
