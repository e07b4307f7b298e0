/*
 * Holds one contact row as fields and moves it to and from a flat object array whose positions, 0
 * to 38, are the same in GetObject and SetObject. The key built in the constructor reads and
 * writes contactId through delegates, so GetID, SetID and the array methods all act on the same
 * field. SetObject either unboxes the raw values itself, turning DBNull.Value into null, or passes
 * each value to the converter it is given. GetObject does the reverse and sends nullable fields
 * that are null as DBNull.Value.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
	using System;
	using System.Data.Common;
	using CalbeNia.DAL;
	using CalbeNia.DAL.Interface;
	using LorvoNo.Connector.Agents.SuperOffice.DAL.Common;
	using LorvoNo.Connector.Agents.SuperOffice.DAL.Common.Helpers;

	/// <remarks>Represents contact object instance. </remarks>
	public class ContactTransferObject : CalbeNia.DAL.Interface.ITransferObject, CalbeNia.DAL.Interface.IPrimaryKeyAccessor
	{
		#region Fields

		#region Storage fields

		/// <summary>
		/// Created once in the constructor and returned by GetID; SetID changes its Values and
		/// keeps this instance in place of the key it receives.
		/// </summary>
		protected CalbeNia.DAL.PrimaryKey _primaryKey;
		/// <summary>
		/// Key column and slot 0 of the value array; written by SetObject and also read and written
		/// through the key's delegates.
		/// </summary>
		protected int contactId;
		protected string name;
		protected string kananame;
		protected string department;
		protected string number1;
		protected string number2;
		/// <summary>
		/// Nullable value-type fields such as this one hold null where the column value was
		/// DBNull.Value, and GetObject turns that null back into DBNull.Value.
		/// </summary>
		protected System.Nullable<int> associateId;
		protected int countryId;
		protected int businessIdx;
		protected int categoryIdx;
		protected System.Nullable<short> xstop;
		protected System.Nullable<short> nomailing;
		protected int registered;
		protected int registeredAssociateId;
		protected int updated;
		protected int updatedAssociateId;
		protected System.Nullable<int> textId;
		protected System.Nullable<int> motherId;
		protected System.Nullable<int> userdefId;
		protected string orgNr;
		protected string soundEx;
		protected System.Nullable<short> source;
		protected System.Nullable<int> userdef2Id;
		protected System.Nullable<short> activeInterests;
		/// <summary>
		/// Non-nullable, so GetObject always sends a short in slot 24, and SetObject needs that
		/// slot to hold a value that fits in the short range.
		/// </summary>
		protected short updatedCount;
		protected System.Nullable<int> groupId;
		protected System.Nullable<int> tzLocationId;
		protected System.Nullable<int> ticketPriorityId;
		protected System.Nullable<short> deleted;
		protected System.Nullable<int> supportLanguageId;
		protected System.Nullable<int> supportAssociateId;
		protected System.Nullable<int> supportPersonId;
		protected System.Nullable<int> dbiAgentId;
		protected string dbiKey;
		protected System.Nullable<int> dbiLastSyncronized;
		protected System.Nullable<int> dbiLastModified;
		protected System.Nullable<int> activeErpLinks;
		protected System.Nullable<int> deletedDate;
		protected System.Nullable<int> timeZoneId;
		#endregion

		#endregion

		#region Constructor
		public ContactTransferObject()
		{
			// The delegates capture this instance, so the key reads contactId when it is asked for
			// it rather than at construction. Writing through the key assigns contactId, and the
			// setter's cast needs a boxed int.
			this._primaryKey = new PrimaryKey(
				new PrimaryKeyValue(0, typeof(int), 
				delegate() { return this.contactId; },
				delegate(object value) { this.contactId = (int)value; }));
		}
		#endregion

		#region IPrimaryKeyAccessor

		/// <summary>
		/// Returns the field set in the constructor, whose getter delegate reports contactId as it
		/// stands after any SetObject or SetID.
		/// </summary>
		PrimaryKey CalbeNia.DAL.Interface.IPrimaryKeyAccessor.GetID() 
		{ 
			return this._primaryKey; 
		}
		/// <summary>
		/// The values of a key set here are written into contactId through this object's own key.
		/// </summary>
		void CalbeNia.DAL.Interface.IPrimaryKeyAccessor.SetID(PrimaryKey key) 
		{
			// Only the Values are taken from key, and this object's own delegates stay bound to
			// contactId.
			this._primaryKey.Values = key.Values; 
		}
		#endregion

		#region ITransferObject

		/// <summary>
		/// Builds a 39-entry array in fixed column order, and any change of index here must also be
		/// made in SetObject, which reads the same positions. Example: a contact with associateId
		/// null and countryId 47 gives DBNull.Value at index 6 and 47 at index 7.
		/// </summary>
		object[] CalbeNia.DAL.Interface.ITransferObject.GetObject()
		{
			return new object[] {  
				contactId, 
				name, 
				kananame?? (object)DBNull.Value,
				department?? (object)DBNull.Value,
				number1?? (object)DBNull.Value,
				number2?? (object)DBNull.Value,
				associateId==null? (object)DBNull.Value: associateId.Value,
				countryId, 
				businessIdx, 
				categoryIdx, 
				xstop==null? (object)DBNull.Value: xstop.Value,
				nomailing==null? (object)DBNull.Value: nomailing.Value,
				registered, 
				registeredAssociateId, 
				updated, 
				updatedAssociateId, 
				textId==null? (object)DBNull.Value: textId.Value,
				motherId==null? (object)DBNull.Value: motherId.Value,
				userdefId==null? (object)DBNull.Value: userdefId.Value,
				orgNr?? (object)DBNull.Value,
				soundEx?? (object)DBNull.Value,
				source==null? (object)DBNull.Value: source.Value,
				userdef2Id==null? (object)DBNull.Value: userdef2Id.Value,
				activeInterests==null? (object)DBNull.Value: activeInterests.Value,
				updatedCount, 
				groupId==null? (object)DBNull.Value: groupId.Value,
				tzLocationId==null? (object)DBNull.Value: tzLocationId.Value,
				ticketPriorityId==null? (object)DBNull.Value: ticketPriorityId.Value,
				deleted==null? (object)DBNull.Value: deleted.Value,
				supportLanguageId==null? (object)DBNull.Value: supportLanguageId.Value,
				supportAssociateId==null? (object)DBNull.Value: supportAssociateId.Value,
				supportPersonId==null? (object)DBNull.Value: supportPersonId.Value,
				dbiAgentId==null? (object)DBNull.Value: dbiAgentId.Value,
				dbiKey?? (object)DBNull.Value,
				dbiLastSyncronized==null? (object)DBNull.Value: dbiLastSyncronized.Value,
				dbiLastModified==null? (object)DBNull.Value: dbiLastModified.Value,
				activeErpLinks==null? (object)DBNull.Value: activeErpLinks.Value,
				deletedDate==null? (object)DBNull.Value: deletedDate.Value,
				timeZoneId==null? (object)DBNull.Value: timeZoneId.Value}
				;
		}

		/// <summary>
		/// values must have at least 39 entries, or indexing throws IndexOutOfRangeException.
		/// </summary>
		void CalbeNia.DAL.Interface.ITransferObject.SetObject(CalbeNia.DAL.Interface.IFactoryTypeConverter typeConverter, object[] values)
		{
			// Without a converter each slot is unboxed directly, so a non-nullable slot must hold
			// a boxed value of exactly the field's type. A boxed long 5 in slot 0 throws
			// InvalidCastException, and so does DBNull.Value in a non-nullable slot.
			if(typeConverter == null)
			{
				this.contactId = (int)values[0];
				// String and nullable slots map DBNull.Value to null before the cast. Null cast to
				// int? or short? gives null, but a boxed int in a short? slot still throws
				// InvalidCastException.
				this.name = (string)(values[1]==DBNull.Value? null: values[1]);
				this.kananame = (string)(values[2]==DBNull.Value? null: values[2]);
				this.department = (string)(values[3]==DBNull.Value? null: values[3]);
				this.number1 = (string)(values[4]==DBNull.Value? null: values[4]);
				this.number2 = (string)(values[5]==DBNull.Value? null: values[5]);
				this.associateId = (int?)(values[6]==DBNull.Value? null: values[6]);
				this.countryId = (int)values[7];
				this.businessIdx = (int)values[8];
				this.categoryIdx = (int)values[9];
				this.xstop = (short?)(values[10]==DBNull.Value? null: values[10]);
				this.nomailing = (short?)(values[11]==DBNull.Value? null: values[11]);
				this.registered = (int)values[12];
				this.registeredAssociateId = (int)values[13];
				this.updated = (int)values[14];
				this.updatedAssociateId = (int)values[15];
				this.textId = (int?)(values[16]==DBNull.Value? null: values[16]);
				this.motherId = (int?)(values[17]==DBNull.Value? null: values[17]);
				this.userdefId = (int?)(values[18]==DBNull.Value? null: values[18]);
				this.orgNr = (string)(values[19]==DBNull.Value? null: values[19]);
				this.soundEx = (string)(values[20]==DBNull.Value? null: values[20]);
				this.source = (short?)(values[21]==DBNull.Value? null: values[21]);
				this.userdef2Id = (int?)(values[22]==DBNull.Value? null: values[22]);
				this.activeInterests = (short?)(values[23]==DBNull.Value? null: values[23]);
				// Convert.ToInt16 accepts any convertible number, so a boxed int 12 becomes 12. A
				// value of 40000 throws OverflowException, and DBNull.Value throws
				// InvalidCastException.
				this.updatedCount = Convert.ToInt16(values[24]);
				this.groupId = (int?)(values[25]==DBNull.Value? null: values[25]);
				this.tzLocationId = (int?)(values[26]==DBNull.Value? null: values[26]);
				this.ticketPriorityId = (int?)(values[27]==DBNull.Value? null: values[27]);
				this.deleted = (short?)(values[28]==DBNull.Value? null: values[28]);
				this.supportLanguageId = (int?)(values[29]==DBNull.Value? null: values[29]);
				this.supportAssociateId = (int?)(values[30]==DBNull.Value? null: values[30]);
				this.supportPersonId = (int?)(values[31]==DBNull.Value? null: values[31]);
				this.dbiAgentId = (int?)(values[32]==DBNull.Value? null: values[32]);
				this.dbiKey = (string)(values[33]==DBNull.Value? null: values[33]);
				this.dbiLastSyncronized = (int?)(values[34]==DBNull.Value? null: values[34]);
				this.dbiLastModified = (int?)(values[35]==DBNull.Value? null: values[35]);
				this.activeErpLinks = (int?)(values[36]==DBNull.Value? null: values[36]);
				this.deletedDate = (int?)(values[37]==DBNull.Value? null: values[37]);
				this.timeZoneId = (int?)(values[38]==DBNull.Value? null: values[38]);
				return;
			}
			// With a converter, each slot is passed along with the field's target type, and the
			// result is cast. For non-nullable fields the converter must return a non-null boxed
			// value of that exact type, because unboxing null throws NullReferenceException.
			this.contactId= (int)typeConverter.ConvertSetValue(values[0] , typeof(int)); 
			this.name= (string)typeConverter.ConvertSetValue(values[1] , typeof(string)); 
			this.kananame= (string)typeConverter.ConvertSetValue(values[2] , typeof(string)); 
			this.department= (string)typeConverter.ConvertSetValue(values[3] , typeof(string)); 
			this.number1= (string)typeConverter.ConvertSetValue(values[4] , typeof(string)); 
			this.number2= (string)typeConverter.ConvertSetValue(values[5] , typeof(string)); 
			this.associateId= (int?)typeConverter.ConvertSetValue(values[6] , typeof(int?)); 
			this.countryId= (int)typeConverter.ConvertSetValue(values[7] , typeof(int)); 
			this.businessIdx= (int)typeConverter.ConvertSetValue(values[8] , typeof(int)); 
			this.categoryIdx= (int)typeConverter.ConvertSetValue(values[9] , typeof(int)); 
			this.xstop= (short?)typeConverter.ConvertSetValue(values[10] , typeof(short?)); 
			this.nomailing= (short?)typeConverter.ConvertSetValue(values[11] , typeof(short?)); 
			this.registered= (int)typeConverter.ConvertSetValue(values[12] , typeof(int)); 
			this.registeredAssociateId= (int)typeConverter.ConvertSetValue(values[13] , typeof(int)); 
			this.updated= (int)typeConverter.ConvertSetValue(values[14] , typeof(int)); 
			this.updatedAssociateId= (int)typeConverter.ConvertSetValue(values[15] , typeof(int)); 
			this.textId= (int?)typeConverter.ConvertSetValue(values[16] , typeof(int?)); 
			this.motherId= (int?)typeConverter.ConvertSetValue(values[17] , typeof(int?)); 
			this.userdefId= (int?)typeConverter.ConvertSetValue(values[18] , typeof(int?)); 
			this.orgNr= (string)typeConverter.ConvertSetValue(values[19] , typeof(string)); 
			this.soundEx= (string)typeConverter.ConvertSetValue(values[20] , typeof(string)); 
			this.source= (short?)typeConverter.ConvertSetValue(values[21] , typeof(short?)); 
			this.userdef2Id= (int?)typeConverter.ConvertSetValue(values[22] , typeof(int?)); 
			this.activeInterests= (short?)typeConverter.ConvertSetValue(values[23] , typeof(short?)); 
			// On this path updatedCount depends on the converter returning a boxed short, not on
			// Convert.ToInt16 as in the branch above.
			this.updatedCount= (short)typeConverter.ConvertSetValue(values[24] , typeof(short)); 
			this.groupId= (int?)typeConverter.ConvertSetValue(values[25] , typeof(int?)); 
			this.tzLocationId= (int?)typeConverter.ConvertSetValue(values[26] , typeof(int?)); 
			this.ticketPriorityId= (int?)typeConverter.ConvertSetValue(values[27] , typeof(int?)); 
			this.deleted= (short?)typeConverter.ConvertSetValue(values[28] , typeof(short?)); 
			this.supportLanguageId= (int?)typeConverter.ConvertSetValue(values[29] , typeof(int?)); 
			this.supportAssociateId= (int?)typeConverter.ConvertSetValue(values[30] , typeof(int?)); 
			this.supportPersonId= (int?)typeConverter.ConvertSetValue(values[31] , typeof(int?)); 
			this.dbiAgentId= (int?)typeConverter.ConvertSetValue(values[32] , typeof(int?)); 
			this.dbiKey= (string)typeConverter.ConvertSetValue(values[33] , typeof(string)); 
			this.dbiLastSyncronized= (int?)typeConverter.ConvertSetValue(values[34] , typeof(int?)); 
			this.dbiLastModified= (int?)typeConverter.ConvertSetValue(values[35] , typeof(int?)); 
			this.activeErpLinks= (int?)typeConverter.ConvertSetValue(values[36] , typeof(int?)); 
			this.deletedDate= (int?)typeConverter.ConvertSetValue(values[37] , typeof(int?)); 
			// Slot 38 is the last one read, and any entries after it are ignored.
			this.timeZoneId= (int?)typeConverter.ConvertSetValue(values[38] , typeof(int?)); 
		}
		#endregion
	}
}
