/*
 * Carries a two-column row, an int columnId and a string fieldLabel, through its explicitly
 * implemented ITransferObject and IPrimaryKeyAccessor members, so callers reach these methods only
 * through those interfaces. GetObject and SetObject share one column order, columnId at 0 and
 * fieldLabel at 1. A null label goes out as DBNull.Value and comes back as null.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{

    /// <summary>
    /// UdeffieldLabelTupleTransferObject TransferObject
    /// </summary>
    public class UdeffieldLabelTupleTransferObject : CalbeNia.DAL.Interface.ITransferObject, CalbeNia.DAL.Interface.IPrimaryKeyAccessor
    {
        /// <summary>
        /// Starts as a key built with no values, and SetID replaces the whole instance; nothing
        /// here ties columnId to it.
        /// </summary>
        protected CalbeNia.DAL.PrimaryKey _primaryKey;

        protected int columnId;
        protected string fieldLabel;

        /// <summary>
        /// Default Constructor for UdeffieldLabelTupleTransferObject
        /// </summary>
        public UdeffieldLabelTupleTransferObject()
        {
            _primaryKey = new CalbeNia.DAL.PrimaryKey();
        }

        #region IPrimaryKeyAccessor Members

        CalbeNia.DAL.PrimaryKey CalbeNia.DAL.Interface.IPrimaryKeyAccessor.GetID()
        {
            return _primaryKey;
        }

        void CalbeNia.DAL.Interface.IPrimaryKeyAccessor.SetID(CalbeNia.DAL.PrimaryKey key)
        {
            _primaryKey = key;
        }

        #endregion

        #region ITransferObject Members

        object[] CalbeNia.DAL.Interface.ITransferObject.GetObject()
        {
            return new object[]
            {
                this.columnId,
                this.fieldLabel != null ? this.fieldLabel : System.DBNull.Value,
            };
        }

        void CalbeNia.DAL.Interface.ITransferObject.SetObject(CalbeNia.DAL.Interface.IFactoryTypeConverter typeConverter, object[] values)
        {
            if (typeConverter == null)
            {
                // Without a converter, values[0] must be a boxed int; DBNull.Value or a boxed long
                // makes this unboxing cast throw InvalidCastException.
                this.columnId = ((int)values[0]);
                this.fieldLabel = ((string)(values[1] == System.DBNull.Value ? null : values[1]));
            }
            else
            {
                this.columnId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
                this.fieldLabel = (string)typeConverter.ConvertSetValue(values[1], typeof(string));
            }
        }

        #endregion
    }
}
