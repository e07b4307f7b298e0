/*
 * Moves a two-column pair, searchCatId and name, between an object array and fields. searchCatId
 * doubles as the single int primary key through delegates set up in the constructor.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
	/// <summary>
	///   Transfer-Object for table Searchcatnametuple
	/// </summary>
	public class SearchcatNameTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
	{
		#region Attribute declaration
		protected PrimaryKey _primaryKey;
		protected int searchCatId;
		protected string name;
		#endregion // Attribute declaration

		#region IPrimaryKeyAccessor member
		public SearchcatNameTupleTransferObject()
			: base()
		{
			_primaryKey = new PrimaryKey(new PrimaryKeyValue(0, typeof(int),
				delegate { return searchCatId; },
				delegate(object value) { searchCatId = (int) value; }));
		}

		PrimaryKey IPrimaryKeyAccessor.GetID()
		{
			return _primaryKey;
		}

		void IPrimaryKeyAccessor.SetID(PrimaryKey key)
		{
			_primaryKey.Values = key.Values;
		}
		#endregion

		#region ITransferObject member
		object[] ITransferObject.GetObject()
		{
			return new object[] {
				searchCatId,
				name};
		}

		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			if ( typeConverter == null ) {
				searchCatId = (int) values[0];
				// DBNull.Value becomes a null name; any other value must be a string, or the cast
				// throws.
				name = (string) (values[1] == DBNull.Value ? null : values[1]);
				return;
			}

			// Converter results are cast to int and string, so a null result for position 0 throws
			// when it is unboxed.
			searchCatId = (int) typeConverter.ConvertSetValue(values[0], typeof(int));
			name = (string) typeConverter.ConvertSetValue(values[1], typeof(string));
		}
		#endregion
	}
}
