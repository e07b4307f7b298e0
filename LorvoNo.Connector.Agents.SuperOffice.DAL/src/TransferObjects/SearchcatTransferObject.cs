/*
 * Carries one Searchcat row of ten columns between the data layer's object arrays and typed
 * fields, keyed by the int searchCatId through delegates created in the constructor. GetObject
 * writes the columns in declared order, and SetObject reads the same positions either by direct
 * casts or through a type converter. When null, rank, tooltip and deleted are sent as
 * DBNull.Value.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
	/// <summary>
	///   Transfer-Object for table Searchcat
	/// </summary>
	public class SearchcatTransferObject : ITransferObject, IPrimaryKeyAccessor
	{
		#region Attribute declaration
		protected PrimaryKey _primaryKey;
		protected int searchCatId;
		protected string name;
		protected short? rank;
		protected string tooltip;
		protected short? deleted;
		protected int registered;
		protected int registeredAssociateId;
		protected int updated;
		protected int updatedAssociateId;
		protected short updatedCount;
		#endregion // Attribute declaration

		#region IPrimaryKeyAccessor member
		public SearchcatTransferObject()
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
			// Index 2 is rank: a null rank is sent as DBNull.Value, while a rank of 5 is sent as a
			// boxed short 5.
			return new object[] {
				searchCatId,
				name,
				rank == null ? DBNull.Value : (object) rank.Value,
				tooltip ?? (object) DBNull.Value,
				deleted == null ? DBNull.Value : (object) deleted.Value,
				registered,
				registeredAssociateId,
				updated,
				updatedAssociateId,
				updatedCount};
		}

		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			// values needs at least ten elements, and the non-nullable int columns at indices 0
			// and 5 to 8 must be boxed ints, not DBNull.Value.
			if ( typeConverter == null ) {
				searchCatId = (int) values[0];
				name = (string) (values[1] == DBNull.Value ? null : values[1]);
				// The cast needs DBNull.Value or a boxed short. A boxed int here is not converted,
				// unlike updatedCount at index 9, which goes through Convert.ToInt16.
				rank = (short?) (values[2] == DBNull.Value ? null : values[2]);
				tooltip = (string) (values[3] == DBNull.Value ? null : values[3]);
				deleted = (short?) (values[4] == DBNull.Value ? null : values[4]);
				registered = (int) values[5];
				registeredAssociateId = (int) values[6];
				updated = (int) values[7];
				updatedAssociateId = (int) values[8];
				updatedCount = Convert.ToInt16(values[9]);
				return;
			}

			// Each ConvertSetValue result is cast to its field's type, so the converter decides
			// how DBNull.Value and other types are turned into values for these ten positions.
			searchCatId = (int) typeConverter.ConvertSetValue(values[0], typeof(int));
			name = (string) typeConverter.ConvertSetValue(values[1], typeof(string));
			rank = (short?) typeConverter.ConvertSetValue(values[2], typeof(short?));
			tooltip = (string) typeConverter.ConvertSetValue(values[3], typeof(string));
			deleted = (short?) typeConverter.ConvertSetValue(values[4], typeof(short?));
			registered = (int) typeConverter.ConvertSetValue(values[5], typeof(int));
			registeredAssociateId = (int) typeConverter.ConvertSetValue(values[6], typeof(int));
			updated = (int) typeConverter.ConvertSetValue(values[7], typeof(int));
			updatedAssociateId = (int) typeConverter.ConvertSetValue(values[8], typeof(int));
			updatedCount = (short) typeConverter.ConvertSetValue(values[9], typeof(short));
		}
		#endregion
	}
}
