/*
 * Moves one user preference between typed fields and a twelve-value array. GetObject flattens the
 * fields, and SetObject fills them back through a converter or by direct casts. The key built in
 * the constructor reads and writes userpreferenceId itself.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>
    /// This object represents the properties and methods of a Userpreference.
    /// Row object for one user preference. Column order is shared by GetObject and both SetObject
    /// branches.
    /// </summary>
    [System.Serializable]
    public class UserpreferenceTransferObject : CalbeNia.DAL.Interface.ITransferObject, CalbeNia.DAL.Interface.IPrimaryKeyAccessor
    {
        protected CalbeNia.DAL.PrimaryKey _primaryKey;
        protected int userpreferenceId;
        protected short deflevel;
        protected short maxlevel;
        protected int ownerId;
        protected string prefsection;
        protected string prefkey;
        protected string prefvalue;
        protected int registered;
        protected int registeredAssociateId;
        protected int updated;
        protected int updatedAssociateId;
        protected short updatedCount;
        public UserpreferenceTransferObject()
        {
            // Key value at index 0 whose getter and setter close over userpreferenceId, so reading
            // or setting the key reads or sets the field.
            _primaryKey = new CalbeNia.DAL.PrimaryKey(new CalbeNia.DAL.PrimaryKeyValue(
                        0,
                        typeof(int),
                        () => { return userpreferenceId; },
                        (object value) => { userpreferenceId = (int)value; }));
        }

        CalbeNia.DAL.PrimaryKey CalbeNia.DAL.Interface.IPrimaryKeyAccessor.GetID()
        {
            return _primaryKey;
        }

        void CalbeNia.DAL.Interface.IPrimaryKeyAccessor.SetID(CalbeNia.DAL.PrimaryKey key)
        {
            // Copies values into the existing key rather than replacing it, which keeps its
            // lambdas bound to this instance.
            _primaryKey.Values = key.Values;
        }

        object[] CalbeNia.DAL.Interface.ITransferObject.GetObject()
        {
            object[] __retVal = new object[12];
            __retVal[0] = this.userpreferenceId;
            __retVal[1] = this.deflevel;
            __retVal[2] = this.maxlevel;
            __retVal[3] = this.ownerId;
            __retVal[4] = this.prefsection;
            __retVal[5] = this.prefkey;
            // prefvalue is the only field sent as DBNull.Value when null; prefsection and prefkey
            // go in as they are.
            __retVal[6] = this.prefvalue == null ? System.DBNull.Value : (object)this.prefvalue;
            __retVal[7] = this.registered;
            __retVal[8] = this.registeredAssociateId;
            __retVal[9] = this.updated;
            __retVal[10] = this.updatedAssociateId;
            __retVal[11] = this.updatedCount;
            return __retVal;
        }

        void CalbeNia.DAL.Interface.ITransferObject.SetObject(CalbeNia.DAL.Interface.IFactoryTypeConverter typeConverter, object[] values)
        {
            if (typeConverter != null)
            {
                // With a converter, every column is converted to its field's exact type before the
                // cast.
                this.userpreferenceId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
                this.deflevel = (short)typeConverter.ConvertSetValue(values[1], typeof(short));
                this.maxlevel = (short)typeConverter.ConvertSetValue(values[2], typeof(short));
                this.ownerId = (int)typeConverter.ConvertSetValue(values[3], typeof(int));
                this.prefsection = (string)typeConverter.ConvertSetValue(values[4], typeof(string));
                this.prefkey = (string)typeConverter.ConvertSetValue(values[5], typeof(string));
                this.prefvalue = (string)typeConverter.ConvertSetValue(values[6], typeof(string));
                this.registered = (int)typeConverter.ConvertSetValue(values[7], typeof(int));
                this.registeredAssociateId = (int)typeConverter.ConvertSetValue(values[8], typeof(int));
                this.updated = (int)typeConverter.ConvertSetValue(values[9], typeof(int));
                this.updatedAssociateId = (int)typeConverter.ConvertSetValue(values[10], typeof(int));
                this.updatedCount = (short)typeConverter.ConvertSetValue(values[11], typeof(short));
            }
            else
            {
                this.userpreferenceId = (int)values[0];
                // The three short columns, deflevel, maxlevel and updatedCount, use
                // Convert.ToInt16, which accepts any numeric type in range. A boxed int 5 becomes
                // 5, while 40000 throws OverflowException.
                this.deflevel = System.Convert.ToInt16(values[1]);
                this.maxlevel = System.Convert.ToInt16(values[2]);
                // ownerId and the audit ints are unboxed directly and throw InvalidCastException
                // unless the value is a boxed int.
                this.ownerId = (int)values[3];
                // The three strings map DBNull to null, so reading back a row written with a null
                // prefvalue gives null again.
                this.prefsection = (string)(values[4] == System.DBNull.Value ? null : values[4]);
                this.prefkey = (string)(values[5] == System.DBNull.Value ? null : values[5]);
                this.prefvalue = (string)(values[6] == System.DBNull.Value ? null : values[6]);
                this.registered = (int)values[7];
                this.registeredAssociateId = (int)values[8];
                this.updated = (int)values[9];
                this.updatedAssociateId = (int)values[10];
                this.updatedCount = System.Convert.ToInt16(values[11]);
            }
        }
    }
}
