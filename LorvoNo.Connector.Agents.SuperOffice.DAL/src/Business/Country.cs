/*
 * Exposes the inherited fields of CountryTransferObject as public read-write properties and adds
 * GetDefault, which builds a blank Country with every such field set to 0 or String.Empty. Getters
 * and setters pass values straight through with no validation, so ranges and formats are whatever
 * the caller stores. Nullable members such as Rank, CurrencyId and DefaultLcid come out of
 * GetDefault holding 0, not null.
 */
using System;
using LorvoNo.Connector.Agents.SuperOffice.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	/// <summary>
	/// Fields like countryId are not declared here, so they must be inherited from
	/// CountryTransferObject and be visible to this subclass.
	/// </summary>
	public class Country: LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.CountryTransferObject
	{
		#region Properties
		
			public int CountryId
			{
				get {return countryId;}
				set {countryId = value;}
			}
			
			public string Name
			{
				get {return name;}
				set {name = value;}
			}
			
			/// <summary>
			/// Nullable, but a default Country holds 0 here, so HasValue alone does not tell
			/// whether a rank was loaded.
			/// </summary>
			public short? Rank
			{
				get {return rank;}
				set {rank = value;}
			}
			
			public string Tooltip
			{
				get {return tooltip;}
				set {tooltip = value;}
			}
			
			public short? Deleted
			{
				get {return deleted;}
				set {deleted = value;}
			}
			
			public string EnglishName
			{
				get {return englishName;}
				set {englishName = value;}
			}
			
			public string ZipPrefix
			{
				get {return zipPrefix;}
				set {zipPrefix = value;}
			}
			
			public int? FlagresId
			{
				get {return flagresId;}
				set {flagresId = value;}
			}
			
			/// <summary>
			/// AddressLayout and the Domestic and Foreign layouts are non-nullable ints, so they
			/// can never be null and read 0 until set.
			/// </summary>
			public int AddressLayout
			{
				get {return addressLayout;}
				set {addressLayout = value;}
			}
			
			public int AddressLayoutDomestic
			{
				get {return addressLayoutDomestic;}
				set {addressLayoutDomestic = value;}
			}
			
			public int AddressLayoutForeign
			{
				get {return addressLayoutForeign;}
				set {addressLayoutForeign = value;}
			}
			
			public int? CurrencyId
			{
				get {return currencyId;}
				set {currencyId = value;}
			}
			
			public string OrgNrText
			{
				get {return orgNrText;}
				set {orgNrText = value;}
			}
			
			public string DomainName
			{
				get {return domainName;}
				set {domainName = value;}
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
			
			public int? DefaultLcid
			{
				get {return defaultLcid;}
				set {defaultLcid = value;}
			}
			
			/// <summary>
			/// The dial and phone prefix strings all default to String.Empty, so members such as
			/// StartsWith or Length can be called on them without a null check on a default
			/// Country.
			/// </summary>
			public string DialInPrefix
			{
				get {return dialInPrefix;}
				set {dialInPrefix = value;}
			}
			
			public string DialOutPrefix
			{
				get {return dialOutPrefix;}
				set {dialOutPrefix = value;}
			}
			
			public string InterAreaPrefix
			{
				get {return interAreaPrefix;}
				set {interAreaPrefix = value;}
			}
			
			public string CustomPhoneDesc
			{
				get {return customPhoneDesc;}
				set {customPhoneDesc = value;}
			}
			
			public short? PhonePartOfNA
			{
				get {return phonePartOfNA;}
				set {phonePartOfNA = value;}
			}
			
			public short? IsBuiltIn
			{
				get {return isBuiltIn;}
				set {isBuiltIn = value;}
			}
			
			public int? IsoNumber
			{
				get {return isoNumber;}
				set {isoNumber = value;}
			}
			
			/// <summary>
			/// Abbrev3 and Abbrev2 are plain strings with no length check, so the setter accepts
			/// text of any length, including empty.
			/// </summary>
			public string Abbrev3
			{
				get {return abbrev3;}
				set {abbrev3 = value;}
			}
			
			public string Abbrev2
			{
				get {return abbrev2;}
				set {abbrev2 = value;}
			}
			
			public int? TzLocationId
			{
				get {return tzLocationId;}
				set {tzLocationId = value;}
			}
			
			public string PhonePrefix
			{
				get {return phonePrefix;}
				set {phonePrefix = value;}
			}
			
			/// <summary>
			/// A short?, so any offset from -32768 to 32767 is accepted; GetDefault stores 0.
			/// </summary>
			public short? TimeOffset
			{
				get {return timeOffset;}
				set {timeOffset = value;}
			}
			
			public string TimeName
			{
				get {return timeName;}
				set {timeName = value;}
			}
			
			public int? DefaultTimeZone
			{
				get {return defaultTimeZone;}
				set {defaultTimeZone = value;}
			}
			
		#endregion // Properties
		#region Constructors
		
		/// <summary>
		/// Creates a separate instance per call and assigns the fields directly in an object
		/// initializer, which runs after the constructor and so overrides any defaults the base
		/// type set.
		/// </summary>
		public static Country GetDefault() 
		{
			return new Country()
			{
			countryId = 0,
			name = String.Empty,
			rank = (short)0,
			tooltip = String.Empty,
			deleted = (short)0,
			englishName = String.Empty,
			zipPrefix = String.Empty,
			flagresId = 0,
			addressLayout = 0,
			addressLayoutDomestic = 0,
			addressLayoutForeign = 0,
			currencyId = 0,
			orgNrText = String.Empty,
			domainName = String.Empty,
			registered = 0,
			registeredAssociateId = 0,
			updated = 0,
			updatedAssociateId = 0,
			updatedCount = (short)0,
			defaultLcid = 0,
			dialInPrefix = String.Empty,
			dialOutPrefix = String.Empty,
			interAreaPrefix = String.Empty,
			customPhoneDesc = String.Empty,
			phonePartOfNA = (short)0,
			isBuiltIn = (short)0,
			isoNumber = 0,
			abbrev3 = String.Empty,
			abbrev2 = String.Empty,
			tzLocationId = 0,
			phonePrefix = String.Empty,
			timeOffset = (short)0,
			timeName = String.Empty,
			defaultTimeZone = 0,
			};
		}

		
		#endregion // Constructors
	} // Country
} // LorvoNo.Connector.Agents.SuperOffice.DAL.Business
