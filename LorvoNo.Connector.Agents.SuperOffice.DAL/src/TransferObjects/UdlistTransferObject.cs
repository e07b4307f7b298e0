/*
 * Maps an 11-column row keyed by uDListId onto typed fields and back, through explicit
 * ITransferObject and IPrimaryKeyAccessor members. The key's getter and setter delegates read and
 * write uDListId, and SetID copies key values into the existing key instead of replacing it.
 * GetObject and SetObject share one column order: uDListId is first, uDListDefinitionId is at
 * position 5 and updatedCount is last.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{

    /// <summary>
    /// UdlistTransferObject TransferObject
    /// </summary>
    public class UdlistTransferObject : CalbeNia.DAL.Interface.ITransferObject, CalbeNia.DAL.Interface.IPrimaryKeyAccessor
    {
        protected CalbeNia.DAL.PrimaryKey _primaryKey;

        protected int uDListId;
        protected string name;
        protected System.Nullable<short> rank;
        protected string tooltip;
        protected System.Nullable<short> deleted;
        protected int uDListDefinitionId;
        protected int registered;
        protected int registeredAssociateId;
        protected int updated;
        protected int updatedAssociateId;
        protected short updatedCount;

        /// <summary>
        /// Default Constructor for UdlistTransferObject
        /// </summary>
        public UdlistTransferObject()
        {
            // The getter delegate returns 0 until SetObject or the setter assigns uDListId. The
            // setter unboxes to int, so any other boxed type throws InvalidCastException.
            _primaryKey = new CalbeNia.DAL.PrimaryKey(
                new CalbeNia.DAL.PrimaryKeyValue(0, typeof(int),
                    delegate() { return this.uDListId; },
                    delegate(object value) { this.uDListId = (int)value; }
                )
            );
        }

        #region IPrimaryKeyAccessor Members

        CalbeNia.DAL.PrimaryKey CalbeNia.DAL.Interface.IPrimaryKeyAccessor.GetID()
        {
            return _primaryKey;
        }

        void CalbeNia.DAL.Interface.IPrimaryKeyAccessor.SetID(CalbeNia.DAL.PrimaryKey key)
        {
            // Assigns into the existing key rather than replacing it, unlike the tuple classes
            // with empty keys. A null key throws NullReferenceException before anything changes.
            _primaryKey.Values = key.Values;
        }

        #endregion

        #region ITransferObject Members

        /// <summary>
        /// The order here must match SetObject's indexes 0 to 10; rank, tooltip and deleted become
        /// DBNull.Value when they are empty.
        /// </summary>
        object[] CalbeNia.DAL.Interface.ITransferObject.GetObject()
        {
            return new object[]
            {
                this.uDListId,
                this.name,
                this.rank == null ? System.DBNull.Value : (object)this.rank.Value,
                this.tooltip != null ? this.tooltip : System.DBNull.Value,
                this.deleted == null ? System.DBNull.Value : (object)this.deleted.Value,
                this.uDListDefinitionId,
                this.registered,
                this.registeredAssociateId,
                this.updated,
                this.updatedAssociateId,
                this.updatedCount,
            };
        }

        void CalbeNia.DAL.Interface.ITransferObject.SetObject(CalbeNia.DAL.Interface.IFactoryTypeConverter typeConverter, object[] values)
        {
            // Without a converter, int columns must arrive as boxed ints, and rank and deleted as
            // boxed shorts or DBNull.Value. Only updatedCount goes through Convert.ToInt16, so it
            // alone also accepts other integer types within the short range.
            if (typeConverter == null)
            {
                this.uDListId = ((int)values[0]);
                this.name = ((string)(values[1] == System.DBNull.Value ? null : values[1]));
                this.rank = ((System.Nullable<short>)(values[2] == System.DBNull.Value ? null : values[2]));
                this.tooltip = ((string)(values[3] == System.DBNull.Value ? null : values[3]));
                this.deleted = ((System.Nullable<short>)(values[4] == System.DBNull.Value ? null : values[4]));
                this.uDListDefinitionId = ((int)values[5]);
                this.registered = ((int)values[6]);
                this.registeredAssociateId = ((int)values[7]);
                this.updated = ((int)values[8]);
                this.updatedAssociateId = ((int)values[9]);
                this.updatedCount = System.Convert.ToInt16(values[10]);
            }
            else
            {
                // Each converter result must already be the field's exact type, or null for string
                // and nullable fields, or the cast throws InvalidCastException.
                this.uDListId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
                this.name = (string)typeConverter.ConvertSetValue(values[1], typeof(string));
                this.rank = (System.Nullable<short>)typeConverter.ConvertSetValue(values[2], typeof(System.Nullable<short>));
                this.tooltip = (string)typeConverter.ConvertSetValue(values[3], typeof(string));
                this.deleted = (System.Nullable<short>)typeConverter.ConvertSetValue(values[4], typeof(System.Nullable<short>));
                this.uDListDefinitionId = (int)typeConverter.ConvertSetValue(values[5], typeof(int));
                this.registered = (int)typeConverter.ConvertSetValue(values[6], typeof(int));
                this.registeredAssociateId = (int)typeConverter.ConvertSetValue(values[7], typeof(int));
                this.updated = (int)typeConverter.ConvertSetValue(values[8], typeof(int));
                this.updatedAssociateId = (int)typeConverter.ConvertSetValue(values[9], typeof(int));
                this.updatedCount = (short)typeConverter.ConvertSetValue(values[10], typeof(short));
            }
        }

        #endregion
    }
}
