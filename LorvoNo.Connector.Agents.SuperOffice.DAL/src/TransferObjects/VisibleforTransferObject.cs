/*
 * Moves a visibility rule between typed fields and a sixteen-value array. GetObject boxes the
 * fields, and SetObject fills them back through a converter when one is given, or else by direct
 * casts. The constructor binds the key to visibleForId, so key and field always hold the same
 * value.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>
    /// This object represents the properties and methods of a Visiblefor.
    /// Row object for a visibility rule with sixteen columns. GetObject and SetObject must keep the
    /// same index for each field.
    /// </summary>
    [System.Serializable]
    public class VisibleforTransferObject : CalbeNia.DAL.Interface.ITransferObject, CalbeNia.DAL.Interface.IPrimaryKeyAccessor
    {
        protected CalbeNia.DAL.PrimaryKey _primaryKey;
        protected int visibleForId;
        protected short tableId;
        protected int recordId;
        protected int forAll;
        protected int forGroupId;
        protected int forAssocId;
        protected string encryptedCheck;
        protected int? appointmentId;
        protected int? saleId;
        protected int? saleHistId;
        protected int? selectionId;
        protected int registered;
        protected int registeredAssociateId;
        protected int updated;
        protected int updatedAssociateId;
        protected short updatedCount;
        public VisibleforTransferObject()
        {
            // Key value at index 0 whose getter and setter close over visibleForId.
            _primaryKey = new CalbeNia.DAL.PrimaryKey(new CalbeNia.DAL.PrimaryKeyValue(
                        0,
                        typeof(int),
                        () => { return visibleForId; },
                        (object value) => { visibleForId = (int)value; }));
        }

        CalbeNia.DAL.PrimaryKey CalbeNia.DAL.Interface.IPrimaryKeyAccessor.GetID()
        {
            return _primaryKey;
        }

        void CalbeNia.DAL.Interface.IPrimaryKeyAccessor.SetID(CalbeNia.DAL.PrimaryKey key)
        {
            // Copies values into the existing key so its lambdas keep pointing at this instance.
            _primaryKey.Values = key.Values;
        }

        object[] CalbeNia.DAL.Interface.ITransferObject.GetObject()
        {
            // Indexes 7 to 10 hold the four optional ids and become DBNull.Value when empty. For
            // example, a rule with only a sale id puts it at 8 and DBNull at 7, 9 and 10.
            // encryptedCheck goes in as it is.
            return new object[] { this.visibleForId, this.tableId, this.recordId, this.forAll, this.forGroupId, this.forAssocId, this.encryptedCheck, this.appointmentId == null ? System.DBNull.Value : (object)this.appointmentId.Value, this.saleId == null ? System.DBNull.Value : (object)this.saleId.Value, this.saleHistId == null ? System.DBNull.Value : (object)this.saleHistId.Value, this.selectionId == null ? System.DBNull.Value : (object)this.selectionId.Value, (object)this.registered, (object)this.registeredAssociateId, (object)this.updated, (object)this.updatedAssociateId, (object)this.updatedCount };
        }

        void CalbeNia.DAL.Interface.ITransferObject.SetObject(CalbeNia.DAL.Interface.IFactoryTypeConverter typeConverter, object[] values)
        {
            if (typeConverter != null)
            {
                // With a converter, each column is converted to its field's exact type before the
                // cast: short for tableId and updatedCount, and int? for the optional ids.
                this.visibleForId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
                this.tableId = (short)typeConverter.ConvertSetValue(values[1], typeof(short));
                this.recordId = (int)typeConverter.ConvertSetValue(values[2], typeof(int));
                this.forAll = (int)typeConverter.ConvertSetValue(values[3], typeof(int));
                this.forGroupId = (int)typeConverter.ConvertSetValue(values[4], typeof(int));
                this.forAssocId = (int)typeConverter.ConvertSetValue(values[5], typeof(int));
                this.encryptedCheck = (string)typeConverter.ConvertSetValue(values[6], typeof(string));
                this.appointmentId = (int?)typeConverter.ConvertSetValue(values[7], typeof(int?));
                this.saleId = (int?)typeConverter.ConvertSetValue(values[8], typeof(int?));
                this.saleHistId = (int?)typeConverter.ConvertSetValue(values[9], typeof(int?));
                this.selectionId = (int?)typeConverter.ConvertSetValue(values[10], typeof(int?));
                this.registered = (int)typeConverter.ConvertSetValue(values[11], typeof(int));
                this.registeredAssociateId = (int)typeConverter.ConvertSetValue(values[12], typeof(int));
                this.updated = (int)typeConverter.ConvertSetValue(values[13], typeof(int));
                this.updatedAssociateId = (int)typeConverter.ConvertSetValue(values[14], typeof(int));
                this.updatedCount = (short)typeConverter.ConvertSetValue(values[15], typeof(short));
            }
            else
            {
                this.visibleForId = (int)values[0];
                // tableId and updatedCount use Convert.ToInt16, which accepts any numeric type in
                // range. A boxed int 7 becomes 7, while 70000 throws OverflowException.
                this.tableId = System.Convert.ToInt16(values[1]);
                // The remaining ints are unboxed directly and throw InvalidCastException unless
                // the value is a boxed int.
                this.recordId = (int)values[2];
                this.forAll = (int)values[3];
                this.forGroupId = (int)values[4];
                this.forAssocId = (int)values[5];
                // DBNull becomes null for encryptedCheck and for each optional id; a non-DBNull id
                // must still be a boxed int.
                this.encryptedCheck = (string)(values[6] == System.DBNull.Value ? null : values[6]);
                this.appointmentId = (values[7] == System.DBNull.Value ? null : (int?)values[7]);
                this.saleId = (values[8] == System.DBNull.Value ? null : (int?)values[8]);
                this.saleHistId = (values[9] == System.DBNull.Value ? null : (int?)values[9]);
                this.selectionId = (values[10] == System.DBNull.Value ? null : (int?)values[10]);
                this.registered = (int)values[11];
                this.registeredAssociateId = (int)values[12];
                this.updated = (int)values[13];
                this.updatedAssociateId = (int)values[14];
                this.updatedCount = System.Convert.ToInt16(values[15]);
            }
        }
    }
}
