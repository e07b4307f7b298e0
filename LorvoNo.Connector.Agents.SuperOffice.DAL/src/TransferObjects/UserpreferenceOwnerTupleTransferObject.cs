namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>
    /// Single-column row holding just an owner id, used for results where only owners are read.
    /// DataObject marks the class for design-time data binding; it holds only an owner id.
    /// </summary>
    [System.ComponentModel.DataObject]
    [System.Serializable]
    public class UserpreferenceOwnerTupleTransferObject : CalbeNia.DAL.Interface.ITransferObject, CalbeNia.DAL.Interface.IPrimaryKeyAccessor
    {
        protected CalbeNia.DAL.PrimaryKey _primaryKey;
        protected int ownerId;
        public UserpreferenceOwnerTupleTransferObject()
        {
            // The key has no value bound to a field, so GetID never reflects ownerId.
            _primaryKey = new CalbeNia.DAL.PrimaryKey();
        }

        CalbeNia.DAL.PrimaryKey CalbeNia.DAL.Interface.IPrimaryKeyAccessor.GetID()
        {
            return _primaryKey;
        }

        void CalbeNia.DAL.Interface.IPrimaryKeyAccessor.SetID(CalbeNia.DAL.PrimaryKey key)
        {
            _primaryKey = key;
        }

        object[] CalbeNia.DAL.Interface.ITransferObject.GetObject()
        {
            return new object[] { this.ownerId };
        }

        void CalbeNia.DAL.Interface.ITransferObject.SetObject(CalbeNia.DAL.Interface.IFactoryTypeConverter typeConverter, object[] values)
        {
            if (typeConverter != null)
            {
                this.ownerId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
            }
            else
            {
                // A DBNull owner id throws InvalidCastException, so the query must not return NULL
                // owners.
                this.ownerId = (int)values[0];
            }
        }
    }
}
