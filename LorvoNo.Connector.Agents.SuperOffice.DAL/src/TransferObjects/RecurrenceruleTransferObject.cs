/*
 * Carries one Recurrencerule row of fourteen non-nullable columns between the data layer's object
 * arrays and typed fields, with recurrenceRuleId as the single int primary key. GetObject and
 * SetObject use the same column positions. The constructor binds the key to recurrenceRuleId
 * through delegates, so key access and the row's first column share one field.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
	/// <summary>
	///   Transfer-Object for table Recurrencerule
	/// </summary>
	public class RecurrenceruleTransferObject : ITransferObject, IPrimaryKeyAccessor
	{
		#region Attribute declaration
		protected PrimaryKey _primaryKey;
		protected int recurrenceRuleId;
		protected short pattern;
		protected short subPattern;
		protected short weekdays;
		protected int startDate;
		protected int endDate;
		protected short cyclicDay;
		protected short cyclicWeek;
		protected short cyclicMonth;
		protected int registered;
		protected int registeredAssociateId;
		protected int updated;
		protected int updatedAssociateId;
		protected short updatedCount;
		#endregion // Attribute declaration

		#region IPrimaryKeyAccessor member
		public RecurrenceruleTransferObject()
			: base()
		{
			_primaryKey = new PrimaryKey(new PrimaryKeyValue(0, typeof(int),
				delegate { return recurrenceRuleId; },
				delegate(object value) { recurrenceRuleId = (int) value; }));
		}

		PrimaryKey IPrimaryKeyAccessor.GetID()
		{
			return _primaryKey;
		}

		/// <summary>
		/// Copies the key values into the existing key, so the key whose delegates the constructor
		/// bound to recurrenceRuleId is kept.
		/// </summary>
		void IPrimaryKeyAccessor.SetID(PrimaryKey key)
		{
			_primaryKey.Values = key.Values;
		}
		#endregion

		#region ITransferObject member
		object[] ITransferObject.GetObject()
		{
			// No column here is nullable, so every field goes into the array unchanged and nothing
			// is replaced by DBNull.Value.
			return new object[] {
				recurrenceRuleId,
				pattern,
				subPattern,
				weekdays,
				startDate,
				endDate,
				cyclicDay,
				cyclicWeek,
				cyclicMonth,
				registered,
				registeredAssociateId,
				updated,
				updatedAssociateId,
				updatedCount};
		}

		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			// Short columns go through Convert.ToInt16 while int columns are unboxed directly, so
			// a boxed int 2 for pattern is accepted, but DBNull.Value in any position throws.
			// values needs at least 14 elements.
			if ( typeConverter == null ) {
				recurrenceRuleId = (int) values[0];
				pattern = Convert.ToInt16(values[1]);
				subPattern = Convert.ToInt16(values[2]);
				weekdays = Convert.ToInt16(values[3]);
				startDate = (int) values[4];
				endDate = (int) values[5];
				cyclicDay = Convert.ToInt16(values[6]);
				cyclicWeek = Convert.ToInt16(values[7]);
				cyclicMonth = Convert.ToInt16(values[8]);
				registered = (int) values[9];
				registeredAssociateId = (int) values[10];
				updated = (int) values[11];
				updatedAssociateId = (int) values[12];
				updatedCount = Convert.ToInt16(values[13]);
				return;
			}

			// Each converter result is cast to int or short, so ConvertSetValue must return a
			// boxed value of exactly that type for each of the 14 positions.
			recurrenceRuleId = (int) typeConverter.ConvertSetValue(values[0], typeof(int));
			pattern = (short) typeConverter.ConvertSetValue(values[1], typeof(short));
			subPattern = (short) typeConverter.ConvertSetValue(values[2], typeof(short));
			weekdays = (short) typeConverter.ConvertSetValue(values[3], typeof(short));
			startDate = (int) typeConverter.ConvertSetValue(values[4], typeof(int));
			endDate = (int) typeConverter.ConvertSetValue(values[5], typeof(int));
			cyclicDay = (short) typeConverter.ConvertSetValue(values[6], typeof(short));
			cyclicWeek = (short) typeConverter.ConvertSetValue(values[7], typeof(short));
			cyclicMonth = (short) typeConverter.ConvertSetValue(values[8], typeof(short));
			registered = (int) typeConverter.ConvertSetValue(values[9], typeof(int));
			registeredAssociateId = (int) typeConverter.ConvertSetValue(values[10], typeof(int));
			updated = (int) typeConverter.ConvertSetValue(values[11], typeof(int));
			updatedAssociateId = (int) typeConverter.ConvertSetValue(values[12], typeof(int));
			updatedCount = (short) typeConverter.ConvertSetValue(values[13], typeof(short));
		}
		#endregion
	}
}
