/*
 * Carries a four-column selection-member tuple between an object array and fields, keyed by two
 * ints. The constructor builds a composite PrimaryKey of selectionId, then selectionmemberId, each
 * read and written through delegates over this instance. SetID copies incoming key values into
 * that key instead of replacing it.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
	/// <summary>
	///   Transfer-Object for table Selectionnewmemberstuple
	/// </summary>
	public class SelectionNewMembersTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
	{
		#region Attribute declaration
		protected PrimaryKey _primaryKey;
		protected int selectionId;
		protected int selectionmemberId;
		protected int contactId;
		protected int? personId;
		#endregion // Attribute declaration

		#region IPrimaryKeyAccessor member
		public SelectionNewMembersTupleTransferObject()
			: base()
		{
			_primaryKey = new PrimaryKey(new PrimaryKeyValue(0, typeof(int),
				delegate { return selectionId; },
				delegate(object value) { selectionId = (int) value; }), new PrimaryKeyValue(0, typeof(int),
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
			// The positions are selectionId, selectionmemberId, contactId and personId, and
			// SetObject reads the same positions; only personId can go out as DBNull.Value.
			return new object[] {
				selectionId,
				selectionmemberId,
				contactId,
				personId == null ? DBNull.Value : (object) personId.Value};
		}

		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			// Only personId accepts DBNull.Value; the first three positions must be boxed ints,
			// and values needs at least four elements.
			if ( typeConverter == null ) {
				selectionId = (int) values[0];
				selectionmemberId = (int) values[1];
				contactId = (int) values[2];
				personId = (int?) (values[3] == DBNull.Value ? null : values[3]);
				return;
			}

			// Converter results for the two key columns and contactId must come back as boxed ints
			// for the casts to succeed.
			selectionId = (int) typeConverter.ConvertSetValue(values[0], typeof(int));
			selectionmemberId = (int) typeConverter.ConvertSetValue(values[1], typeof(int));
			contactId = (int) typeConverter.ConvertSetValue(values[2], typeof(int));
			personId = (int?) typeConverter.ConvertSetValue(values[3], typeof(int?));
		}
		#endregion
	}
}
