/*
 * Wraps the inherited fields of ContactTransferObject in public read-write properties and supplies
 * GetDefault, a factory for a fully populated blank Contact. Each getter returns its base field
 * and each setter stores the value as given, with no checks, conversion or change tracking, so any
 * int, short or string passes straight through, including null for strings and nullable members.
 * GetDefault is the only place values are chosen: it fills every field behind a property with 0 or
 * String.Empty, so none of them is null afterwards. The fields are not declared here, so their
 * types and access come from the base type.
 */
using System;
using LorvoNo.Connector.Agents.SuperOffice.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	/// <summary>
	/// The class is not declared partial, so every lowercase name used below must be a member
	/// inherited from ContactTransferObject, and renaming one there breaks this file.
	/// </summary>
	public class Contact: LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.ContactTransferObject
	{
		#region Properties
		
			public int ContactId
			{
				get {return contactId;}
				set {contactId = value;}
			}
			
			public string Name
			{
				get {return name;}
				set {name = value;}
			}
			
			public string Kananame
			{
				get {return kananame;}
				set {kananame = value;}
			}
			
			public string Department
			{
				get {return department;}
				set {department = value;}
			}
			
			public string Number1
			{
				get {return number1;}
				set {number1 = value;}
			}
			
			public string Number2
			{
				get {return number2;}
				set {number2 = value;}
			}
			
			/// <summary>
			/// Nullable, yet GetDefault sets it to 0, so on a default Contact HasValue is true and
			/// Value is 0; test for 0 as well as null when deciding whether an associate was set.
			/// </summary>
			public int? AssociateId
			{
				get {return associateId;}
				set {associateId = value;}
			}
			
			/// <summary>
			/// A non-nullable int, the same type as Country.CountryId and Person.CountryId, so
			/// values copy between them without conversion; the default is 0.
			/// </summary>
			public int CountryId
			{
				get {return countryId;}
				set {countryId = value;}
			}
			
			public int BusinessIdx
			{
				get {return businessIdx;}
				set {businessIdx = value;}
			}
			
			public int CategoryIdx
			{
				get {return categoryIdx;}
				set {categoryIdx = value;}
			}
			
			public short? Xstop
			{
				get {return xstop;}
				set {xstop = value;}
			}
			
			public short? Nomailing
			{
				get {return nomailing;}
				set {nomailing = value;}
			}
			
			public int Registered
			{
				get {return registered;}
				set {registered = value;}
			}
			
			public int RegisteredAssociateId
			{
				get {return registeredAssociateId;}
				set {registeredAssociateId = value;}
			}
			
			public int Updated
			{
				get {return updated;}
				set {updated = value;}
			}
			
			public int UpdatedAssociateId
			{
				get {return updatedAssociateId;}
				set {updatedAssociateId = value;}
			}
			
			public int? TextId
			{
				get {return textId;}
				set {textId = value;}
			}
			
			public int? MotherId
			{
				get {return motherId;}
				set {motherId = value;}
			}
			
			public int? UserdefId
			{
				get {return userdefId;}
				set {userdefId = value;}
			}
			
			public string OrgNr
			{
				get {return orgNr;}
				set {orgNr = value;}
			}
			
			public string SoundEx
			{
				get {return soundEx;}
				set {soundEx = value;}
			}
			
			public short? Source
			{
				get {return source;}
				set {source = value;}
			}
			
			public int? Userdef2Id
			{
				get {return userdef2Id;}
				set {userdef2Id = value;}
			}
			
			public short? ActiveInterests
			{
				get {return activeInterests;}
				set {activeInterests = value;}
			}
			
			/// <summary>
			/// A short, so it holds at most 32767; the setter stores whatever it is given and never
			/// increments anything itself.
			/// </summary>
			public short UpdatedCount
			{
				get {return updatedCount;}
				set {updatedCount = value;}
			}
			
			public int? GroupId
			{
				get {return groupId;}
				set {groupId = value;}
			}
			
			public int? TzLocationId
			{
				get {return tzLocationId;}
				set {tzLocationId = value;}
			}
			
			public int? TicketPriorityId
			{
				get {return ticketPriorityId;}
				set {ticketPriorityId = value;}
			}
			
			public short? Deleted
			{
				get {return deleted;}
				set {deleted = value;}
			}
			
			public int? SupportLanguageId
			{
				get {return supportLanguageId;}
				set {supportLanguageId = value;}
			}
			
			public int? SupportAssociateId
			{
				get {return supportAssociateId;}
				set {supportAssociateId = value;}
			}
			
			public int? SupportPersonId
			{
				get {return supportPersonId;}
				set {supportPersonId = value;}
			}
			
			public int? DbiAgentId
			{
				get {return dbiAgentId;}
				set {dbiAgentId = value;}
			}
			
			public string DbiKey
			{
				get {return dbiKey;}
				set {dbiKey = value;}
			}
			
			public int? DbiLastSyncronized
			{
				get {return dbiLastSyncronized;}
				set {dbiLastSyncronized = value;}
			}
			
			public int? DbiLastModified
			{
				get {return dbiLastModified;}
				set {dbiLastModified = value;}
			}
			
			public int? ActiveErpLinks
			{
				get {return activeErpLinks;}
				set {activeErpLinks = value;}
			}
			
			public int? DeletedDate
			{
				get {return deletedDate;}
				set {deletedDate = value;}
			}
			
			public int? TimeZoneId
			{
				get {return timeZoneId;}
				set {timeZoneId = value;}
			}
			
		#endregion // Properties
		#region Constructors
		
		/// <summary>
		/// Returns a new instance on each call, so callers can change it without affecting other
		/// defaults. Strings start as String.Empty rather than null, so Name.Length or Name.Trim()
		/// on a default Contact does not throw.
		/// </summary>
		public static Contact GetDefault() 
		{
			// The object initializer runs after the parameterless constructor, so these values
			// replace any the base type set. It assigns the fields directly and bypasses the
			// setters above, which gives the same result only while those setters stay plain
			// pass-throughs.
			return new Contact()
			{
			contactId = 0,
			name = String.Empty,
			kananame = String.Empty,
			department = String.Empty,
			number1 = String.Empty,
			number2 = String.Empty,
			associateId = 0,
			countryId = 0,
			businessIdx = 0, 
			categoryIdx = 0,
			xstop = (short)0,
			nomailing = (short)0,
			registered = 0,
			registeredAssociateId = 0, 
			updated = 0,
			updatedAssociateId = 0, 
			textId = 0,
			motherId = 0,
			userdefId = 0,
			orgNr = String.Empty,
			soundEx = String.Empty,
			source = (short)0,
			userdef2Id = 0,
			activeInterests = (short)0,
			updatedCount = (short)0,
			groupId = 0,
			tzLocationId = 0, 
			ticketPriorityId = 0,
			deleted = (short)0,
			supportLanguageId = 0,
			supportAssociateId = 0,
			supportPersonId = 0,
			dbiAgentId = 0,
			dbiKey = String.Empty,
			dbiLastSyncronized =0,
			dbiLastModified = 0,
			activeErpLinks = 0,
			deletedDate = 0,
			timeZoneId = 0, 
			};
		}

		
		#endregion // Constructors
	} // Contact
} // LorvoNo.Connector.Agents.SuperOffice.DAL.Business
