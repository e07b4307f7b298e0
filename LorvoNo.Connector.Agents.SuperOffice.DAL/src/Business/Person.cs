/*
 * Turns the inherited fields of PersonTransferObject into public read-write properties and adds
 * GetDefault, a factory for a blank Person. Every getter returns its base field and every setter
 * stores the value unchanged, so no rule on names, birth dates or ids is enforced here. GetDefault
 * fills each field behind a property with 0 or String.Empty, leaving no member null. Nullable
 * members such as AssociateId or YearOfBirth therefore read as present with value 0 on a default
 * Person, and an unset value can only be told from a real one by treating 0 as unset.
 */
using System;
using LorvoNo.Connector.Agents.SuperOffice.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	/// <summary>
	/// The class is not partial, so the lowercase fields used below come from PersonTransferObject
	/// and their names must match there.
	/// </summary>
	public class Person: LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.PersonTransferObject
	{
		#region Properties
		
			public int PersonId
			{
				get {return personId;}
				set {personId = value;}
			}
			
			/// <summary>
			/// A plain int, unlike Email.ContactId which is int?, so a value taken from an Email
			/// needs .Value or GetValueOrDefault before it fits here.
			/// </summary>
			public int ContactId
			{
				get {return contactId;}
				set {contactId = value;}
			}
			
			/// <summary>
			/// A short, not a short? as in Phone.Rank, so it is never null.
			/// </summary>
			public short Rank
			{
				get {return rank;}
				set {rank = value;}
			}
			
			public string Lastname
			{
				get {return lastname;}
				set {lastname = value;}
			}
			
			public string Firstname
			{
				get {return firstname;}
				set {firstname = value;}
			}
			
			public string Mrmrs
			{
				get {return mrmrs;}
				set {mrmrs = value;}
			}
			
			public string Title
			{
				get {return title;}
				set {title = value;}
			}
			
			public int? TextId
			{
				get {return textId;}
				set {textId = value;}
			}
			
			public int? PositionIdx
			{
				get {return positionIdx;}
				set {positionIdx = value;}
			}
			
			/// <summary>
			/// Year, month and day are stored as separate nullable shorts with no range check. On a
			/// default Person all three are 0, and new DateTime(0, 0, 0) throws
			/// ArgumentOutOfRangeException, so check each part before combining them.
			/// </summary>
			public short? YearOfBirth
			{
				get {return yearOfBirth;}
				set {yearOfBirth = value;}
			}
			
			public short? MonthOfBirth
			{
				get {return monthOfBirth;}
				set {monthOfBirth = value;}
			}
			
			public short? DayOfBirth
			{
				get {return dayOfBirth;}
				set {dayOfBirth = value;}
			}
			
			public short? PhonePresent
			{
				get {return phonePresent;}
				set {phonePresent = value;}
			}
			
			public int? UserdefId
			{
				get {return userdefId;}
				set {userdefId = value;}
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
			
			public string PersonNumber
			{
				get {return personNumber;}
				set {personNumber = value;}
			}
			
			/// <summary>
			/// Kanalname and Kanafname are plain strings, stored as given, and are String.Empty by
			/// default.
			/// </summary>
			public string Kanalname
			{
				get {return kanalname;}
				set {kanalname = value;}
			}
			
			public string Kanafname
			{
				get {return kanafname;}
				set {kanafname = value;}
			}
			
			/// <summary>
			/// Post1 to Post3 start as String.Empty, so joining them on a default Person yields
			/// only separators; for example string.Join(", ", Post1, Post2, Post3) gives ", , ".
			/// </summary>
			public string Post1
			{
				get {return post1;}
				set {post1 = value;}
			}
			
			public string Post2
			{
				get {return post2;}
				set {post2 = value;}
			}
			
			public string Post3
			{
				get {return post3;}
				set {post3 = value;}
			}
			
			public short? Usepersonaddress
			{
				get {return usepersonaddress;}
				set {usepersonaddress = value;}
			}
			
			public string MiddleName
			{
				get {return middleName;}
				set {middleName = value;}
			}
			
			public short? Source
			{
				get {return source;}
				set {source = value;}
			}
			
			public short? Nomailing
			{
				get {return nomailing;}
				set {nomailing = value;}
			}
			
			/// <summary>
			/// The same int type as Contact.CountryId and Country.CountryId, so the values copy
			/// across without conversion; 0 by default.
			/// </summary>
			public int CountryId
			{
				get {return countryId;}
				set {countryId = value;}
			}
			
			public int? Userdef2Id
			{
				get {return userdef2Id;}
				set {userdef2Id = value;}
			}
			
			public short? Retired
			{
				get {return retired;}
				set {retired = value;}
			}
			
			public short? ActiveInterests
			{
				get {return activeInterests;}
				set {activeInterests = value;}
			}
			
			/// <summary>
			/// A short, so at most 32767; the setter does not increment it, so callers must set it
			/// themselves.
			/// </summary>
			public short UpdatedCount
			{
				get {return updatedCount;}
				set {updatedCount = value;}
			}
			
			/// <summary>
			/// An int? like Contact.AssociateId, and 0 rather than null on a default Person.
			/// </summary>
			public int? AssociateId
			{
				get {return associateId;}
				set {associateId = value;}
			}
			
			public int? GroupId
			{
				get {return groupId;}
				set {groupId = value;}
			}
			
			public string Salutation
			{
				get {return salutation;}
				set {salutation = value;}
			}
			
			public string Department
			{
				get {return department;}
				set {department = value;}
			}
			
			public string Initials
			{
				get {return initials;}
				set {initials = value;}
			}
			
			/// <summary>
			/// A short? with no range check; any short is accepted, and GetDefault stores 0.
			/// </summary>
			public short? Gender
			{
				get {return gender;}
				set {gender = value;}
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
			
			public int? TzLocationId
			{
				get {return tzLocationId;}
				set {tzLocationId = value;}
			}
			
			public short? SentInfo
			{
				get {return sentInfo;}
				set {sentInfo = value;}
			}
			
			public short? ShowContactTickets
			{
				get {return showContactTickets;}
				set {showContactTickets = value;}
			}
			
			public int? TicketPriorityId
			{
				get {return ticketPriorityId;}
				set {ticketPriorityId = value;}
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
			
			public short? BlockEmarketing
			{
				get {return blockEmarketing;}
				set {blockEmarketing = value;}
			}
			
			public int? ActiveErpLinks
			{
				get {return activeErpLinks;}
				set {activeErpLinks = value;}
			}
			
			/// <summary>
			/// An int?, not a DateTime, and it holds 0 on a default Person.
			/// </summary>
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
		/// Returns a new Person on each call. The object initializer writes the fields after the
		/// constructor runs, overriding any base defaults, and bypasses the property setters.
		/// </summary>
		public static Person GetDefault() 
		{
			return new Person()
			{
			personId = 0,
			contactId = 0,
			rank = (short)0,
			lastname = String.Empty,
			firstname = String.Empty,
			mrmrs = String.Empty,
			title = String.Empty,
			textId = 0,
			positionIdx = 0, 
			yearOfBirth = (short)0,
			monthOfBirth = (short)0,
			dayOfBirth = (short)0,
			phonePresent = (short)0,
			userdefId = 0, 
			registered = 0,
			registeredAssociateId = 0, 
			updated = 0,
			updatedAssociateId = 0, 
			personNumber = String.Empty,
			kanalname = String.Empty,
			kanafname = String.Empty,
			post1 = String.Empty,
			post2 = String.Empty,
			post3 = String.Empty,
			usepersonaddress = (short)0,
			middleName = String.Empty,
			source = (short)0,
			nomailing = (short)0,
			countryId = 0,
			userdef2Id = 0,
			retired = (short)0,
			activeInterests =(short) 0,
			updatedCount = (short)0,
			associateId = 0,
			groupId = 0,
			salutation = String.Empty,
			department = String.Empty,
			initials = String.Empty,
			gender = (short)0,
			businessIdx = 0, 
			categoryIdx = 0,
			tzLocationId = 0,
			sentInfo = (short)0,
			showContactTickets = (short)0,
			ticketPriorityId = 0,
			supportLanguageId = 0,
			supportAssociateId = 0,
			dbiAgentId = 0,
			dbiKey = String.Empty,
			dbiLastSyncronized = 0,
			dbiLastModified = 0,
			blockEmarketing = (short)0,
			activeErpLinks = 0,
			deletedDate = 0,
			timeZoneId = 0,
			};
		}

		
		#endregion // Constructors
	} // Person
} // LorvoNo.Connector.Agents.SuperOffice.DAL.Business
