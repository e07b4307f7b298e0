/*
 * Holds one record keyed by appointmentId as protected fields, and moves it to and from a
 * positional object array for the data-access layer. GetObject emits the 47 columns in a fixed
 * order and turns each empty nullable field into DBNull. SetObject reads the same positions back,
 * either by direct unboxing casts or through a supplied type converter. Both methods rely on that
 * shared column order, so an index change in one must be matched in the other and in whatever
 * builds or consumes the array. The key is a single int column at position 0, whose getter and
 * setter delegates work on this instance's appointmentId.
 */
using CalbeNia.DAL.Interface;
using CalbeNia.DAL;
using System;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
	/// <summary>
	/// Generated Entity Class: AppointmentTransferObject
	/// </summary>
	public class AppointmentTransferObject : ITransferObject, IPrimaryKeyAccessor
	{
		/// <summary>
		/// Key object built once in the constructor and handed out by GetID. Its only key value is
		/// bound by delegates to appointmentId, so reading through the key calls a getter that
		/// reads the field at that moment rather than a copy taken at construction.
		/// </summary>
		protected PrimaryKey _primaryKey;
		/// <summary>
		/// Column fields, declared in array order: position 0 is appointmentId and position 46 is
		/// opportunityId. Plain int and Int16 fields are columns that GetObject emits as values.
		/// Nullable and string fields may be empty and go out as DBNull then. Reordering these
		/// declarations changes no array position; only the order inside GetObject and SetObject
		/// does.
		/// </summary>
		protected int appointmentId;
		protected Nullable<int> contactId;
		protected Nullable<int> personId;
		protected int associateId;
		protected int groupIdx;
		protected int registered;
		protected Nullable<int> registeredAssociateId;
		protected int done;
		protected Nullable<int> doBy;
		protected Nullable<Int16> leadtime;
		protected int taskIdx;
		protected Nullable<int> priorityIdx;
		protected Nullable<Int16> type;
		protected Nullable<Int16> status;
		protected Nullable<Int16> private_;
		protected Nullable<Int16> alarm;
		protected Nullable<int> textId;
		protected Nullable<int> projectId;
		protected Nullable<int> motherId;
		protected Nullable<int> documentId;
		protected Nullable<Int16> colorIndex;
		protected Nullable<int> invitedPersonId;
		protected Nullable<int> activeDate;
		protected Nullable<int> endDate;
		protected Nullable<Int16> lagTime;
		protected Nullable<Int16> source;
		protected Nullable<int> userdefId;
		protected Nullable<int> userdef2Id;
		protected int updated;
		protected int updatedAssociateId;
		protected Int16 updatedCount;
		protected Nullable<int> activeLinks;
		protected Nullable<int> recurrenceRuleId;
		protected string location;
		protected Nullable<Int16> alldayEvent;
		protected Nullable<Int16> freeBusy;
		protected Nullable<Int16> rejectCounter;
		protected Nullable<int> emailId;
		protected string rejectReason;
		protected Nullable<Int16> hasAlarm;
		protected Nullable<int> assignedBy;
		protected Nullable<int> preferredTZLocation;
		protected Nullable<int> saleId;
		protected Nullable<int> suggestedAppointmentId;
		protected Nullable<int> suggestedDocumentId;
		protected Nullable<Int16> isMilestone;
		protected Nullable<int> opportunityId;

		/// <summary>
		/// Sets up only the key. Every other field keeps its default (0 for int and Int16, null for
		/// Nullable and string) until SetObject fills it.
		/// </summary>
		public AppointmentTransferObject()
		{
			// Position 0 and typeof(int) describe the single key column. The setter unboxes with
			// (int), so a value passed to it must be a boxed int; a boxed long or short throws
			// InvalidCastException.
			_primaryKey = new PrimaryKey(new PrimaryKeyValue[]{
new PrimaryKeyValue(0, typeof(int), delegate(){return appointmentId; }, delegate(object value){appointmentId = (int)value;}),
});
		}

		/// <summary>
		/// Returns the delegate-backed key built in the constructor.
		/// </summary>
		PrimaryKey IPrimaryKeyAccessor.GetID()
		{
			return _primaryKey;
		}

		/// <summary>
		/// Writes the values of the key supplied here into appointmentId through this object's own
		/// key.
		/// </summary>
		void IPrimaryKeyAccessor.SetID(PrimaryKey key)
		{
			// Only the Values are copied across. The _primaryKey object itself, with its delegates
			// bound to this instance, is kept, so later GetID calls still return the same key
			// object.
			_primaryKey.Values = key.Values;
		}

		/// <summary>
		/// Flattens the record into 47 values for the data layer, in the same index order SetObject
		/// reads.
		/// </summary>
		object[] ITransferObject.GetObject()
		{
			// Nullable fields with no value, and the strings location and rejectReason when null,
			// become DBNull.Value; filled Nullable fields are boxed as their underlying int or
			// Int16. Non-nullable fields are boxed as they are, so a record never populated yields
			// 0 for appointmentId, associateId, groupIdx and the other plain columns. Example:
			// contactId null and personId 12 give DBNull.Value at position 1 and 12 at position 2.
			return new object[] {
			appointmentId, 
			(contactId == null ? (object)DBNull.Value : (object)contactId.Value), 
			(personId == null ? (object)DBNull.Value : (object)personId.Value), 
			associateId, 
			groupIdx, 
			registered, 
			(registeredAssociateId == null ? (object)DBNull.Value : (object)registeredAssociateId.Value), 
			done, 
			(doBy == null ? (object)DBNull.Value : (object)doBy.Value), 
			(leadtime == null ? (object)DBNull.Value : (object)leadtime.Value), 
			taskIdx, 
			(priorityIdx == null ? (object)DBNull.Value : (object)priorityIdx.Value), 
			(type == null ? (object)DBNull.Value : (object)type.Value), 
			(status == null ? (object)DBNull.Value : (object)status.Value), 
			(private_ == null ? (object)DBNull.Value : (object)private_.Value), 
			(alarm == null ? (object)DBNull.Value : (object)alarm.Value), 
			(textId == null ? (object)DBNull.Value : (object)textId.Value), 
			(projectId == null ? (object)DBNull.Value : (object)projectId.Value), 
			(motherId == null ? (object)DBNull.Value : (object)motherId.Value), 
			(documentId == null ? (object)DBNull.Value : (object)documentId.Value), 
			(colorIndex == null ? (object)DBNull.Value : (object)colorIndex.Value), 
			(invitedPersonId == null ? (object)DBNull.Value : (object)invitedPersonId.Value), 
			(activeDate == null ? (object)DBNull.Value : (object)activeDate.Value), 
			(endDate == null ? (object)DBNull.Value : (object)endDate.Value), 
			(lagTime == null ? (object)DBNull.Value : (object)lagTime.Value), 
			(source == null ? (object)DBNull.Value : (object)source.Value), 
			(userdefId == null ? (object)DBNull.Value : (object)userdefId.Value), 
			(userdef2Id == null ? (object)DBNull.Value : (object)userdef2Id.Value), 
			updated, 
			updatedAssociateId, 
			updatedCount, 
			(activeLinks == null ? (object)DBNull.Value : (object)activeLinks.Value), 
			(recurrenceRuleId == null ? (object)DBNull.Value : (object)recurrenceRuleId.Value), 
			(location == null ? (object)DBNull.Value : (object)location), 
			(alldayEvent == null ? (object)DBNull.Value : (object)alldayEvent.Value), 
			(freeBusy == null ? (object)DBNull.Value : (object)freeBusy.Value), 
			(rejectCounter == null ? (object)DBNull.Value : (object)rejectCounter.Value), 
			(emailId == null ? (object)DBNull.Value : (object)emailId.Value), 
			(rejectReason == null ? (object)DBNull.Value : (object)rejectReason), 
			(hasAlarm == null ? (object)DBNull.Value : (object)hasAlarm.Value), 
			(assignedBy == null ? (object)DBNull.Value : (object)assignedBy.Value), 
			(preferredTZLocation == null ? (object)DBNull.Value : (object)preferredTZLocation.Value), 
			(saleId == null ? (object)DBNull.Value : (object)saleId.Value), 
			(suggestedAppointmentId == null ? (object)DBNull.Value : (object)suggestedAppointmentId.Value), 
			(suggestedDocumentId == null ? (object)DBNull.Value : (object)suggestedDocumentId.Value), 
			(isMilestone == null ? (object)DBNull.Value : (object)isMilestone.Value), 
			(opportunityId == null ? (object)DBNull.Value : (object)opportunityId.Value), 
			};
		}

		/// <summary>
		/// Fills every field from a positional array laid out as GetObject produces it. The array
		/// must hold at least 47 entries; a shorter one throws IndexOutOfRangeException part way,
		/// after the earlier fields have already been overwritten.
		/// </summary>
		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			// Without a converter, each entry must already have the exact boxed CLR type, because
			// unboxing casts do no numeric conversion. For example, a boxed long at position 0 or
			// a boxed int at position 9 throws InvalidCastException.
			if (typeConverter == null)
			{
				// Required columns are unboxed directly, so DBNull.Value here throws
				// InvalidCastException and a plain null throws NullReferenceException.
				appointmentId = (int)values[0];
				// Optional columns map DBNull.Value to null, and a plain null also ends up null
				// through the Nullable cast. Any other value must be a boxed int, or a boxed Int16
				// for the Int16 fields.
				contactId = (values[1] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[1]);
				personId = (values[2] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[2]);
				associateId = (int)values[3];
				groupIdx = (int)values[4];
				registered = (int)values[5];
				registeredAssociateId = (values[6] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[6]);
				done = (int)values[7];
				doBy = (values[8] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[8]);
				leadtime = (values[9] == DBNull.Value ? (Nullable<Int16>)null : (Nullable<Int16>)values[9]);
				taskIdx = (int)values[10];
				priorityIdx = (values[11] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[11]);
				type = (values[12] == DBNull.Value ? (Nullable<Int16>)null : (Nullable<Int16>)values[12]);
				status = (values[13] == DBNull.Value ? (Nullable<Int16>)null : (Nullable<Int16>)values[13]);
				private_ = (values[14] == DBNull.Value ? (Nullable<Int16>)null : (Nullable<Int16>)values[14]);
				alarm = (values[15] == DBNull.Value ? (Nullable<Int16>)null : (Nullable<Int16>)values[15]);
				textId = (values[16] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[16]);
				projectId = (values[17] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[17]);
				motherId = (values[18] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[18]);
				documentId = (values[19] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[19]);
				colorIndex = (values[20] == DBNull.Value ? (Nullable<Int16>)null : (Nullable<Int16>)values[20]);
				invitedPersonId = (values[21] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[21]);
				activeDate = (values[22] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[22]);
				endDate = (values[23] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[23]);
				lagTime = (values[24] == DBNull.Value ? (Nullable<Int16>)null : (Nullable<Int16>)values[24]);
				source = (values[25] == DBNull.Value ? (Nullable<Int16>)null : (Nullable<Int16>)values[25]);
				userdefId = (values[26] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[26]);
				userdef2Id = (values[27] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[27]);
				updated = (int)values[28];
				updatedAssociateId = (int)values[29];
				// Unlike the other columns, updatedCount goes through Convert.ToInt16, which
				// accepts any IConvertible number. A boxed int 7 becomes 7, a boxed int 40000
				// throws OverflowException, null gives 0, and DBNull.Value throws
				// InvalidCastException.
				updatedCount = Convert.ToInt16(values[30]);
				activeLinks = (values[31] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[31]);
				recurrenceRuleId = (values[32] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[32]);
				// Strings are cast, not converted, so a non-string value such as a boxed int
				// throws InvalidCastException.
				location = (values[33] == DBNull.Value ? (string)null : (string)values[33]);
				alldayEvent = (values[34] == DBNull.Value ? (Nullable<Int16>)null : (Nullable<Int16>)values[34]);
				freeBusy = (values[35] == DBNull.Value ? (Nullable<Int16>)null : (Nullable<Int16>)values[35]);
				rejectCounter = (values[36] == DBNull.Value ? (Nullable<Int16>)null : (Nullable<Int16>)values[36]);
				emailId = (values[37] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[37]);
				rejectReason = (values[38] == DBNull.Value ? (string)null : (string)values[38]);
				hasAlarm = (values[39] == DBNull.Value ? (Nullable<Int16>)null : (Nullable<Int16>)values[39]);
				assignedBy = (values[40] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[40]);
				preferredTZLocation = (values[41] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[41]);
				saleId = (values[42] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[42]);
				suggestedAppointmentId = (values[43] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[43]);
				suggestedDocumentId = (values[44] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[44]);
				isMilestone = (values[45] == DBNull.Value ? (Nullable<Int16>)null : (Nullable<Int16>)values[45]);
				opportunityId = (values[46] == DBNull.Value ? (Nullable<int>)null : (Nullable<int>)values[46]);
			}
			else
			{
				// With a converter, each entry is passed with its target type and the result is
				// cast to that type. The converter must return exactly that boxed type. Null is
				// usable only for Nullable and string targets, since unboxing null to int or Int16
				// throws NullReferenceException.
				appointmentId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
				contactId = (Nullable<int>)typeConverter.ConvertSetValue(values[1], typeof(Nullable<int>));
				personId = (Nullable<int>)typeConverter.ConvertSetValue(values[2], typeof(Nullable<int>));
				associateId = (int)typeConverter.ConvertSetValue(values[3], typeof(int));
				groupIdx = (int)typeConverter.ConvertSetValue(values[4], typeof(int));
				registered = (int)typeConverter.ConvertSetValue(values[5], typeof(int));
				registeredAssociateId = (Nullable<int>)typeConverter.ConvertSetValue(values[6], typeof(Nullable<int>));
				done = (int)typeConverter.ConvertSetValue(values[7], typeof(int));
				doBy = (Nullable<int>)typeConverter.ConvertSetValue(values[8], typeof(Nullable<int>));
				leadtime = (Nullable<Int16>)typeConverter.ConvertSetValue(values[9], typeof(Nullable<Int16>));
				taskIdx = (int)typeConverter.ConvertSetValue(values[10], typeof(int));
				priorityIdx = (Nullable<int>)typeConverter.ConvertSetValue(values[11], typeof(Nullable<int>));
				type = (Nullable<Int16>)typeConverter.ConvertSetValue(values[12], typeof(Nullable<Int16>));
				status = (Nullable<Int16>)typeConverter.ConvertSetValue(values[13], typeof(Nullable<Int16>));
				private_ = (Nullable<Int16>)typeConverter.ConvertSetValue(values[14], typeof(Nullable<Int16>));
				alarm = (Nullable<Int16>)typeConverter.ConvertSetValue(values[15], typeof(Nullable<Int16>));
				textId = (Nullable<int>)typeConverter.ConvertSetValue(values[16], typeof(Nullable<int>));
				projectId = (Nullable<int>)typeConverter.ConvertSetValue(values[17], typeof(Nullable<int>));
				motherId = (Nullable<int>)typeConverter.ConvertSetValue(values[18], typeof(Nullable<int>));
				documentId = (Nullable<int>)typeConverter.ConvertSetValue(values[19], typeof(Nullable<int>));
				colorIndex = (Nullable<Int16>)typeConverter.ConvertSetValue(values[20], typeof(Nullable<Int16>));
				invitedPersonId = (Nullable<int>)typeConverter.ConvertSetValue(values[21], typeof(Nullable<int>));
				activeDate = (Nullable<int>)typeConverter.ConvertSetValue(values[22], typeof(Nullable<int>));
				endDate = (Nullable<int>)typeConverter.ConvertSetValue(values[23], typeof(Nullable<int>));
				lagTime = (Nullable<Int16>)typeConverter.ConvertSetValue(values[24], typeof(Nullable<Int16>));
				source = (Nullable<Int16>)typeConverter.ConvertSetValue(values[25], typeof(Nullable<Int16>));
				userdefId = (Nullable<int>)typeConverter.ConvertSetValue(values[26], typeof(Nullable<int>));
				userdef2Id = (Nullable<int>)typeConverter.ConvertSetValue(values[27], typeof(Nullable<int>));
				updated = (int)typeConverter.ConvertSetValue(values[28], typeof(int));
				updatedAssociateId = (int)typeConverter.ConvertSetValue(values[29], typeof(int));
				// Here updatedCount is unboxed rather than run through Convert.ToInt16 as in the
				// other branch, so the converter has to hand back a boxed Int16.
				updatedCount = (Int16)typeConverter.ConvertSetValue(values[30], typeof(Int16));
				activeLinks = (Nullable<int>)typeConverter.ConvertSetValue(values[31], typeof(Nullable<int>));
				recurrenceRuleId = (Nullable<int>)typeConverter.ConvertSetValue(values[32], typeof(Nullable<int>));
				location = (string)typeConverter.ConvertSetValue(values[33], typeof(string));
				alldayEvent = (Nullable<Int16>)typeConverter.ConvertSetValue(values[34], typeof(Nullable<Int16>));
				freeBusy = (Nullable<Int16>)typeConverter.ConvertSetValue(values[35], typeof(Nullable<Int16>));
				rejectCounter = (Nullable<Int16>)typeConverter.ConvertSetValue(values[36], typeof(Nullable<Int16>));
				emailId = (Nullable<int>)typeConverter.ConvertSetValue(values[37], typeof(Nullable<int>));
				rejectReason = (string)typeConverter.ConvertSetValue(values[38], typeof(string));
				hasAlarm = (Nullable<Int16>)typeConverter.ConvertSetValue(values[39], typeof(Nullable<Int16>));
				assignedBy = (Nullable<int>)typeConverter.ConvertSetValue(values[40], typeof(Nullable<int>));
				preferredTZLocation = (Nullable<int>)typeConverter.ConvertSetValue(values[41], typeof(Nullable<int>));
				saleId = (Nullable<int>)typeConverter.ConvertSetValue(values[42], typeof(Nullable<int>));
				suggestedAppointmentId = (Nullable<int>)typeConverter.ConvertSetValue(values[43], typeof(Nullable<int>));
				suggestedDocumentId = (Nullable<int>)typeConverter.ConvertSetValue(values[44], typeof(Nullable<int>));
				isMilestone = (Nullable<Int16>)typeConverter.ConvertSetValue(values[45], typeof(Nullable<Int16>));
				opportunityId = (Nullable<int>)typeConverter.ConvertSetValue(values[46], typeof(Nullable<int>));
			}
		}
	}
}
