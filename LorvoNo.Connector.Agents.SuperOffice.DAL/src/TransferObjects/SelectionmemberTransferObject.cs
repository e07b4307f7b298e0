/*
 * Carries one Selectionmember row of six columns between the data layer's object arrays and typed
 * fields. Its primary key is the single int selectionmemberId, which comes first in both arrays,
 * while selectionId follows as an ordinary column. personId, targetTableNumber and targetRecordId
 * may be NULL and are sent as DBNull.Value when unset.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
	/// <summary>
	///   Transfer-Object for table Selectionmember
	/// </summary>
	public class SelectionmemberTransferObject : ITransferObject, IPrimaryKeyAccessor
	{
		#region Attribute declaration
		protected PrimaryKey _primaryKey;
		protected int selectionmemberId;
		protected int selectionId;
		protected int contactId;
		protected int? personId;
		protected short? targetTableNumber;
		protected int? targetRecordId;
		#endregion // Attribute declaration

		#region IPrimaryKeyAccessor member
		public SelectionmemberTransferObject()
			: base()
		{
			// The delegates close over this instance, so GetID and SetID act on the
			// selectionmemberId field itself.
			_primaryKey = new PrimaryKey(new PrimaryKeyValue(0, typeof(int),
				delegate { return selectionmemberId; },
				delegate(object value) { selectionmemberId = (int) value; }));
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
				selectionmemberId,
				selectionId,
				contactId,
				personId == null ? DBNull.Value : (object) personId.Value,
				targetTableNumber == null ? DBNull.Value : (object) targetTableNumber.Value,
				targetRecordId == null ? DBNull.Value : (object) targetRecordId.Value};
		}

		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			if ( typeConverter == null ) {
				// values needs at least six elements, and positions 0 to 2 must be boxed ints.
				selectionmemberId = (int) values[0];
				selectionId = (int) values[1];
				contactId = (int) values[2];
				personId = (int?) (values[3] == DBNull.Value ? null : values[3]);
				// The cast requires DBNull.Value or a boxed short; DBNull.Value gives a null
				// targetTableNumber.
				targetTableNumber = (short?) (values[4] == DBNull.Value ? null : values[4]);
				targetRecordId = (int?) (values[5] == DBNull.Value ? null : values[5]);
				return;
			}

			// The converter path casts each result to its field type, so position 0 must come back
			// as a boxed int.
			selectionmemberId = (int) typeConverter.ConvertSetValue(values[0], typeof(int));
			selectionId = (int) typeConverter.ConvertSetValue(values[1], typeof(int));
			contactId = (int) typeConverter.ConvertSetValue(values[2], typeof(int));
			personId = (int?) typeConverter.ConvertSetValue(values[3], typeof(int?));
			targetTableNumber = (short?) typeConverter.ConvertSetValue(values[4], typeof(short?));
			targetRecordId = (int?) typeConverter.ConvertSetValue(values[5], typeof(int?));
		}
		#endregion
	}
}
