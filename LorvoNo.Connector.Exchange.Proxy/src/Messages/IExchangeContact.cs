/*
 * Contact view over an Exchange message: name and job fields, business and home addresses, phone
 * and fax numbers, three email slots, a photo, categories and a birthday. Every property is both
 * readable and writable.
 */
using System;

namespace LorvoNo.Connector.Exchange.Proxy.Messages
{
	public interface IExchangeContact : IExchangeMessage
	{
		string FileUnderName { get; set; }

		string CompanyName { get; set; }

		string Department { get; set; }

		string BusinessAddressStreet { get; set; }

		string BusinessAddressCity { get; set; }

		string BusinessAddressCountry { get; set; }

		string BusinessAddressState { get; set; }

		string BusinessAddressPostalCode { get; set; }

		string BusinessHomePage { get; set; }

		string BusinessTelephoneNumber { get; set; }

		string BusinessFaxNumber { get; set; }

		// Home
		string HomeAddressCountry { get; set; }

		string HomeAddressStreet { get; set; }

		string HomeAddressCity { get; set; }

		string HomeAddressState { get; set; }

		string HomeAddressPostalCode { get; set; }

		string Title { get; set; }

		string FirstName { get; set; }

		string JobTitle { get; set; }

		string MiddleName { get; set; }

		string LastName { get; set; }

		string HomeTelephoneNumber { get; set; }

		string MobileTelephoneNumber { get; set; }

		string PagerNumber { get; set; }

		string HomeFaxNumber { get; set; }

		string Business2TelephoneNumber { get; set; }

		/// <summary>
		/// Email addresses come in three numbered slots, each paired with its own display name.
		/// </summary>
		string Email1Address { get; set; }

		string Email1DisplayName { get; set; }

		string Email2Address { get; set; }

		string Email2DisplayName { get; set; }

		string Email3Address { get; set; }

		string Email3DisplayName { get; set; }

		/// <summary>
		/// The photo is exposed only as raw bytes; this interface fixes no image format.
		/// </summary>
		byte[] PersonImage { get; set; }

		string[] Categories { get; set; }

		/// <summary>
		/// BirthDay is a non-nullable DateTime, so this interface has no null state for a missing
		/// birthday.
		/// </summary>
		DateTime BirthDay { get; set; }
	}
}
