/*
 * Carries a single int usage count, read from or written to a one-column array, with a primary key
 * that is bound to no field.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
	/// <summary>
	///   Transfer-Object for table Recurrenceruleusagecounttuple
	/// </summary>
	public class RecurrenceruleUsageCountTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
	{
		#region Attribute declaration
		protected PrimaryKey _primaryKey;
		protected int usageCount;
		#endregion // Attribute declaration

		#region IPrimaryKeyAccessor member
		public RecurrenceruleUsageCountTupleTransferObject()
			: base()
		{
			// Starts with an empty PrimaryKey that holds no delegates over usageCount.
			_primaryKey = new PrimaryKey();
		}

		PrimaryKey IPrimaryKeyAccessor.GetID()
		{
			return _primaryKey;
		}

		void IPrimaryKeyAccessor.SetID(PrimaryKey key)
		{
			// Unlike the keyed transfer objects, this replaces the key reference with the caller's
			// own instance.
			_primaryKey = key;
		}
		#endregion

		#region ITransferObject member
		object[] ITransferObject.GetObject()
		{
			return new object[] {
				usageCount};
		}

		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			if ( typeConverter == null ) {
				usageCount = (int) values[0];
				return;
			}

			usageCount = (int) typeConverter.ConvertSetValue(values[0], typeof(int));
		}
		#endregion
	}
}
