/*
 * Maps a 12-column row keyed by uDListDefinitionId onto typed fields and back, through explicit
 * ITransferObject and IPrimaryKeyAccessor members. Getter and setter delegates bind the key to
 * uDListDefinitionId, and SetID copies the supplied key's values into that key. GetObject emits
 * the columns in one fixed order, from uDListDefinitionId at 0 to requiredLicense at 11, and
 * SetObject reads them back by the same indexes.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{

    /// <summary>
    /// UdlistdefinitionTransferObject TransferObject
    /// </summary>
    public class UdlistdefinitionTransferObject : CalbeNia.DAL.Interface.ITransferObject, CalbeNia.DAL.Interface.IPrimaryKeyAccessor
    {
        protected CalbeNia.DAL.PrimaryKey _primaryKey;

        protected int uDListDefinitionId;
        protected string name;
        protected System.Nullable<short> rank;
        protected string tooltip;
        protected System.Nullable<short> deleted;
        /// <summary>
        /// Declared short, not short? as in UdeffieldTransferObject, so this column always goes out
        /// as a number. Without a converter, a DBNull.Value read back makes Convert.ToInt16 throw
        /// InvalidCastException.
        /// </summary>
        protected short listTableId;
        protected int registered;
        protected int registeredAssociateId;
        protected int updated;
        protected int updatedAssociateId;
        protected short updatedCount;
        /// <summary>
        /// Position 11, the last column: null goes out as DBNull.Value, and DBNull.Value comes back
        /// as null.
        /// </summary>
        protected string requiredLicense;

        /// <summary>
        /// Default Constructor for UdlistdefinitionTransferObject
        /// </summary>
        public UdlistdefinitionTransferObject()
        {
            // The getter delegate reads uDListDefinitionId on each call, and the setter unboxes
            // into it, so any value other than a boxed int throws InvalidCastException.
            _primaryKey = new CalbeNia.DAL.PrimaryKey(
                new CalbeNia.DAL.PrimaryKeyValue(0, typeof(int),
                    delegate() { return this.uDListDefinitionId; },
                    delegate(object value) { this.uDListDefinitionId = (int)value; }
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
            // A null key throws NullReferenceException on key.Values before this key is touched.
            _primaryKey.Values = key.Values;
        }

        #endregion

        #region ITransferObject Members

        /// <summary>
        /// SetObject reads in this index order: 5 is listTableId, 10 is updatedCount and 11 is
        /// requiredLicense.
        /// </summary>
        object[] CalbeNia.DAL.Interface.ITransferObject.GetObject()
        {
            return new object[]
            {
                this.uDListDefinitionId,
                this.name,
                this.rank == null ? System.DBNull.Value : (object)this.rank.Value,
                this.tooltip != null ? this.tooltip : System.DBNull.Value,
                this.deleted == null ? System.DBNull.Value : (object)this.deleted.Value,
                this.listTableId,
                this.registered,
                this.registeredAssociateId,
                this.updated,
                this.updatedAssociateId,
                this.updatedCount,
                this.requiredLicense != null ? this.requiredLicense : System.DBNull.Value,
            };
        }

        void CalbeNia.DAL.Interface.ITransferObject.SetObject(CalbeNia.DAL.Interface.IFactoryTypeConverter typeConverter, object[] values)
        {
            // With no converter, listTableId and updatedCount go through Convert.ToInt16, so a
            // boxed int such as 7 becomes (short)7, while values outside -32768 to 32767 throw
            // OverflowException. Every other column needs its exact boxed type, or DBNull.Value
            // where nulls are handled.
            if (typeConverter == null)
            {
                this.uDListDefinitionId = ((int)values[0]);
                this.name = ((string)(values[1] == System.DBNull.Value ? null : values[1]));
                this.rank = ((System.Nullable<short>)(values[2] == System.DBNull.Value ? null : values[2]));
                this.tooltip = ((string)(values[3] == System.DBNull.Value ? null : values[3]));
                this.deleted = ((System.Nullable<short>)(values[4] == System.DBNull.Value ? null : values[4]));
                this.listTableId = System.Convert.ToInt16(values[5]);
                this.registered = ((int)values[6]);
                this.registeredAssociateId = ((int)values[7]);
                this.updated = ((int)values[8]);
                this.updatedAssociateId = ((int)values[9]);
                this.updatedCount = System.Convert.ToInt16(values[10]);
                this.requiredLicense = ((string)(values[11] == System.DBNull.Value ? null : values[11]));
            }
            else
            {
                // Each converter result is cast to the field's type, so the converter must return
                // a boxed value of the requested type, or null for string and nullable targets.
                this.uDListDefinitionId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
                this.name = (string)typeConverter.ConvertSetValue(values[1], typeof(string));
                this.rank = (System.Nullable<short>)typeConverter.ConvertSetValue(values[2], typeof(System.Nullable<short>));
                this.tooltip = (string)typeConverter.ConvertSetValue(values[3], typeof(string));
                this.deleted = (System.Nullable<short>)typeConverter.ConvertSetValue(values[4], typeof(System.Nullable<short>));
                this.listTableId = (short)typeConverter.ConvertSetValue(values[5], typeof(short));
                this.registered = (int)typeConverter.ConvertSetValue(values[6], typeof(int));
                this.registeredAssociateId = (int)typeConverter.ConvertSetValue(values[7], typeof(int));
                this.updated = (int)typeConverter.ConvertSetValue(values[8], typeof(int));
                this.updatedAssociateId = (int)typeConverter.ConvertSetValue(values[9], typeof(int));
                this.updatedCount = (short)typeConverter.ConvertSetValue(values[10], typeof(short));
                this.requiredLicense = (string)typeConverter.ConvertSetValue(values[11], typeof(string));
            }
        }

        #endregion
    }
}
