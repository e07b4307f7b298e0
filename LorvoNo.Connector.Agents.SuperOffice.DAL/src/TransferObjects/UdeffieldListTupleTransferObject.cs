/*
 * Carries a one-column row holding uDListDefinitionId through the CalbeNia DAL's ITransferObject
 * and IPrimaryKeyAccessor interfaces. GetObject emits the id at position 0, and SetObject reads it
 * back from the same slot, either by a direct unboxing cast or through the supplied converter.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{

    /// <summary>
    /// UdeffieldListTupleTransferObject TransferObject
    /// </summary>
    public class UdeffieldListTupleTransferObject : CalbeNia.DAL.Interface.ITransferObject, CalbeNia.DAL.Interface.IPrimaryKeyAccessor
    {
        /// <summary>
        /// Starts with no values, and SetID swaps in the caller's instance; nothing here links
        /// uDListDefinitionId to this key.
        /// </summary>
        protected CalbeNia.DAL.PrimaryKey _primaryKey;

        protected int uDListDefinitionId;

        /// <summary>
        /// Default Constructor for UdeffieldListTupleTransferObject
        /// </summary>
        public UdeffieldListTupleTransferObject()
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
                this.uDListDefinitionId,
            };
        }

        void CalbeNia.DAL.Interface.ITransferObject.SetObject(CalbeNia.DAL.Interface.IFactoryTypeConverter typeConverter, object[] values)
        {
            if (typeConverter == null)
            {
                // This path handles no DBNull: DBNull.Value or any boxed type other than int makes
                // the cast throw InvalidCastException.
                this.uDListDefinitionId = ((int)values[0]);
            }
            else
            {
                this.uDListDefinitionId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
            }
        }

        #endregion
    }
}
