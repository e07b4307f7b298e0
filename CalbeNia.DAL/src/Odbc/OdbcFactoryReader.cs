using System.Collections.Generic;
using CalbeNia.DAL.Interface;

namespace CalbeNia.DAL.Odbc
{
    /// <summary>
    /// Reads rows into transfer objects and takes their values out for parameters.
    /// </summary>
    public abstract class OdbcFactoryReader
    {
        /// <summary>
        /// Type converter (set by initializer)
        /// </summary>
        protected IFactoryTypeConverter typeConverter;

        /// <summary>
        /// Parameter value transform (set by initializer)
        /// </summary>
        protected TransformQueryParameterDelegate queryParameterTransform;

        /// <summary>
        /// Reads the first row, or returns default when there is none. The reader is closed.
        /// </summary>
        protected TModel ReadOneModel<TModel>(OdbcDataReaderEx reader) where TModel : ITransferObject, new()
        {
            if (reader == null)
                return default(TModel);

            using (reader)
            {
                if (!reader.Read())
                    return default(TModel);

                return ReadModel<TModel>(reader);
            }
        }

        /// <summary>
        /// Reads every row. The reader is closed when the enumeration ends.
        /// </summary>
        protected IEnumerable<TModel> ReadManyModel<TModel>(OdbcDataReaderEx reader) where TModel : ITransferObject, new()
        {
            if (reader == null)
                yield break;

            using (reader)
            {
                while (reader.Read())
                    yield return ReadModel<TModel>(reader);
            }
        }

        private TModel ReadModel<TModel>(OdbcDataReaderEx reader) where TModel : ITransferObject, new()
        {
            object[] values = new object[reader.FieldCount];
            reader.GetValues(values);

            TModel model = new TModel();
            SetValues<TModel>(model, values);
            return model;
        }

        /// <summary>
        /// Gets the values of a transfer object in column order, converted for the database.
        /// </summary>
        protected object[] GetValues<TModel>(TModel model) where TModel : ITransferObject
        {
            object[] values = model.GetObject();

            if (typeConverter != null)
                typeConverter.ConvertSetValues(values);

            return values;
        }

        /// <summary>
        /// Sets the values of a transfer object from a row.
        /// </summary>
        protected void SetValues<TModel>(TModel model, object[] values) where TModel : ITransferObject
        {
            if (typeConverter != null)
                typeConverter.ConvertGetValues(values);

            model.SetObject(typeConverter, values);
        }
    }
}
