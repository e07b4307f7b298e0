/*
 * Carries a three-column row of typed values: a string, an int? field named longValue and a
 * double?. GetObject emits them at positions 0 to 2 and sends DBNull.Value for each missing one,
 * and SetObject reads them back from the same positions. The key has no values of its own, and
 * SetID replaces it whole.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{

    /// <summary>
    /// UdeffieldValueTupleTransferObject TransferObject
    /// </summary>
    public class UdeffieldValueTupleTransferObject : CalbeNia.DAL.Interface.ITransferObject, CalbeNia.DAL.Interface.IPrimaryKeyAccessor
    {
        protected CalbeNia.DAL.PrimaryKey _primaryKey;

        protected string stringValue;
        /// <summary>
        /// Typed int?, so SetObject without a converter needs values[1] to be a boxed int or
        /// DBNull.Value; a boxed long throws InvalidCastException.
        /// </summary>
        protected System.Nullable<int> longValue;
        protected System.Nullable<double> doubleValue;

        /// <summary>
        /// Default Constructor for UdeffieldValueTupleTransferObject
        /// </summary>
        public UdeffieldValueTupleTransferObject()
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
                this.stringValue != null ? this.stringValue : System.DBNull.Value,
                this.longValue == null ? System.DBNull.Value : (object)this.longValue.Value,
                this.doubleValue == null ? System.DBNull.Value : (object)this.doubleValue.Value,
            };
        }

        void CalbeNia.DAL.Interface.ITransferObject.SetObject(CalbeNia.DAL.Interface.IFactoryTypeConverter typeConverter, object[] values)
        {
            if (typeConverter == null)
            {
                this.stringValue = ((string)(values[0] == System.DBNull.Value ? null : values[0]));
                this.longValue = ((System.Nullable<int>)(values[1] == System.DBNull.Value ? null : values[1]));
                // Unboxing to double? works only for a boxed double, such as 2.5, or for
                // DBNull.Value; a boxed float or decimal throws InvalidCastException.
                this.doubleValue = ((System.Nullable<double>)(values[2] == System.DBNull.Value ? null : values[2]));
            }
            else
            {
                this.stringValue = (string)typeConverter.ConvertSetValue(values[0], typeof(string));
                this.longValue = (System.Nullable<int>)typeConverter.ConvertSetValue(values[1], typeof(System.Nullable<int>));
                // The converter must return null or a boxed double for this cast to succeed.
                this.doubleValue = (System.Nullable<double>)typeConverter.ConvertSetValue(values[2], typeof(System.Nullable<double>));
            }
        }

        #endregion
    }
}
