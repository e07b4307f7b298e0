/*
 * Maps the inherited fields of PhoneTransferObject to pass-through properties and provides
 * GetDefault for a blank Phone with every field at 0 or String.Empty. It also groups three
 * ptype_idx constants in DialableTypes, and code can compare PtypeIdx against those constants to
 * pick out the numbers the summary describes.
 */
using System;
using LorvoNo.Connector.Agents.SuperOffice.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	public class Phone: LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.PhoneTransferObject
	{
		#region Properties
		
			public int PhoneId
			{
				get {return phoneId;}
				set {phoneId = value;}
			}
			
			public int OwnerId
			{
				get {return ownerId;}
				set {ownerId = value;}
			}
			
			/// <summary>
			/// A short, while the DialableTypes constants are int; PtypeIdx ==
			/// DialableTypes.PersonMobile widens PtypeIdx to int. Assigning one back compiles
			/// without a cast because each is a constant within short range, for example 16389 is
			/// below 32767.
			/// </summary>
			public short PtypeIdx
			{
				get {return ptypeIdx;}
				set {ptypeIdx = value;}
			}
			
			public string PhoneValue
			{
				get {return phoneValue;}
				set {phoneValue = value;}
			}
			
			/// <summary>
			/// Nullable, unlike the Rank of Email and Person, yet 0 on a default Phone.
			/// </summary>
			public short? Rank
			{
				get {return rank;}
				set {rank = value;}
			}
			
			public string Description
			{
				get {return description;}
				set {description = value;}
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
			
			public short UpdatedCount
			{
				get {return updatedCount;}
				set {updatedCount = value;}
			}
			
			public int? ValidFrom
			{
				get {return validFrom;}
				set {validFrom = value;}
			}
			
			public int? ValidTo
			{
				get {return validTo;}
				set {validTo = value;}
			}
			
			public string SearchPhoneNumber
			{
				get {return searchPhoneNumber;}
				set {searchPhoneNumber = value;}
			}
			
			/// <summary>
			/// An int kept apart from the string SearchPhoneNumber; nothing here derives either one
			/// from PhoneNumber, so setting PhoneNumber leaves both unchanged.
			/// </summary>
			public int SearchPhone
			{
				get {return searchPhone;}
				set {searchPhone = value;}
			}
			
			public string PhoneNumber
			{
				get {return phoneNumber;}
				set {phoneNumber = value;}
			}
			
			public string StrippedPhoneNumber
			{
				get {return strippedPhoneNumber;}
				set {strippedPhoneNumber = value;}
			}
			
		#endregion // Properties
		#region Constructors
		
		public static Phone GetDefault() 
		{
			return new Phone()
			{
			phoneId = 0,
			ownerId = 0,
			ptypeIdx = 0,
			phoneValue = String.Empty,
			rank = (short)0,
			description = String.Empty,
			registered = 0,
			registeredAssociateId = 0,
			updated = 0,
			updatedAssociateId = 0,
			updatedCount = (short)0,
			validFrom = 0,
			validTo = 0,
			searchPhoneNumber = String.Empty,
			searchPhone = 0,
			phoneNumber = String.Empty,
			strippedPhoneNumber = String.Empty,
			};
		}

		
		#endregion // Constructors

		/// <summary>phone.ptype_idx values of the numbers shown with an appointment.</summary>
		public static class DialableTypes
		{
			/// <summary>
			/// A const, so the value is compiled into any code that uses it, and changing it
			/// requires rebuilding those callers.
			/// </summary>
			public const int CompanyPhone = 1;
			public const int PersonPhone = 16385;
			public const int PersonMobile = 16389;
		}
	} // Phone
} // LorvoNo.Connector.Agents.SuperOffice.DAL.Business
