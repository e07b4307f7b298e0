/*
 * Exposes an Exchange Web Services Contact through the connector's contact interface by mapping
 * each flat property onto the contact's own fields, its phone-number, email and physical-address
 * dictionaries, or extended properties. Most string setters pass input through GetSafeValue, which
 * turns null, empty or whitespace-only text into null and sends everything else through the
 * inherited Sanitize. Address getters read through GetPhysicalAddress without adding an entry,
 * while address setters create and store one the first time they write. The setters only change
 * the wrapped Contact; writing it to the server is left to the inherited Save.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Exchange.WebServices.Data;


namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Messages
{
    public class ExchangeWebServiceContactMessage : 
        ExchangeWebServiceMessage, 
        LorvoNo.Connector.Exchange.Proxy.Messages.IExchangeContact, 
        LorvoNo.Connector.Exchange.Proxy.Messages.IExchangeMessage, 
        IDisposable
    {
        /// <summary>
        /// Casts the base class's Item on every access. The constructor stores a Contact there, but
        /// Item has a public setter, so assigning any other item type makes this cast throw.
        /// </summary>
        public Contact ContactItem
        {
            get { return (Contact)Item; }
        }

        public string FileUnderName
        {
            get { return ContactItem.FileAs; }
            // The value is sanitized once and then copied into four fields, so the file-as name,
            // subject and display name always match. This setter calls Sanitize directly rather
            // than GetSafeValue, so an empty or whitespace-only value is stored as given instead
            // of becoming null.
            set
            {
                value = Sanitize(value);
                ContactItem.FileAs = value;
                ContactItem.FileAsMapping = FileAsMapping.LastCommaFirst;
                ContactItem.Subject = value;
                ContactItem.DisplayName = value;
            }
        }

        public string CompanyName
        {
            get { return ContactItem.CompanyName; }
            set { ContactItem.CompanyName = GetSafeValue(value); }
        }

        public string Department
        {
            get { return ContactItem.Department; }
            set { ContactItem.Department = GetSafeValue(value); }
        }

        /// <summary>
        /// The getter passes false, so reading a missing business address returns fields of a
        /// detached blank entry (null) and does not add the entry. The setter passes true, so the
        /// first write stores a new entry on the contact.
        /// </summary>
        public string BusinessAddressStreet
        {
            get { return GetPhysicalAddress(PhysicalAddressKey.Business, false).Street; }
            set { GetPhysicalAddress(PhysicalAddressKey.Business, true).Street = GetSafeValue(value); }
        }

        public string BusinessAddressCity
        { 
            get { return GetPhysicalAddress(PhysicalAddressKey.Business, false).City; }
            set { GetPhysicalAddress(PhysicalAddressKey.Business, true).City = GetSafeValue(value); }
        }

        public string BusinessAddressCountry
        { 
            get { return GetPhysicalAddress(PhysicalAddressKey.Business, false).CountryOrRegion; }
            set { GetPhysicalAddress(PhysicalAddressKey.Business, true).CountryOrRegion = GetSafeValue(value); }
        }

        public string BusinessAddressState
        { 
            get { return GetPhysicalAddress(PhysicalAddressKey.Business, false).State; }
            set { GetPhysicalAddress(PhysicalAddressKey.Business, true).State = GetSafeValue(value); }
        }

        public string BusinessAddressPostalCode
        { 
            get { return GetPhysicalAddress(PhysicalAddressKey.Business, false).PostalCode; }
            set { GetPhysicalAddress(PhysicalAddressKey.Business, true).PostalCode = GetSafeValue(value); }
        }

        public string BusinessHomePage
        {
            get { return ContactItem.BusinessHomePage; }
            set { ContactItem.BusinessHomePage = GetSafeValue(value); }
        }

        public string BusinessTelephoneNumber
        {
            // TryGetValue leaves number null when the key is absent, so a missing phone number
            // reads as null instead of throwing.
            get { string number; ContactItem.PhoneNumbers.TryGetValue(PhoneNumberKey.BusinessPhone, out number); return number; }
            // Blank input reaches the dictionary as null because of GetSafeValue.
            set { ContactItem.PhoneNumbers[PhoneNumberKey.BusinessPhone] = GetSafeValue(value); }
        }

        public string BusinessFaxNumber
        { 
            get { string number; ContactItem.PhoneNumbers.TryGetValue(PhoneNumberKey.BusinessFax, out number); return number; }
            set { ContactItem.PhoneNumbers[PhoneNumberKey.BusinessFax] = GetSafeValue(value); }
        }

		public string HomeAddressCountry
		{
            get { return GetPhysicalAddress(PhysicalAddressKey.Home, false).CountryOrRegion; }
            set { GetPhysicalAddress(PhysicalAddressKey.Home, true).CountryOrRegion = GetSafeValue(value); }
		}

        public string HomeAddressStreet
        {
            get { return GetPhysicalAddress(PhysicalAddressKey.Home, false).Street; }
            set { GetPhysicalAddress(PhysicalAddressKey.Home, true).Street = GetSafeValue(value); }
        }

        public string HomeAddressCity
        { 
            get { return GetPhysicalAddress(PhysicalAddressKey.Home, false).City; }
            set { GetPhysicalAddress(PhysicalAddressKey.Home, true).City = GetSafeValue(value); }
        }

        public string HomeAddressState
        { 
            get { return GetPhysicalAddress(PhysicalAddressKey.Home, false).State; }
            set { GetPhysicalAddress(PhysicalAddressKey.Home, true).State = GetSafeValue(value); }
        }

        public string HomeAddressPostalCode
        { 
            get { return GetPhysicalAddress(PhysicalAddressKey.Home, false).PostalCode; }
            set { GetPhysicalAddress(PhysicalAddressKey.Home, true).PostalCode = GetSafeValue(value); }
        }

        /// <summary>
        /// Backed by the extended property CustomPropertiesHelper.DisplayNamePrefix rather than a
        /// built-in Contact field, so it is read with TryGetProperty and is null when the property
        /// is absent.
        /// </summary>
        public string Title
        {
            get
            {
                String title;

                ContactItem.TryGetProperty(CustomPropertiesHelper.DisplayNamePrefix, out title);

                return title;
            }
            set
            {
                // The ?? fallback together with the IsNullOrEmpty test means null, empty or
                // whitespace-only input removes the extended property instead of storing an empty
                // string.
                string safeValue = GetSafeValue(value) ?? string.Empty;

                if (!string.IsNullOrEmpty(safeValue))
                {
                    ContactItem.SetExtendedProperty(CustomPropertiesHelper.DisplayNamePrefix, safeValue);
                }
                else
                {
                    ContactItem.RemoveExtendedProperty(CustomPropertiesHelper.DisplayNamePrefix);
                }
            }
        }

        public string FirstName
        { 
            get { return ContactItem.GivenName; }
            set { ContactItem.GivenName = GetSafeValue(value); }
        }

        /// <summary>
        /// Stored in the extended property CustomPropertiesHelper.Title. This is separate from the
        /// Title property above, which uses DisplayNamePrefix.
        /// </summary>
        public string JobTitle
        {
            get
            {
                String title;

                ContactItem.TryGetProperty(CustomPropertiesHelper.Title, out title);

                return title;
            }
            set
            {
                // Follows the same rule as Title: blank input removes the property, and any other
                // value sets it.
                string safeValue = GetSafeValue(value) ?? string.Empty;

                if (!string.IsNullOrEmpty(safeValue))
                {
                    ContactItem.SetExtendedProperty(CustomPropertiesHelper.Title, safeValue);
                }
                else
                {
                    ContactItem.RemoveExtendedProperty(CustomPropertiesHelper.Title);
                }
            }
        }

		public string MiddleName
		{
		    get { return ContactItem.MiddleName; }
			set { ContactItem.MiddleName = GetSafeValue(value); }
		}

        public string LastName
		{
		    get { return ContactItem.Surname; }
			set { ContactItem.Surname = GetSafeValue(value); }
		}

        public string HomeTelephoneNumber
        { 
            get { string number; ContactItem.PhoneNumbers.TryGetValue(PhoneNumberKey.HomePhone, out number); return number; }
            set { ContactItem.PhoneNumbers[PhoneNumberKey.HomePhone] = GetSafeValue(value); }
        }

        public string MobileTelephoneNumber
        { 
            get { string number; ContactItem.PhoneNumbers.TryGetValue(PhoneNumberKey.MobilePhone, out number); return number; }
            set { ContactItem.PhoneNumbers[PhoneNumberKey.MobilePhone] = GetSafeValue(value); }
        }

        /// <summary>
        /// The pager number is kept under the OtherTelephone key.
        /// </summary>
        public string PagerNumber
        { 
            get { string number; ContactItem.PhoneNumbers.TryGetValue(PhoneNumberKey.OtherTelephone, out number); return number; }
            set { ContactItem.PhoneNumbers[PhoneNumberKey.OtherTelephone] = GetSafeValue(value); }
        }

		public string HomeFaxNumber
		{
		    get { string number; ContactItem.PhoneNumbers.TryGetValue(PhoneNumberKey.HomeFax, out number); return number; }
			set { ContactItem.PhoneNumbers[PhoneNumberKey.HomeFax] = GetSafeValue(value); }
		}

        public string Business2TelephoneNumber
		{
		    get { string number; ContactItem.PhoneNumbers.TryGetValue(PhoneNumberKey.BusinessPhone2, out number); return number; }
			set { ContactItem.PhoneNumbers[PhoneNumberKey.BusinessPhone2] = GetSafeValue(value); }
		}

        public string Email1Address
        {
            // Returns null when the slot is absent or holds a null entry. Otherwise it returns
            // only the address part of the entry.
            get { EmailAddress entry; return ContactItem.EmailAddresses.TryGetValue(EmailAddressKey.EmailAddress1, out entry) && entry != null ? entry.Address : null; }
            set
            {
                // A non-blank value is assigned as a string. Blank input writes null only when the
                // slot already exists, so an absent slot is left untouched.
                if (!string.IsNullOrEmpty(GetSafeValue(value)))
                {
                    ContactItem.EmailAddresses[EmailAddressKey.EmailAddress1] = GetSafeValue(value);
                }
                else
                {
                    if (ContactItem.EmailAddresses.Contains(EmailAddressKey.EmailAddress1))
                    {
                        ContactItem.EmailAddresses[EmailAddressKey.EmailAddress1] = null;
                    }
                }
            }
        }

        public string Email1DisplayName
        {
            get { EmailAddress entry; return ContactItem.EmailAddresses.TryGetValue(EmailAddressKey.EmailAddress1, out entry) && entry != null ? entry.Name : null; }
            // The name is applied only when slot 1 already holds an entry. Email1Address must
            // therefore be set before Email1DisplayName, or the name is silently dropped.
            set
            {
                if (ContactItem.EmailAddresses.Contains(EmailAddressKey.EmailAddress1))
                {
                    ContactItem.EmailAddresses[EmailAddressKey.EmailAddress1].Name = GetSafeValue(value);
                }
            }
        }

        public string Email2Address
        {
            get { EmailAddress entry; return ContactItem.EmailAddresses.TryGetValue(EmailAddressKey.EmailAddress2, out entry) && entry != null ? entry.Address : null; }
            // Uses the same set-or-clear rule as Email1Address, applied to slot 2.
            set
            {
                if (!string.IsNullOrEmpty(GetSafeValue(value)))
                {
                    ContactItem.EmailAddresses[EmailAddressKey.EmailAddress2] = GetSafeValue(value);
                }
                else
                {
                    if (ContactItem.EmailAddresses.Contains(EmailAddressKey.EmailAddress2))
                    {
                        ContactItem.EmailAddresses[EmailAddressKey.EmailAddress2] = null;
                    }
                }
            }
        }

        public string Email2DisplayName
        {
            get { EmailAddress entry; return ContactItem.EmailAddresses.TryGetValue(EmailAddressKey.EmailAddress2, out entry) && entry != null ? entry.Name : null; }
            // As with slot 1, set Email2Address first, or this value is ignored.
            set
            {
                if (ContactItem.EmailAddresses.Contains(EmailAddressKey.EmailAddress2))
                {
                    ContactItem.EmailAddresses[EmailAddressKey.EmailAddress2].Name = GetSafeValue(value);
                }
            }
        }

        public string Email3Address
        {
            get { EmailAddress entry; return ContactItem.EmailAddresses.TryGetValue(EmailAddressKey.EmailAddress3, out entry) && entry != null ? entry.Address : null; }
            // Uses the same set-or-clear rule as Email1Address, applied to slot 3.
            set
            {
                if (!string.IsNullOrEmpty(GetSafeValue(value)))
                {
                    ContactItem.EmailAddresses[EmailAddressKey.EmailAddress3] = GetSafeValue(value);
                }
                else
                {
                    if (ContactItem.EmailAddresses.Contains(EmailAddressKey.EmailAddress3))
                    {
                        ContactItem.EmailAddresses[EmailAddressKey.EmailAddress3] = null;
                    }
                }
            }
        }

        public string Email3DisplayName
        {
            get { EmailAddress entry; return ContactItem.EmailAddresses.TryGetValue(EmailAddressKey.EmailAddress3, out entry) && entry != null ? entry.Name : null; }
            // As with the other slots, the display name is ignored until Email3Address has created
            // the entry.
            set
            {
                if (ContactItem.EmailAddresses.Contains(EmailAddressKey.EmailAddress3))
                {
                    ContactItem.EmailAddresses[EmailAddressKey.EmailAddress3].Name = GetSafeValue(value);
                }
            }
        }

        /// <summary>
        /// When the session reports an Exchange 2007 server, the getter returns null and the setter
        /// does nothing. On other servers the getter returns the picture attachment's bytes, or
        /// null when there is no picture.
        /// </summary>
        public byte[] PersonImage
        {
            get
            {
                if (!_wrapper.Session.IsExchange2007Server)
                {
                    var attachment = ContactItem.GetContactPictureAttachment();
                    if (attachment != null)
                    {
                        return attachment.Content;
                    }
                }

                return null;
            }
            set
            {
                if (_wrapper.Session.IsExchange2007Server)
                    return;

                // A null or zero-length array removes any existing picture rather than storing an
                // empty image.
                if (value != null && value.Length > 0)
                {
                    ContactItem.SetContactPicture(value);
                }
                else
                {
                    // Failures while removing the picture are logged at Info level and swallowed,
                    // so clearing the image does not stop other property updates.
                    try
                    {
                        if (ContactItem.HasPicture)
                        {
                            ContactItem.RemoveContactPicture();
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(Logger.Level.Info, "Cannot remove contact picture: " + ex.ToString());
                    }
                }
            }
        }

        public string[] Categories
        {
            // ToArray returns a new array, so changing the returned array does not alter the
            // contact's categories.
            get { return ContactItem.Categories.ToArray(); }
            set
            {
                // The list is cleared before adding, so the set replaces all existing categories.
                // A null value leaves the contact with none.
                ContactItem.Categories.Clear();
                if (value != null)
                {
                    ContactItem.Categories.AddRange(value);
                }
            }
        }

        public DateTime BirthDay
        { 
            // A missing birthday reads as DateTime.MinValue, and setting that value back leaves
            // the contact with no birthday.
            get { return ContactItem.Birthday ?? default(DateTime); }
            set { ContactItem.Birthday = value == default(DateTime) ? (DateTime?)null : value; }
        }

        /// <summary>
        /// The Contact becomes the base Item, and ContactItem casts it back. The folder is where
        /// the base Save puts a new item.
        /// </summary>
        public ExchangeWebServiceContactMessage(
            Common.ExchangeWebServiceWrapper wrapper, 
            Contact contact, 
            FolderId folder)
            : base(wrapper, contact, folder)
        {
        }

        /// <summary>
        /// Adds no checks of its own. Save calls this before writing, so contact-specific checks
        /// that throw to stop a save belong here.
        /// </summary>
        protected override void ValidateBeforeSave()
        {
            base.ValidateBeforeSave();
        }

        /// <summary>
        /// Only the emptiness test trims. For example, "   " returns null, while " Ann " is passed
        /// to Sanitize with its spaces intact.
        /// </summary>
        protected string GetSafeValue(string value)
        {
            if (!string.IsNullOrEmpty(value) && value.Trim().Length > 0)
                return Sanitize(value);

            return null;
        }

        /// <summary>
        /// When the key exists, the stored entry is returned, so writes to it change the contact
        /// directly. When the key is absent, a new blank entry is created and stored only if
        /// addNewEntry is true. For example, reading BusinessAddressCity on a contact with no
        /// business address returns null and leaves the contact unchanged. Setting the same
        /// property adds a Business entry with only City filled in.
        /// </summary>
        protected PhysicalAddressEntry GetPhysicalAddress(PhysicalAddressKey key, bool addNewEntry = true)
        {
            PhysicalAddressEntry address;

            if (!ContactItem.PhysicalAddresses.TryGetValue(key, out address))
            {
                address = new PhysicalAddressEntry();

                if (addNewEntry)
                    ContactItem.PhysicalAddresses[key] = address;
            }

            return address;
        }
    }
}
