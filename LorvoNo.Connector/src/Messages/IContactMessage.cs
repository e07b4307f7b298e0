/*
 * Describes a contact record as a set of IField properties, each an element with source and sink
 * pads, a pipeline and a settable data value. The fields fall into identification, business, home,
 * person, miscellaneous and calculation regions, beside the source user, source folder and message
 * hash fields. An implementation must supply every property, and callers read or write a contact
 * through each field's Value or its pads.
 */
using LorvoNo.Connector.Plumbing;

namespace LorvoNo.Connector.Messages
{
	public interface IContactMessage: IMessage
	{
		IField SourceUser { get; }
		IField SourceFolder { get; }

		IField MessageHash { get; }

		#region Identification related fields
		IField Id { get; }
		IField ExternalId { get; }
		IField FileAsName { get; }
		#endregion

		#region Business fields
		IField CompanyName { get; }
		IField Department { get; }

		IField BusinessAddressCountry { get; }

		IField BusinessAddressStreet { get; }
		IField BusinessAddressStreet2 { get; }
		IField BusinessAddressStreet3 { get; }

		IField BusinessAddressCity { get; }
		IField BusinessAddressState { get; }
		IField BusinessAddressCounty { get; }
		IField BusinessAddressPostalCode { get; }

		IField BusinessHomePage { get; }
		IField BusinessTelephoneNumber { get; }
		IField BusinessFaxNumber { get; }

		IField BusinessDialInPrefix { get; }
		IField BusinessInterAreaPrefix { get; }
		#endregion

		#region Private fields
		IField HomeAddressCountry { get; }
		IField HomeAddressCounty { get; }

		IField HomeAddressStreet { get; }
		IField HomeAddressStreet2 { get; }
		IField HomeAddressStreet3 { get; }

		IField HomeAddressCity { get; }
		IField HomeAddressState { get; }
		IField HomeAddressPostalCode { get; }

		IField HomeDialInPrefix { get; }
		IField HomeInterAreaPrefix { get; }
		#endregion

		#region Person fields
		IField MrMrs { get; }
		IField Title { get; }

		IField FirstName { get; }
		IField JobTitle { get; }
		IField MiddleName { get; }
		IField LastName { get; }

		IField HomeTelephoneNumber { get; }
		IField MobileTelephoneNumber { get; }
		IField PagerNumber { get; }
		IField HomeFaxNumber { get; }
		IField Business2TelephoneNumber { get; }

		/// <summary>
		/// Email addresses come in three numbered slots, each pairing an address field with its own
		/// display name field.
		/// </summary>
		IField Email1Address { get; }
		IField Email1DisplayName { get; }
		IField Email2Address { get; }
		IField Email2DisplayName { get; }
		IField Email3Address { get; }
		IField Email3DisplayName { get; }
		#endregion

		#region Misc fields
		IField Categories { get; }
		IField Birthday { get; }
		IField PersonImage { get; }
		#endregion

		#region Calculations
		/// <summary>
		/// ContactId and PersonId sit in the calculations region, apart from Id and ExternalId.
		/// </summary>
		IField ContactId { get; }
		IField PersonId { get; }
		#endregion
	}
}
