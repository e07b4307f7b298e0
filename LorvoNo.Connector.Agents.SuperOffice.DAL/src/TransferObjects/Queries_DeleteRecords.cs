/*
 * Each class holds one result row as typed fields and converts it to and from the positional
 * object array that the data layer uses. The six classes all do this in the same way. GetObject
 * writes the fields in a fixed order and turns null nullable fields into DBNull.Value. SetObject
 * reads the same positions back, either by direct casts or, when a converter is given, by asking
 * it for each position's target type. Each class also exposes a PrimaryKey whose getter and setter
 * delegates close over the key fields, so the key always reflects the current field values.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Query;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
	/// <summary>
	/// Carries a ten-column row, indices 0 to 9, whose key is the single traveltransactionlogId
	/// column.
	/// </summary>
	public class TraveltransactionlogUnknownMovedAppointmentsTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
	{
		/// <summary>
		/// Built once in the constructor and never reassigned, so every GetID call hands out this
		/// same instance.
		/// </summary>
		protected PrimaryKey _primaryKey;
		/// <summary>
		/// The fields are declared in the same order as their array positions in GetObject and
		/// SetObject. This one is also read and written by the key delegates.
		/// </summary>
		protected int traveltransactionlogId;
		protected int ttime;
		protected int prevRecordId;
		protected short type;
		protected int traveltransactionlogAssociateId;
		protected short tablenumber;
		protected int recordId;
		/// <summary>
		/// Only nullable fields can travel as DBNull.Value. The others must always hold a real
		/// value in both directions.
		/// </summary>
		protected short? flags;
		protected int? applicationId;
		protected int appointmentAssociateId;
		
		public TraveltransactionlogUnknownMovedAppointmentsTupleTransferObject()
		{
			// The getter and setter delegates capture this instance, so reading the key later
			// returns whatever traveltransactionlogId holds at that moment rather than the value
			// it had at construction.
			_primaryKey = new PrimaryKey( new PrimaryKeyValue[] { new PrimaryKeyValue( 0, typeof(int), delegate { return traveltransactionlogId; }, delegate(object value) { traveltransactionlogId = (int)value; }) });
		}
		
		/// <summary>
		/// Returns the live key rather than a copy, so a caller that changes its values changes
		/// traveltransactionlogId as well.
		/// </summary>
		PrimaryKey IPrimaryKeyAccessor.GetID()
		{
			return _primaryKey;
		}
		
		void IPrimaryKeyAccessor.SetID(PrimaryKey key)
		{
			// The values of a key passed in here are written into the fields through this
			// object's key.
			_primaryKey.Values = key.Values;
		}
		/// <summary>
		/// Positions here must match SetObject one for one, or a written row would be read back
		/// into the wrong fields. For example, flags null and applicationId 7 give DBNull.Value at
		/// index 7 and 7 at index 8.
		/// </summary>
		object[] ITransferObject.GetObject()
		{
			return new object[] {
				traveltransactionlogId , ttime , prevRecordId , type , traveltransactionlogAssociateId , tablenumber , recordId , flags == null ? DBNull.Value : (object)flags.Value , applicationId == null ? DBNull.Value : (object)applicationId.Value , appointmentAssociateId }
			;
		}
		
		/// <summary>
		/// The array length is not checked. A shorter array throws IndexOutOfRangeException partway
		/// through, after the earlier fields have already been assigned.
		/// </summary>
		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			// Without a converter, the boxed values must already have the exact runtime types the
			// casts below expect.
			if (typeConverter == null)
			{
				// This is an unboxing cast, so a boxed long 5 or a boxed short 5 throws
				// InvalidCastException instead of being converted.
				traveltransactionlogId = (int)values[0];
				ttime = (int)values[1];
				prevRecordId = (int)values[2];
				// Short columns go through Convert.ToInt16, which accepts any convertible value. A
				// boxed int 3 becomes 3, while 40000 throws OverflowException.
				type = Convert.ToInt16(values[3]);
				traveltransactionlogAssociateId = (int)values[4];
				tablenumber = Convert.ToInt16(values[5]);
				recordId = (int)values[6];
				// DBNull becomes null. Any other value must be a boxed short, since unboxing to
				// short? does not widen or narrow.
				flags = (short?)(values[7] == DBNull.Value ? null : values[7]);
				applicationId = (int?)(values[8] == DBNull.Value ? null : values[8]);
				appointmentAssociateId = (int)values[9];
				// Returning here keeps the converter branch below from running on the already
				// assigned fields.
				return;
			}
			// Each position is handed to the converter along with its target type, and the result
			// is cast back to that type.
			traveltransactionlogId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
			ttime = (int)typeConverter.ConvertSetValue(values[1], typeof(int));
			prevRecordId = (int)typeConverter.ConvertSetValue(values[2], typeof(int));
			type = (short)typeConverter.ConvertSetValue(values[3], typeof(short));
			traveltransactionlogAssociateId = (int)typeConverter.ConvertSetValue(values[4], typeof(int));
			tablenumber = (short)typeConverter.ConvertSetValue(values[5], typeof(short));
			recordId = (int)typeConverter.ConvertSetValue(values[6], typeof(int));
			// Nullable positions ask for short? or int?, so the converter's handling of DBNull
			// decides whether these end up null.
			flags = (short?)typeConverter.ConvertSetValue(values[7], typeof(short?));
			applicationId = (int?)typeConverter.ConvertSetValue(values[8], typeof(int?));
			appointmentAssociateId = (int)typeConverter.ConvertSetValue(values[9], typeof(int));
		}
	}
	
	/// <summary>
	/// Carries a thirteen-column row, indices 0 to 12, whose key combines traveltransactionlogId
	/// and appointmentId.
	/// </summary>
	public class TraveltransactionlogUpdatedAppointmentsTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
	{
		protected PrimaryKey _primaryKey;
		protected int traveltransactionlogId;
		protected int ttime;
		protected int prevRecordId;
		protected short traveltransactionlogType;
		protected int traveltransactionlogAssociateId;
		protected short tablenumber;
		protected int recordId;
		protected short? flags;
		protected int? applicationId;
		/// <summary>
		/// This is the second part of the key, so SetID and the key's setter delegate can overwrite
		/// it as well as SetObject.
		/// </summary>
		protected int appointmentId;
		protected short? appointmentType;
		protected int appointmentAssociateId;
		protected int? doBy;
		
		public TraveltransactionlogUpdatedAppointmentsTupleTransferObject()
		{
			// The two key values are listed as traveltransactionlogId first and appointmentId
			// second, so a key passed to SetID must use that order.
			_primaryKey = new PrimaryKey( new PrimaryKeyValue[] { new PrimaryKeyValue( 0, typeof(int), delegate { return traveltransactionlogId; }, delegate(object value) { traveltransactionlogId = (int)value; }), new PrimaryKeyValue( 0, typeof(int), delegate { return appointmentId; }, delegate(object value) { appointmentId = (int)value; }) });
		}
		
		PrimaryKey IPrimaryKeyAccessor.GetID()
		{
			return _primaryKey;
		}
		
		void IPrimaryKeyAccessor.SetID(PrimaryKey key)
		{
			// Only the values are replaced; _primaryKey itself stays the instance whose delegates
			// are bound to this object's fields.
			_primaryKey.Values = key.Values;
		}
		/// <summary>
		/// Returns thirteen values. The nullable appointment columns at indices 10 and 12 become
		/// DBNull.Value when unset, and appointmentId at index 9 is always a plain int.
		/// </summary>
		object[] ITransferObject.GetObject()
		{
			return new object[] {
				traveltransactionlogId , ttime , prevRecordId , traveltransactionlogType , traveltransactionlogAssociateId , tablenumber , recordId , flags == null ? DBNull.Value : (object)flags.Value , applicationId == null ? DBNull.Value : (object)applicationId.Value , appointmentId , appointmentType == null ? DBNull.Value : (object)appointmentType.Value , appointmentAssociateId , doBy == null ? DBNull.Value : (object)doBy.Value }
			;
		}
		
		/// <summary>
		/// Uses the same direct-cast or converter split as the other classes, with indices extended
		/// to 12.
		/// </summary>
		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			if (typeConverter == null)
			{
				traveltransactionlogId = (int)values[0];
				ttime = (int)values[1];
				prevRecordId = (int)values[2];
				// Convert.ToInt16 is used here as well, so a boxed int or long within the short
				// range is accepted for this column.
				traveltransactionlogType = Convert.ToInt16(values[3]);
				traveltransactionlogAssociateId = (int)values[4];
				tablenumber = Convert.ToInt16(values[5]);
				recordId = (int)values[6];
				flags = (short?)(values[7] == DBNull.Value ? null : values[7]);
				applicationId = (int?)(values[8] == DBNull.Value ? null : values[8]);
				appointmentId = (int)values[9];
				// A non-DBNull value at index 10 must be a boxed short, or the unboxing throws
				// InvalidCastException.
				appointmentType = (short?)(values[10] == DBNull.Value ? null : values[10]);
				appointmentAssociateId = (int)values[11];
				// Index 12 is the last position. Arrays longer than thirteen are accepted and the
				// extra entries are ignored.
				doBy = (int?)(values[12] == DBNull.Value ? null : values[12]);
				return;
			}
			traveltransactionlogId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
			ttime = (int)typeConverter.ConvertSetValue(values[1], typeof(int));
			prevRecordId = (int)typeConverter.ConvertSetValue(values[2], typeof(int));
			traveltransactionlogType = (short)typeConverter.ConvertSetValue(values[3], typeof(short));
			traveltransactionlogAssociateId = (int)typeConverter.ConvertSetValue(values[4], typeof(int));
			tablenumber = (short)typeConverter.ConvertSetValue(values[5], typeof(short));
			recordId = (int)typeConverter.ConvertSetValue(values[6], typeof(int));
			flags = (short?)typeConverter.ConvertSetValue(values[7], typeof(short?));
			applicationId = (int?)typeConverter.ConvertSetValue(values[8], typeof(int?));
			appointmentId = (int)typeConverter.ConvertSetValue(values[9], typeof(int));
			appointmentType = (short?)typeConverter.ConvertSetValue(values[10], typeof(short?));
			appointmentAssociateId = (int)typeConverter.ConvertSetValue(values[11], typeof(int));
			// The converter branch ends without a return, having filled all thirteen fields in the
			// same order as GetObject.
			doBy = (int?)typeConverter.ConvertSetValue(values[12], typeof(int?));
		}
	}
	
	/// <summary>
	/// Carries a twelve-column row, indices 0 to 11, whose key combines traveltransactionlogId and
	/// syncsocontactId.
	/// </summary>
	public class TraveltransactionlogUpdatedContactsTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
	{
		protected PrimaryKey _primaryKey;
		protected int traveltransactionlogId;
		protected int ttime;
		protected int prevRecordId;
		protected short type;
		protected int associateId;
		protected short tablenumber;
		protected int recordId;
		protected short? flags;
		protected int? applicationId;
		/// <summary>
		/// This is the second key column. Unlike contactId and personId, it cannot be null.
		/// </summary>
		protected int syncsocontactId;
		protected int? contactId;
		protected int? personId;
		
		public TraveltransactionlogUpdatedContactsTupleTransferObject()
		{
			// The key order is traveltransactionlogId first and syncsocontactId second, and both
			// values are ints.
			_primaryKey = new PrimaryKey( new PrimaryKeyValue[] { new PrimaryKeyValue( 0, typeof(int), delegate { return traveltransactionlogId; }, delegate(object value) { traveltransactionlogId = (int)value; }), new PrimaryKeyValue( 0, typeof(int), delegate { return syncsocontactId; }, delegate(object value) { syncsocontactId = (int)value; }) });
		}
		
		PrimaryKey IPrimaryKeyAccessor.GetID()
		{
			return _primaryKey;
		}
		
		void IPrimaryKeyAccessor.SetID(PrimaryKey key)
		{
			_primaryKey.Values = key.Values;
		}
		/// <summary>
		/// Returns twelve values. contactId and personId at indices 10 and 11 become DBNull.Value
		/// when null.
		/// </summary>
		object[] ITransferObject.GetObject()
		{
			return new object[] {
				traveltransactionlogId , ttime , prevRecordId , type , associateId , tablenumber , recordId , flags == null ? DBNull.Value : (object)flags.Value , applicationId == null ? DBNull.Value : (object)applicationId.Value , syncsocontactId , contactId == null ? DBNull.Value : (object)contactId.Value , personId == null ? DBNull.Value : (object)personId.Value }
			;
		}
		
		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			// With no converter, indices 0 to 11 are unboxed directly, and only the two short
			// columns go through Convert.ToInt16.
			if (typeConverter == null)
			{
				traveltransactionlogId = (int)values[0];
				ttime = (int)values[1];
				prevRecordId = (int)values[2];
				type = Convert.ToInt16(values[3]);
				associateId = (int)values[4];
				tablenumber = Convert.ToInt16(values[5]);
				recordId = (int)values[6];
				flags = (short?)(values[7] == DBNull.Value ? null : values[7]);
				applicationId = (int?)(values[8] == DBNull.Value ? null : values[8]);
				syncsocontactId = (int)values[9];
				// Both trailing ids use the same DBNull-to-null rule, so a row that has only one
				// of them set keeps the other null.
				contactId = (int?)(values[10] == DBNull.Value ? null : values[10]);
				personId = (int?)(values[11] == DBNull.Value ? null : values[11]);
				return;
			}
			traveltransactionlogId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
			ttime = (int)typeConverter.ConvertSetValue(values[1], typeof(int));
			prevRecordId = (int)typeConverter.ConvertSetValue(values[2], typeof(int));
			type = (short)typeConverter.ConvertSetValue(values[3], typeof(short));
			associateId = (int)typeConverter.ConvertSetValue(values[4], typeof(int));
			tablenumber = (short)typeConverter.ConvertSetValue(values[5], typeof(short));
			recordId = (int)typeConverter.ConvertSetValue(values[6], typeof(int));
			flags = (short?)typeConverter.ConvertSetValue(values[7], typeof(short?));
			applicationId = (int?)typeConverter.ConvertSetValue(values[8], typeof(int?));
			syncsocontactId = (int)typeConverter.ConvertSetValue(values[9], typeof(int));
			contactId = (int?)typeConverter.ConvertSetValue(values[10], typeof(int?));
			// Index 11 is the last position read. A row of exactly twelve values is enough.
			personId = (int?)typeConverter.ConvertSetValue(values[11], typeof(int?));
		}
	}
	
	/// <summary>
	/// Has the same twelve fields, key and positions as the contacts row, so an array produced by
	/// either class fills the other unchanged.
	/// </summary>
	public class TraveltransactionlogUpdatedPersonsTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
	{
		protected PrimaryKey _primaryKey;
		protected int traveltransactionlogId;
		protected int ttime;
		protected int prevRecordId;
		protected short type;
		protected int associateId;
		protected short tablenumber;
		protected int recordId;
		protected short? flags;
		protected int? applicationId;
		protected int syncsocontactId;
		protected int? contactId;
		protected int? personId;
		
		public TraveltransactionlogUpdatedPersonsTupleTransferObject()
		{
			// The key pairs traveltransactionlogId with syncsocontactId, as in the contacts row.
			_primaryKey = new PrimaryKey( new PrimaryKeyValue[] { new PrimaryKeyValue( 0, typeof(int), delegate { return traveltransactionlogId; }, delegate(object value) { traveltransactionlogId = (int)value; }), new PrimaryKeyValue( 0, typeof(int), delegate { return syncsocontactId; }, delegate(object value) { syncsocontactId = (int)value; }) });
		}
		
		PrimaryKey IPrimaryKeyAccessor.GetID()
		{
			return _primaryKey;
		}
		
		void IPrimaryKeyAccessor.SetID(PrimaryKey key)
		{
			_primaryKey.Values = key.Values;
		}
		/// <summary>
		/// Produces the same twelve-position layout as the contacts class. A change to one layout
		/// leaves the other out of step unless both are edited.
		/// </summary>
		object[] ITransferObject.GetObject()
		{
			return new object[] {
				traveltransactionlogId , ttime , prevRecordId , type , associateId , tablenumber , recordId , flags == null ? DBNull.Value : (object)flags.Value , applicationId == null ? DBNull.Value : (object)applicationId.Value , syncsocontactId , contactId == null ? DBNull.Value : (object)contactId.Value , personId == null ? DBNull.Value : (object)personId.Value }
			;
		}
		
		/// <summary>
		/// Any array with fewer than twelve entries fails partway, after the earlier fields are
		/// set.
		/// </summary>
		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			if (typeConverter == null)
			{
				traveltransactionlogId = (int)values[0];
				ttime = (int)values[1];
				prevRecordId = (int)values[2];
				type = Convert.ToInt16(values[3]);
				associateId = (int)values[4];
				tablenumber = Convert.ToInt16(values[5]);
				recordId = (int)values[6];
				flags = (short?)(values[7] == DBNull.Value ? null : values[7]);
				applicationId = (int?)(values[8] == DBNull.Value ? null : values[8]);
				// Index 9 is a non-nullable key column, so a DBNull here throws
				// InvalidCastException on the direct path.
				syncsocontactId = (int)values[9];
				contactId = (int?)(values[10] == DBNull.Value ? null : values[10]);
				personId = (int?)(values[11] == DBNull.Value ? null : values[11]);
				return;
			}
			traveltransactionlogId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
			ttime = (int)typeConverter.ConvertSetValue(values[1], typeof(int));
			prevRecordId = (int)typeConverter.ConvertSetValue(values[2], typeof(int));
			type = (short)typeConverter.ConvertSetValue(values[3], typeof(short));
			associateId = (int)typeConverter.ConvertSetValue(values[4], typeof(int));
			tablenumber = (short)typeConverter.ConvertSetValue(values[5], typeof(short));
			recordId = (int)typeConverter.ConvertSetValue(values[6], typeof(int));
			flags = (short?)typeConverter.ConvertSetValue(values[7], typeof(short?));
			applicationId = (int?)typeConverter.ConvertSetValue(values[8], typeof(int?));
			syncsocontactId = (int)typeConverter.ConvertSetValue(values[9], typeof(int));
			contactId = (int?)typeConverter.ConvertSetValue(values[10], typeof(int?));
			personId = (int?)typeConverter.ConvertSetValue(values[11], typeof(int?));
		}
	}
	
	/// <summary>
	/// Carries a fourteen-column row, indices 0 to 13, whose key combines traveltransactionlogId
	/// and syncselectionId.
	/// </summary>
	public class TraveltransactionlogUpdatedSelectionContactsTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
	{
		protected PrimaryKey _primaryKey;
		protected int traveltransactionlogId;
		protected int ttime;
		protected int prevRecordId;
		protected short type;
		protected int associateId;
		protected short tablenumber;
		protected int recordId;
		protected short? flags;
		protected int? applicationId;
		/// <summary>
		/// This is the second key column and is always a plain int. The four columns after it are
		/// nullable.
		/// </summary>
		protected int syncselectionId;
		protected int? selectionId;
		protected int? selectionmemberId;
		protected int? contactId;
		protected int? personId;
		
		public TraveltransactionlogUpdatedSelectionContactsTupleTransferObject()
		{
			// The key order is traveltransactionlogId first and syncselectionId second.
			_primaryKey = new PrimaryKey( new PrimaryKeyValue[] { new PrimaryKeyValue( 0, typeof(int), delegate { return traveltransactionlogId; }, delegate(object value) { traveltransactionlogId = (int)value; }), new PrimaryKeyValue( 0, typeof(int), delegate { return syncselectionId; }, delegate(object value) { syncselectionId = (int)value; }) });
		}
		
		PrimaryKey IPrimaryKeyAccessor.GetID()
		{
			return _primaryKey;
		}
		
		void IPrimaryKeyAccessor.SetID(PrimaryKey key)
		{
			_primaryKey.Values = key.Values;
		}
		/// <summary>
		/// Returns fourteen values. selectionId, selectionmemberId, contactId and personId at
		/// indices 10 to 13 each become DBNull.Value when null.
		/// </summary>
		object[] ITransferObject.GetObject()
		{
			return new object[] {
				traveltransactionlogId , ttime , prevRecordId , type , associateId , tablenumber , recordId , flags == null ? DBNull.Value : (object)flags.Value , applicationId == null ? DBNull.Value : (object)applicationId.Value , syncselectionId , selectionId == null ? DBNull.Value : (object)selectionId.Value , selectionmemberId == null ? DBNull.Value : (object)selectionmemberId.Value , contactId == null ? DBNull.Value : (object)contactId.Value , personId == null ? DBNull.Value : (object)personId.Value }
			;
		}
		
		/// <summary>
		/// The first nine positions match the other classes; only indices 9 to 13 differ.
		/// </summary>
		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			if (typeConverter == null)
			{
				traveltransactionlogId = (int)values[0];
				ttime = (int)values[1];
				prevRecordId = (int)values[2];
				type = Convert.ToInt16(values[3]);
				associateId = (int)values[4];
				tablenumber = Convert.ToInt16(values[5]);
				recordId = (int)values[6];
				flags = (short?)(values[7] == DBNull.Value ? null : values[7]);
				applicationId = (int?)(values[8] == DBNull.Value ? null : values[8]);
				syncselectionId = (int)values[9];
				// Indices 10 to 13 each map DBNull to null independently, so any mix of set and
				// unset ids survives a round trip.
				selectionId = (int?)(values[10] == DBNull.Value ? null : values[10]);
				selectionmemberId = (int?)(values[11] == DBNull.Value ? null : values[11]);
				contactId = (int?)(values[12] == DBNull.Value ? null : values[12]);
				personId = (int?)(values[13] == DBNull.Value ? null : values[13]);
				return;
			}
			traveltransactionlogId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
			ttime = (int)typeConverter.ConvertSetValue(values[1], typeof(int));
			prevRecordId = (int)typeConverter.ConvertSetValue(values[2], typeof(int));
			type = (short)typeConverter.ConvertSetValue(values[3], typeof(short));
			associateId = (int)typeConverter.ConvertSetValue(values[4], typeof(int));
			tablenumber = (short)typeConverter.ConvertSetValue(values[5], typeof(short));
			recordId = (int)typeConverter.ConvertSetValue(values[6], typeof(int));
			flags = (short?)typeConverter.ConvertSetValue(values[7], typeof(short?));
			applicationId = (int?)typeConverter.ConvertSetValue(values[8], typeof(int?));
			syncselectionId = (int)typeConverter.ConvertSetValue(values[9], typeof(int));
			selectionId = (int?)typeConverter.ConvertSetValue(values[10], typeof(int?));
			selectionmemberId = (int?)typeConverter.ConvertSetValue(values[11], typeof(int?));
			contactId = (int?)typeConverter.ConvertSetValue(values[12], typeof(int?));
			personId = (int?)typeConverter.ConvertSetValue(values[13], typeof(int?));
		}
	}
	
	/// <summary>
	/// Has the same fourteen fields, key and positions as the selection contacts row, so arrays
	/// from either class fit the other.
	/// </summary>
	public class TraveltransactionlogUpdatedSelectionPersonsTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
	{
		protected PrimaryKey _primaryKey;
		protected int traveltransactionlogId;
		protected int ttime;
		protected int prevRecordId;
		protected short type;
		protected int associateId;
		protected short tablenumber;
		protected int recordId;
		protected short? flags;
		protected int? applicationId;
		protected int syncselectionId;
		protected int? selectionId;
		protected int? selectionmemberId;
		protected int? contactId;
		protected int? personId;
		
		public TraveltransactionlogUpdatedSelectionPersonsTupleTransferObject()
		{
			// The key pairs traveltransactionlogId with syncselectionId, as in the selection
			// contacts row.
			_primaryKey = new PrimaryKey( new PrimaryKeyValue[] { new PrimaryKeyValue( 0, typeof(int), delegate { return traveltransactionlogId; }, delegate(object value) { traveltransactionlogId = (int)value; }), new PrimaryKeyValue( 0, typeof(int), delegate { return syncselectionId; }, delegate(object value) { syncselectionId = (int)value; }) });
		}
		
		PrimaryKey IPrimaryKeyAccessor.GetID()
		{
			return _primaryKey;
		}
		
		void IPrimaryKeyAccessor.SetID(PrimaryKey key)
		{
			_primaryKey.Values = key.Values;
		}
		/// <summary>
		/// Produces the same fourteen-position layout as the selection contacts class, with
		/// nullable ids at indices 10 to 13.
		/// </summary>
		object[] ITransferObject.GetObject()
		{
			return new object[] {
				traveltransactionlogId , ttime , prevRecordId , type , associateId , tablenumber , recordId , flags == null ? DBNull.Value : (object)flags.Value , applicationId == null ? DBNull.Value : (object)applicationId.Value , syncselectionId , selectionId == null ? DBNull.Value : (object)selectionId.Value , selectionmemberId == null ? DBNull.Value : (object)selectionmemberId.Value , contactId == null ? DBNull.Value : (object)contactId.Value , personId == null ? DBNull.Value : (object)personId.Value }
			;
		}
		
		/// <summary>
		/// Uses the same direct-cast or converter split, reading indices 0 to 13 in declaration
		/// order.
		/// </summary>
		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			if (typeConverter == null)
			{
				traveltransactionlogId = (int)values[0];
				ttime = (int)values[1];
				prevRecordId = (int)values[2];
				type = Convert.ToInt16(values[3]);
				associateId = (int)values[4];
				tablenumber = Convert.ToInt16(values[5]);
				recordId = (int)values[6];
				flags = (short?)(values[7] == DBNull.Value ? null : values[7]);
				applicationId = (int?)(values[8] == DBNull.Value ? null : values[8]);
				syncselectionId = (int)values[9];
				selectionId = (int?)(values[10] == DBNull.Value ? null : values[10]);
				selectionmemberId = (int?)(values[11] == DBNull.Value ? null : values[11]);
				contactId = (int?)(values[12] == DBNull.Value ? null : values[12]);
				personId = (int?)(values[13] == DBNull.Value ? null : values[13]);
				return;
			}
			traveltransactionlogId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
			ttime = (int)typeConverter.ConvertSetValue(values[1], typeof(int));
			prevRecordId = (int)typeConverter.ConvertSetValue(values[2], typeof(int));
			type = (short)typeConverter.ConvertSetValue(values[3], typeof(short));
			associateId = (int)typeConverter.ConvertSetValue(values[4], typeof(int));
			tablenumber = (short)typeConverter.ConvertSetValue(values[5], typeof(short));
			recordId = (int)typeConverter.ConvertSetValue(values[6], typeof(int));
			flags = (short?)typeConverter.ConvertSetValue(values[7], typeof(short?));
			applicationId = (int?)typeConverter.ConvertSetValue(values[8], typeof(int?));
			syncselectionId = (int)typeConverter.ConvertSetValue(values[9], typeof(int));
			selectionId = (int?)typeConverter.ConvertSetValue(values[10], typeof(int?));
			selectionmemberId = (int?)typeConverter.ConvertSetValue(values[11], typeof(int?));
			contactId = (int?)typeConverter.ConvertSetValue(values[12], typeof(int?));
			// This is the last field filled. Once it is set, every field and therefore the key
			// reflect the supplied row.
			personId = (int?)typeConverter.ConvertSetValue(values[13], typeof(int?));
		}
	}
	

} // end of root namespace
