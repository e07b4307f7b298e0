/*
 * Carries a single nullable short version column through the CalbeNia DAL's ITransferObject and
 * IPrimaryKeyAccessor interfaces. GetObject sends DBNull.Value when version has no value, and
 * SetObject turns DBNull.Value back into null. The key starts with no values, and SetID replaces
 * it whole.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{

    /// <summary>
    /// UdeffieldVersionTupleTransferObject TransferObject
    /// </summary>
    public class UdeffieldVersionTupleTransferObject : CalbeNia.DAL.Interface.ITransferObject, CalbeNia.DAL.Interface.IPrimaryKeyAccessor
    {
        protected CalbeNia.DAL.PrimaryKey _primaryKey;

        protected System.Nullable<short> version;

        /// <summary>
        /// Default Constructor for UdeffieldVersionTupleTransferObject
        /// </summary>
        public UdeffieldVersionTupleTransferObject()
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
                this.version == null ? System.DBNull.Value : (object)this.version.Value,
            };
        }

        void CalbeNia.DAL.Interface.ITransferObject.SetObject(CalbeNia.DAL.Interface.IFactoryTypeConverter typeConverter, object[] values)
        {
            if (typeConverter == null)
            {
                // Direct unboxing: values[0] must be a boxed short or DBNull.Value; a version read
                // as a boxed int, such as 3, throws InvalidCastException.
                this.version = ((System.Nullable<short>)(values[0] == System.DBNull.Value ? null : values[0]));
            }
            else
            {
                // The converter's result must be null or a boxed short for this cast to succeed.
                this.version = (System.Nullable<short>)typeConverter.ConvertSetValue(values[0], typeof(System.Nullable<short>));
            }
        }

        #endregion
    }
}
