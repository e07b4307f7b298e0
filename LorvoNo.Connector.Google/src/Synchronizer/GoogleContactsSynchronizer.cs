/*
 * Keeps a user's Google Contacts and the connector's contact messages in step, in both directions.
 * Synchronize polls the contacts feed for entries changed since the stored last-modified time,
 * enqueues remote deletions, and moves that time forward. HandleMessage applies local adds,
 * changes and removals to the feed. It uses UpdateContact to map message fields onto the contact's
 * organization, addresses and phone numbers, and UpdateContactPhoto to upload or delete the photo.
 * Every entry point first calls InitializeRequest so requests carry current OAuth2 tokens, and
 * each write records the entry's id and Updated time in the agent's ignore set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Contacts;
using Google.GData.Client;
using Google.GData.Contacts;
using Google.GData.Extensions;
using LorvoNo.Connector.Google.Helpers;
using LorvoNo.Connector.Google.Messages;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using System.Text;
using System.IO;
using m8 = Google.GData.Extensions;
using System.Text.RegularExpressions;
using System.Net;

namespace LorvoNo.Connector.Google.Synchronizer
{
    /// <summary>
    /// One instance serves the user of the Synchronizer passed to the constructor. It keeps two
    /// pieces of state between calls: the request settings, and the id of the system Contacts group
    /// found by Initialize.
    /// </summary>
    public class GoogleContactsSynchronizer : IItemSynchronizer
    {
        /// <summary>
        /// Rebuilt by InitializeRequest at the start of Initialize, Synchronize and HandleMessage.
        /// Each run therefore builds its ContactsRequest from tokens read at that moment.
        /// </summary>
        private RequestSettings _settings;
        /// <summary>
        /// Holds the id of the group whose SystemGroup is "Contacts", ignoring case. It stays null
        /// until Initialize finds such a group, and while it is null UpdateContact adds no default
        /// group membership.
        /// </summary>
        private string _myContactsGroupId;
         
        #region Constructor

        /// <summary>
        /// Supplies the User, Agent and Authenticator used by every method here. The constructor
        /// stores it without a null check, so a null value only fails later, when a member is used.
        /// </summary>
        public GoogleSynchronizer Synchronizer { get; set; }
 
        public GoogleContactsSynchronizer(GoogleSynchronizer synchronizer)
        {
            Synchronizer = synchronizer;
        }

        #endregion

        /// <summary>
        /// Builds request settings, then reads the user's contact groups to remember the system
        /// Contacts group. Unlike Synchronize and HandleMessage, it catches no exceptions, so a
        /// failed group request reaches the caller.
        /// </summary>
        public void Initialize()
        {
            InitializeRequest();

            Synchronizer.User.GetMessageLastModified(typeof(IContactMessage));
 
            Log(Logger.Level.Debug, "Initialize", "Loading contact groups");

            var requestFactory = new ContactsRequest(_settings);
            var groups = requestFactory.GetGroups();

            // Only groups with a non-empty SystemGroup are examined. If more than one matched
            // "Contacts", the last one in the feed would win.
            foreach (var group in groups.Entries)
            {
                if (!String.IsNullOrEmpty(group.SystemGroup))
                {
                    Log(Logger.Level.Debug, "Initialize", "System group: " + @group.SystemGroup);

                    if (String.Compare(group.SystemGroup, "Contacts", true) == 0)
                    {
                        _myContactsGroupId = group.Id;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses between two credential sources. Service-account mode applies only when the agent
        /// uses a service account and the user is not a token-platform user. In that mode the
        /// authenticator's latest tokens are paired with the standard client id and secret. In
        /// every other case the user's own stored tokens are used, with platform client credentials
        /// for token-platform users and the standard ones otherwise.
        /// </summary>
        protected void InitializeRequest()
        {
            if (Synchronizer.Agent.UseServiceAccount && !Synchronizer.User.IsGoogleTokenPlatformUser)
            {
                // Tokens are refreshed first, so LastRefreshToken and LastAccessToken, read just
                // below, hold current values.
                Synchronizer.Authenticator.UpdateTokens(false);
                _settings = new RequestSettings("LorvoNo Synchronizer",
                    new OAuth2Parameters()
                    {
                        ClientId = GoogleAuthenticator.ClientID,
                        ClientSecret = GoogleAuthenticator.ClientSecret,
                        RefreshToken = Synchronizer.Authenticator.LastRefreshToken,
                        AccessToken = Synchronizer.Authenticator.LastAccessToken,
                    });
            }
            else
            {
                _settings = new RequestSettings("LorvoNo Synchronizer",
                    new OAuth2Parameters()
                    {
                        ClientId = Synchronizer.User.IsGoogleTokenPlatformUser ? GoogleAuthenticator.PlatformClientID : GoogleAuthenticator.ClientID,
                        ClientSecret = Synchronizer.User.IsGoogleTokenPlatformUser ? GoogleAuthenticator.PlatformClientSecret : GoogleAuthenticator.ClientSecret,
                        RefreshToken = Synchronizer.User.GetRefreshToken(),
                        AccessToken = Synchronizer.User.GoogleAccessToken,
                    });
            }
        }

        /// <summary>
        /// Uses the runtime type name as the category, so a subclass's log lines carry the subclass
        /// name.
        /// </summary>
        protected void Log(Logger.Level level, string minor, string msg)
        {
            Logger.Log(level, GetType().Name, minor, msg);
        }

        /// <summary>
        /// Contacts have no housekeeping step; the date range is ignored.
        /// </summary>
        public void SynchronizeHouseKeeping(DateTime start, DateTime end) 
        {
        }

        /// <summary>
        /// Runs one poll of the remote feed and returns at once when the user has contact sync
        /// turned off. Every exception is caught and logged, so callers never see a failure. The
        /// stored timestamp is written only at the end of the try block, so a failure part way
        /// leaves it unchanged, although deletions already enqueued stay queued.
        /// </summary>
        public void Synchronize()
        {
            if (!Synchronizer.User.SynchronizeContact) return;

            Log(Logger.Level.Debug, "Synchronize", "Starting synchronization");

            try
            {
                InitializeRequest();

                //load last modified dates
                var contactsLast = Synchronizer.User.GetMessageLastModified(typeof(IContactMessage));

                #region Contacts

                // "default" selects the feed of the account the OAuth2 tokens belong to.
                var contactsQuery = new ContactsQuery(ContactsQuery.CreateContactsUri("default"));
                // Without this flag, deleted contacts would not appear in the result, and remote
                // deletions could never be detected.
                contactsQuery.ShowDeleted = true;
                // One second is added so the entry that set the stored mark is not returned again.
                // For example, a stored value of 10:00:00 queries from 10:00:01.
                contactsQuery.StartDate = (contactsLast).AddSeconds(1);

                //load last updated contacts
                var requestFactory = new ContactsRequest(_settings);
                var contacts = requestFactory.Get<Contact>(contactsQuery);

                //determine new last update timestamp
                var newContactsLast = contactsLast;

                foreach (var entry in contacts.Entries)
                {
                    bool isDeleted = entry.Deleted;
                    Log(Logger.Level.Debug, "Synchronize", "Updated message: " + entry.Id + " is deleted: " + isDeleted);

                    //find ignored updates
                    var ignoreUpdate = false;
                    var updated = entry.Updated;

                    // Only live entries are matched against the ignore set; deleted entries go
                    // straight to the branch below.
                    if (!isDeleted)
                    {
                        var ignoreUpdateDate = Synchronizer.Agent.IgnoreSet.GetIgnoredUpdatedDate(entry.Id);
                        if (ignoreUpdateDate != null)
                        {
                            // A feed entry counts as this class's own write when its Updated time
                            // is within 100 ms of the recorded one. For example, recorded
                            // 12:00:00.050 against feed 12:00:00.120 is 70 ms, so it is ignored;
                            // against 12:00:00.200 it is 150 ms, so it is not.
                            var milliseconds = Math.Abs((ignoreUpdateDate.Value - updated).TotalMilliseconds);
                            if (milliseconds <= 100)
                            {
                                Log(Logger.Level.Debug, "Synchronize", "Ignoring synchronizer update.");
                                ignoreUpdate = true;
                            }
                        }
                    }

                    // ignoreUpdate is only ever set for non-deleted entries, so every deleted
                    // entry reaches this branch. Because isDeleted is true here, the action passed
                    // is always Removed.
                    if (!ignoreUpdate && isDeleted) // only process deletes, creates/updates is handled in local changes
                    {
                        Synchronizer.Agent.EnqueueContactItem(Synchronizer.User, entry.Id, isDeleted ? MessageAction.Removed : MessageAction.Added);
                    }

                    // The new mark is the latest UTC Updated time across all returned entries,
                    // ignored ones included. It is stored in UTC whatever kind the feed value had.
                    updated = updated.ToUniversalTime();
                    if (updated > newContactsLast)
                        newContactsLast = updated;
                }

                //never modify the last changed dates when they are at their initial or pending value
                if (newContactsLast != contactsLast)
                    Synchronizer.User.SetMessageLastModified(typeof(IContactMessage), newContactsLast);

                #endregion
            }
            catch (GDataRequestException ex)
            {
                // The inner exception decides the case: an unauthorized response invalidates the
                // authenticator's token, and any other request error is only logged.
                if (ExceptionHelper.IsUnauthorizedResponse(ex.InnerException))
                {
                    Log(Logger.Level.Error, "Synchronize", "Request is unauthorized: " + ex.ToString());
                    Synchronizer.Authenticator.InvalidateToken();
                }
                else
                {
                    Log(Logger.Level.Error, "Synchronize", "Unable to complete contacts synchronization: " + ex.ToString());
                }

            }
            catch (Exception ex)
            {
                Log(Logger.Level.Error, "Synchronize", "Unable to complete contacts synchronization: " + ex.ToString());
            }

            Log(Logger.Level.Debug, "Synchronize", "Ending synchronization");
        }

        /// <summary>
        /// Makes no request; it wraps the work item in a ContactMessageContext and returns its
        /// handle interface.
        /// </summary>
        public IMessageHandle OpenMessage(GoogleMessageWorkItem workItem)
        {
            return (new ContactMessageContext(workItem)).GetInterface();
        }

        /// <summary>
        /// Null passes through unchanged and any other string is trimmed at both ends. Only the
        /// business street lines use it.
        /// </summary>
        protected string TrimString(string value) {
            if (value == null) {
                return value;
            }
            return value.Trim();
        }

        /// <summary>
        /// Appends each address the collection does not already contain. Slots that UpdateContact
        /// took from the contact itself are therefore not added a second time.
        /// </summary>
        protected void AddAddress(Contact contact, params StructuredPostalAddress[] addresses) {
            foreach (var a in addresses) {
                if (!contact.PostalAddresses.Contains(a))
                    contact.PostalAddresses.Add(a);
            }
        }

        /// <summary>
        /// Does the same for phone numbers, so existing numbers picked up as slots are not
        /// duplicated.
        /// </summary>
        protected void AddPhone(Contact contact, params PhoneNumber[] numbers) {
            foreach (var n in numbers) {
                if (!contact.Phonenumbers.Contains(n))
                    contact.Phonenumbers.Add(n);
            }
        }

        /// <summary>
        /// Finds the first property with this name, or creates and attaches one, then sets its
        /// value. Repeated calls with the same key therefore update one property instead of adding
        /// more.
        /// </summary>
        protected ExtendedProperty SetExtendedProperty(Contact contact, string key, string value)
        {
            var property = contact.ExtendedProperties.FirstOrDefault(prop => prop.Name == key);
            if (property == null) {
                property = new ExtendedProperty();
                contact.ExtendedProperties.Add(property);
            }
            property.Name = key;
            property.Value = value;
            return property;
        }
        /// <summary>
        /// Used both for a new Contact before insert and for a retrieved one before update. It
        /// first picks one slot per kind: the contact's existing work organization, work and home
        /// address, and seven phone kinds, or new empty objects attached to the contact. It then
        /// writes each available message field into those slots; unavailable fields leave existing
        /// values alone, while available ones overwrite them, even with empty strings. Finally,
        /// phone entries left blank are removed.
        /// </summary>
        protected void UpdateContact(IContactMessage message, byte[] photo, Contact contact) {
            // These are placeholders; each is kept only when the contact has no entry with the
            // same Rel.
            var businessOrganization = new Organization() { Rel = ContactsRelationships.IsWork };
            var businessAddress = new StructuredPostalAddress() { Rel = ContactsRelationships.IsWork };
            var homeAddress = new StructuredPostalAddress() { Rel = ContactsRelationships.IsHome };

            // Phone kinds are told apart only by their Rel value. By the end of the lookups below,
            // each variable refers either to the contact's existing number of that kind or to this
            // new empty one.
            var phoneBusiness = new PhoneNumber() { Rel = "http://schemas.google.com/g/2005#company_main" };
            var phoneBusiness2 = new PhoneNumber() { Rel = ContactsRelationships.IsWork };
            var phoneBusinessFax = new PhoneNumber() { Rel = "http://schemas.google.com/g/2005#work_fax" };
            var phoneHome = new PhoneNumber() { Rel = ContactsRelationships.IsHome };
            var phoneMobile = new PhoneNumber() { Rel = "http://schemas.google.com/g/2005#mobile" };
            var phonePager = new PhoneNumber() { Rel = "http://schemas.google.com/g/2005#pager" };
            var phoneHomeFax = new PhoneNumber() { Rel = "http://schemas.google.com/g/2005#home_fax" };

            //set default group            
            if (!String.IsNullOrEmpty(_myContactsGroupId) && !contact.GroupMembership.Any())
            {
                // The default group is added only when the contact belongs to no group at all, so
                // memberships already set on the server are kept.
                contact.GroupMembership.Add(new GroupMembership() { HRef = _myContactsGroupId });
            }

            //update existing typed values
            if (contact.Organizations.Any()) {
                // A primary work organization is preferred, then any work organization, and the
                // placeholder only when neither exists.
                businessOrganization =
                     contact.Organizations.FirstOrDefault(org => org.Rel == businessOrganization.Rel && org.Primary) ??
                     contact.Organizations.FirstOrDefault(org => org.Rel == businessOrganization.Rel) ?? businessOrganization;
            }
            // Only the placeholder can be missing from the collection; an organization found above
            // is already in it.
            if (!contact.Organizations.Contains(businessOrganization))
            {
                contact.Organizations.Add(businessOrganization);
            }

            if (contact.PostalAddresses.Any()) {                
                
                // Takes the first address with the matching Rel; unlike organizations, the primary
                // flag is not considered.
                businessAddress =
                    contact.PostalAddresses.FirstOrDefault(pa => pa.Rel == businessAddress.Rel) ?? businessAddress;

                homeAddress = 
                    contact.PostalAddresses.FirstOrDefault(pa => pa.Rel == homeAddress.Rel) ?? homeAddress ;
            }

            // Both address slots are attached before any values are set, so the assignments below
            // write straight into the contact's collection.
            AddAddress(contact, businessAddress, homeAddress);

            if (contact.Phonenumbers.Any()) {

                //categorize all known phone numbers the same as in sco
                phoneBusiness = 
                    contact.Phonenumbers.FirstOrDefault(p => p.Rel == phoneBusiness.Rel) ?? phoneBusiness;

                phoneBusiness2 = 
                    contact.Phonenumbers.FirstOrDefault(p => p.Rel == phoneBusiness2.Rel) ?? phoneBusiness2;

                phoneBusinessFax = 
                    contact.Phonenumbers.FirstOrDefault(p => p.Rel == phoneBusinessFax.Rel) ?? phoneBusinessFax;

                phoneHome = 
                    contact.Phonenumbers.FirstOrDefault(p => p.Rel == phoneHome.Rel) ?? phoneHome;

                phoneMobile = 
                    contact.Phonenumbers.FirstOrDefault(p => p.Rel == phoneMobile.Rel) ?? phoneMobile;

                phonePager =
                    contact.Phonenumbers.FirstOrDefault(p => p.Rel == phonePager.Rel) ?? phonePager;

                phoneHomeFax =
                    contact.Phonenumbers.FirstOrDefault(p => p.Rel == phoneHomeFax.Rel) ?? phoneHomeFax;
            }

            // New numbers are appended in this order: company main, work fax, work, home, mobile,
            // pager, home fax. Blank ones are pruned at the end of the method.
            AddPhone(contact,
                phoneBusiness, phoneBusinessFax, phoneBusiness2, phoneHome,
                phoneMobile, phonePager, phoneHomeFax);


            #region Update

            // Field.IsAvailable gates every assignment below, so only fields the message carries
            // change the contact.
            if (Field.IsAvailable(message.CompanyName))
                businessOrganization.Name = message.CompanyName.Value.String;

            if (Field.IsAvailable(message.Department))
                businessOrganization.Department = message.Department.Value.String;

            if (Field.IsAvailable(message.BusinessAddressCountry))
                businessAddress.Country = message.BusinessAddressCountry.Value.String;

            // Business street lines are joined with Environment.NewLine: Street, then the trimmed
            // Street2, Street3 and County, skipping empty ones. For example, "1 Main St", " Suite
            // 4 ", "" and "Kent" give "1 Main St", "Suite 4" and "Kent" on three lines. The first
            // line is not trimmed.
            var street = string.Empty;

            if (Field.IsAvailable(message.BusinessAddressStreet))
                street = message.BusinessAddressStreet.Value.String;

            if (Field.IsAvailable(message.BusinessAddressStreet2)) {
                var line = TrimString(message.BusinessAddressStreet2.Value.String);
                if (!String.IsNullOrEmpty(line)) {
                    if (!String.IsNullOrEmpty(street)) street += Environment.NewLine;
                    street += line;
                }
            }

            if (Field.IsAvailable(message.BusinessAddressStreet3)) {
                var line = TrimString(message.BusinessAddressStreet3.Value.String);
                if (!String.IsNullOrEmpty(line)) {
                    if (!String.IsNullOrEmpty(street)) street += Environment.NewLine;
                    street += line;
                }
            }

            if (Field.IsAvailable(message.BusinessAddressCounty)) {
                var line = TrimString(message.BusinessAddressCounty.Value.String);
                if (!String.IsNullOrEmpty(line)) {
                    if (!String.IsNullOrEmpty(street)) street += Environment.NewLine;
                    street += line;
                }
            }

            // Street is assigned even when none of the four parts is available, so it becomes an
            // empty string in that case.
            businessAddress.Street = street;

            if (Field.IsAvailable(message.BusinessAddressCity))
                businessAddress.City = message.BusinessAddressCity.Value.String;

            if (Field.IsAvailable(message.BusinessAddressState))
                businessAddress.Region = message.BusinessAddressState.Value.String;

            if (Field.IsAvailable(message.BusinessAddressPostalCode))
                businessAddress.Postcode = message.BusinessAddressPostalCode.Value.String;

            // An available home page replaces every website on the contact. A blank value leaves
            // the contact with no websites.
            if (Field.IsAvailable(message.BusinessHomePage)) {
                contact.ContactEntry.Websites.Clear();
                if (!string.IsNullOrWhiteSpace(message.BusinessHomePage.Value.String)) {
                    contact.ContactEntry.Websites.Add(new Website() {
                        Href = message.BusinessHomePage.Value.String,
                        Rel = "home-page"
                    });
                }
            }

            if (Field.IsAvailable(message.BusinessTelephoneNumber))
                phoneBusiness.Value = message.BusinessTelephoneNumber.Value.String;

            if (Field.IsAvailable(message.BusinessFaxNumber))
                phoneBusinessFax.Value = message.BusinessFaxNumber.Value.String;

            if (Field.IsAvailable(message.HomeAddressCountry))
                homeAddress.Country = message.HomeAddressCountry.Value.String;

            // Home street lines follow the same order but are joined with "\r\n" and are not
            // trimmed.
            street = string.Empty;

            if (Field.IsAvailable(message.HomeAddressStreet))
                street = message.HomeAddressStreet.Value.String;

            if (Field.IsAvailable(message.HomeAddressStreet2))
            {
                var add = message.HomeAddressStreet2.Value.String;
                if (!String.IsNullOrEmpty(add))
                {
                    if (!String.IsNullOrEmpty(street)) street += "\r\n";
                    street += add;
                }
            }

            if (Field.IsAvailable(message.HomeAddressStreet3))
            {
                var add = message.HomeAddressStreet3.Value.String;
                if (!String.IsNullOrEmpty(add))
                {
                    if (!String.IsNullOrEmpty(street)) street += "\r\n";
                    street += add;
                }
            }

            if (Field.IsAvailable(message.HomeAddressCounty))
            {
                var add = message.HomeAddressCounty.Value.String;
                if (!String.IsNullOrEmpty(add))
                {
                    if (!String.IsNullOrEmpty(street)) street += "\r\n";
                    street += add;
                }
            }

            // As with the business address, this assignment happens whether or not any street part
            // was available.
            homeAddress.Street = street;

            if (Field.IsAvailable(message.HomeAddressCity))
                homeAddress.City = message.HomeAddressCity.Value.String;

            if (Field.IsAvailable(message.HomeAddressState))
                homeAddress.Region = message.HomeAddressState.Value.String;

            if (Field.IsAvailable(message.HomeAddressPostalCode))
                homeAddress.Postcode = message.HomeAddressPostalCode.Value.String;

            if (Field.IsAvailable(message.Title))
                contact.Title = message.Title.Value.String;
            
            // Name is created when missing so that the given, additional and family names can be
            // assigned below.
            if (contact.Name == null)
                contact.Name = new m8.Name();

            // FullName is built from the non-blank first, middle and last names, in that order,
            // separated by single spaces. For example, "Ann", a blank middle name and "Lee" give
            // "Ann Lee".
            var fullName = new StringBuilder();

            if (Field.IsAvailable(message.FirstName)) {
                contact.Name.GivenName = message.FirstName.Value.String;
                if (!String.IsNullOrWhiteSpace(message.FirstName.Value.String)) {
                    if (fullName.Length > 0) fullName.Append(" ");
                    fullName.Append(message.FirstName.Value.String);
                }
            }

            if (Field.IsAvailable(message.JobTitle))
                businessOrganization.JobDescription = message.JobTitle.Value.String;

            if (Field.IsAvailable(message.MiddleName)) { 
                contact.Name.AdditionalName = message.MiddleName.Value.String;
                if (!String.IsNullOrWhiteSpace(message.MiddleName.Value.String)) {
                    if (fullName.Length > 0) fullName.Append(" ");
                    fullName.Append(message.MiddleName.Value.String);
                }
            }

            if (Field.IsAvailable(message.LastName)) { 
                contact.Name.FamilyName = message.LastName.Value.String;
                if (!String.IsNullOrWhiteSpace(message.LastName.Value.String)) {
                    if (fullName.Length > 0) fullName.Append(" ");
                    fullName.Append(message.LastName.Value.String);
                }
            }

            // FullName is overwritten on every call; when none of the three names is available it
            // becomes empty.
            contact.Name.FullName = fullName.ToString();

            if (Field.IsAvailable(message.HomeTelephoneNumber)) {
                phoneHome.Value = message.HomeTelephoneNumber.Value.String;
            }

            if (Field.IsAvailable(message.MobileTelephoneNumber))
                phoneMobile.Value = message.MobileTelephoneNumber.Value.String;

            if (Field.IsAvailable(message.PagerNumber))
                phonePager.Value = message.PagerNumber.Value.String;

            if (Field.IsAvailable(message.HomeFaxNumber))
                phoneHomeFax.Value = message.HomeFaxNumber.Value.String;

            if (Field.IsAvailable(message.Business2TelephoneNumber))
                phoneBusiness2.Value = message.Business2TelephoneNumber.Value.String;            

            // Without a primary email, this address is added as the primary work address;
            // otherwise the existing primary address is overwritten.
            if (Field.IsAvailable(message.Email1Address)) {
                var email = message.Email1Address.Value.String;
                if (contact.PrimaryEmail == null)
                    contact.Emails.Add(new EMail(email) { Primary = true, Rel = ContactsRelationships.IsWork });
                else
                    contact.PrimaryEmail.Address = email;

                // A blank Email1 therefore removes the primary email from the contact.
                if (String.IsNullOrWhiteSpace(contact.PrimaryEmail.Address))
                    contact.Emails.Remove(contact.PrimaryEmail);
            }

            if (Field.IsAvailable(message.Categories)) {
                string categories = message.Categories.Value.String;
            }

            if (photo != null) {
                var photoLen = photo.Length;
            }

            // A default DateTime counts as no birthday and leaves any existing one untouched.
            // Otherwise only the date part is kept, as yyyy-MM-dd.
            if (Field.IsAvailable(message.Birthday))
            {
                var bday = message.Birthday.Value.DateTime;
                if (bday != new DateTime())
                {
                    contact.ContactEntry.Birthday = bday.ToString("yyyy-MM-dd");
                }
            }

            // Both identifiers are stored as named extended properties holding the integer as a
            // string.
            if (Field.IsAvailable(message.ContactId))
            {
                SetExtendedProperty(contact, "ContactId", message.ContactId.Value.Integer.ToString());
            }
            if (Field.IsAvailable(message.PersonId))
            {
                SetExtendedProperty(contact, "PersonId", message.PersonId.Value.Integer.ToString());
            }

            // ToList takes a snapshot, so removing items does not change the sequence being
            // enumerated. This drops unused placeholders and numbers the message cleared.
            foreach (var phone in contact.Phonenumbers.ToList().Where(phone => string.IsNullOrWhiteSpace(phone.Value))) {
                contact.Phonenumbers.Remove(phone);
            }
            #endregion
        }

        /// <summary>
        /// Returns true only when a photo was uploaded. A non-empty image is uploaded, and a photo
        /// link is added first if the contact has none. A null or empty image deletes an existing
        /// photo when both its URI and ETag are known, and returns false. Errors are logged and
        /// swallowed; an unauthorized response also invalidates the token.
        /// </summary>
        protected bool UpdateContactPhoto(ContactsRequest contacts, byte[] image, Contact contact)
        {
            try
            {
                //check for photo changes

                if (image != null && image.Length > 0)
                {
                    using (Stream photoStream = new MemoryStream(image))
                    {
                        // A contact without a photo link needs one before SetPhoto can target it,
                        // as happens with a freshly inserted entry.
                        if (contact.PhotoUri == null) 
                        {
                            // Needs the contact's server id in the
                            // /contacts/{user}/{projection}/{id} form; other ids throw and end in
                            // the general catch below.
                            var photoUri = GetPhotoUri(contact.Id);

                            // There isn't a photo for this contact so we'll need to add it to the <atom:entry> 
                            var link = new AtomLink(null, "http://schemas.google.com/contacts/2008/rel#photo")
                            {
                                HRef = new AtomUri(photoUri),
                            };

                            contact.ContactEntry.Links.Add(link);
                        }

                        contacts.SetPhoto(contact, photoStream);
                        return true;
                    }
                }
                else if (contact.PhotoUri != null && contact.PhotoEtag != null) 
                {
                    contacts.Delete(contact.PhotoUri, contact.PhotoEtag);
                    // Cleared so the entry no longer carries the ETag of the photo that was just
                    // deleted.
                    contact.PhotoEtag = null;

                    var photoLink = contact.ContactEntry.Links.FindService("http://schemas.google.com/contacts/2008/rel#photo", null);
                    if (photoLink != null)
                    {
                        contact.ContactEntry.Links.Remove(photoLink);
                    }
                }
            }
            catch (GDataRequestException ex)
            {
                if (ExceptionHelper.IsUnauthorizedResponse(ex.InnerException))
                {
                    Log(Logger.Level.Error, "UpdateContactPhoto", "Request is unauthorized: " + ex.ToString());
                    Synchronizer.Authenticator.InvalidateToken();
                }
                else
                {
                    Log(Logger.Level.Error, "UpdateContactPhoto", "Unable to update photo of contact, error: " + ex.Message);
                    Log(Logger.Level.Debug, "Error", ex.ToString());
                }
            }
            catch (Exception ex)
            {
                Log(Logger.Level.Error, "UpdateContactPhoto", "Unable to update photo of contact, error: " + ex.Message);
                Log(Logger.Level.Debug, "Error", ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// Returns the image bytes only when the field is available and non-empty, and null
        /// otherwise. Read errors are logged at Debug and also give null. A null result makes
        /// UpdateContactPhoto delete an existing photo.
        /// </summary>
        private byte[] GetPhoto(IContactMessage message) {
            try {
                if (Field.IsAvailable(message.PersonImage)) {
                    byte[] photo = message.PersonImage.Value.GetValue<byte[]>();
                    if (photo != null && photo.Length > 0) {
                        return photo;
                    }
                }
            }
            catch(Exception ex) {
                Log(Logger.Level.Debug, "GetPhoto", "Unable to read photo of contact: " + ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Returns Skip when contact sync is off or the action is not handled. Each branch returns
        /// Success or Error, except an empty id on Modified, which returns Skip. In every branch, a
        /// ProtocolViolationException or an unauthorized GData response invalidates the token.
        /// </summary>
        public MessageProcessingResult HandleMessage(IContactMessage message, string messageId, MessageAction action)
        {
            if (!Synchronizer.User.SynchronizeContact)
                return MessageProcessingResult.Skip;

            InitializeRequest();
            var contactsRequest = new ContactsRequest(_settings);
            switch (action)
            {
                #region Add

                case MessageAction.Added:
                {
                    try
                    {
                        // Fields are applied before the insert, but the photo can only be uploaded
                        // afterwards, because its URI needs the id the server assigns.
                        var entry = new Contact();
                        byte[] photo = GetPhoto(message);

                        UpdateContact(message, photo, entry);

                        var uri = new Uri(ContactsQuery.CreateContactsUri("default"));

                        var newEntry = contactsRequest.Insert(uri, entry);
                        // The server-assigned id is written back to the message's ExternalId.
                        message.ExternalId.Value = new DataValue(typeof(IMessageId), new GoogleMessageId(newEntry.Id, null));
                       
                        // When a photo is uploaded, newEntry is replaced by the result of the
                        // update below. The Updated time recorded afterwards then comes from the
                        // last write.
                        if (UpdateContactPhoto(contactsRequest, photo, newEntry)) {
                            //force new update timestamp
                            newEntry.ETag = "*";
                            newEntry = contactsRequest.Update(newEntry);
                        }

                        // Records this write so Synchronize can recognise it when the entry comes
                        // back in the feed.
                        Synchronizer.Agent.IgnoreSet.Add(newEntry.Id, newEntry.Updated);

                        return MessageProcessingResult.Success;
                    } catch (ProtocolViolationException protocolViolationException) {
                        Log(Logger.Level.Error, "HandleMessage", "Unable to add contact (invalidating token): " + protocolViolationException.ToString());
                        Synchronizer.Authenticator.InvalidateToken();
                        return MessageProcessingResult.Error;
                    } catch (GDataRequestException gDataRequestException) {
                        if (ExceptionHelper.IsUnauthorizedResponse(gDataRequestException.InnerException)) {
                            Log(Logger.Level.Error, "HandleMessage", "Request is unauthorized: " + gDataRequestException.ToString());
                            Synchronizer.Authenticator.InvalidateToken();
                        } else {
                            Log(Logger.Level.Error, "HandleMessage", "Unable to add contact: " + gDataRequestException.ToString());
                        }
                        return MessageProcessingResult.Error;
                    } catch (Exception ex) {
                        Log(Logger.Level.Error, "HandleMessage", "Unable to add contact: " + ex.ToString());
                        return MessageProcessingResult.Error;
                    }
                }

                #endregion

                #region Modified

                case MessageAction.Modified:
                {
                    try
                    {
                        // An empty id skips the message here, while the Removed branch treats the
                        // same case as an error.
                        if (String.IsNullOrEmpty(messageId)) {
                            Log(Logger.Level.Error, "HandleMessage", "External id is empty: " + messageId);
                            return MessageProcessingResult.Skip;
                        }

                        // Rewrites the id to the full projection; an id that does not match the
                        // pattern throws and yields Error.
                        var fullIdUri = GetFullIdUri(messageId);

                        var entry = contactsRequest.Retrieve<Contact>(fullIdUri);

                        if (entry == null) {
                            Log(Logger.Level.Error, "HandleMessage", "Unable to locate contact: " + messageId);
                            return MessageProcessingResult.Error;
                        }

                        var photo = GetPhoto(message);
                        // The photo is changed on the retrieved entry before its fields are
                        // applied. Its result is not checked because the entry is updated below in
                        // any case.
                        UpdateContactPhoto(contactsRequest, photo, entry);

                        UpdateContact(message, photo, entry);

                        //force new update timestamp
                        entry.ETag = "*";
                        // A null update result is treated as a failure, and nothing is added to
                        // the ignore set.
                        entry = contactsRequest.Update(entry);
                        if (entry == null) {
                            Log(Logger.Level.Error, "HandleMessage", "Unable to update contact: " + messageId);
                            return MessageProcessingResult.Error;
                        }

                        Synchronizer.Agent.IgnoreSet.Add(entry.Id, entry.Updated);

                        return MessageProcessingResult.Success;
                    } catch (ProtocolViolationException protocolViolationException) {
                        Log(Logger.Level.Error, "HandleMessage", "Unable to add contact (invalidating token): " + protocolViolationException.ToString());
                        Synchronizer.Authenticator.InvalidateToken();
                        return MessageProcessingResult.Error;
                    } catch (GDataRequestException gDataRequestException) {
                        if (ExceptionHelper.IsUnauthorizedResponse(gDataRequestException.InnerException)) {
                            Log(Logger.Level.Error, "HandleMessage", "Request is unauthorized: " + gDataRequestException.ToString());
                            Synchronizer.Authenticator.InvalidateToken();
                        }
                        else {
                            Log(Logger.Level.Error, "HandleMessage", "Unable to modify contact: " + gDataRequestException.ToString());
                        }
                        return MessageProcessingResult.Error;
                    } catch (Exception ex) {
                        Log(Logger.Level.Error, "HandleMessage", "Unable to modify contact: " + ex.ToString());
                        return MessageProcessingResult.Error;
                    }
                }

                #endregion

                #region Deleted
                // Deletion needs the external id, and an empty one is reported as an error. The id
                // is mapped onto the fixed Google host before the contact is retrieved and
                // deleted.
                case MessageAction.Removed:
                    {
                        if (string.IsNullOrEmpty(messageId)) {
                            Log(Logger.Level.Error, "HandleMessage", "No external id given.");
                            return MessageProcessingResult.Error;
                        }
                        try
                        {
                            var baseMessageIdUri = GetBaseMessageIdUri(messageId);
                            var entry = contactsRequest.Retrieve<Contact>(baseMessageIdUri);

                            contactsRequest.Delete(entry);

                            return MessageProcessingResult.Success;
                        }
                        catch (ProtocolViolationException protocolViolationException) {
                            Log(Logger.Level.Error, "HandleMessage", "Unable to add contact (invalidating token): " + protocolViolationException.ToString());
                            Synchronizer.Authenticator.InvalidateToken();
                            return MessageProcessingResult.Error;
                        } catch (GDataRequestException gDataRequestException) {
                            if (ExceptionHelper.IsUnauthorizedResponse(gDataRequestException.InnerException)) {
                                Log(Logger.Level.Error, "HandleMessage", "Request is unauthorized: " + gDataRequestException.ToString());
                                Synchronizer.Authenticator.InvalidateToken();
                            }
                            else {
                                Log(Logger.Level.Error, "HandleMessage", "Unable to delete contact: " + gDataRequestException.ToString());
                            }

                            return MessageProcessingResult.Error;
                        }
                        catch (Exception ex)
                        {
                            Log(Logger.Level.Error, "HandleMessage", "Unable to delete contact: " + ex.ToString());

                            return MessageProcessingResult.Error;
                        }
                    }
                #endregion
                default:
                    return MessageProcessingResult.Skip;
            }
        }

        /// <summary>
        /// Keeps only the path and query of the id and places them on the fixed Google host. For
        /// example, an id ending in /m8/feeds/contacts/u/base/123 keeps that path. messageId must
        /// be an absolute URI, or new Uri throws.
        /// </summary>
        protected Uri GetBaseMessageIdUri(string messageId)
        {
            var baseMessageIdUri = new Uri(messageId);
            var contactsUri = new Uri(new Uri("https://www.google.com"), baseMessageIdUri.PathAndQuery);
            return contactsUri;
        }

        protected Uri GetFullIdUri(string messageId) {
            // The groups capture the user, the projection and the rest. For a path
            // /contacts/u/base/123, the user is "u" and the id is "123"; the projection is dropped
            // and replaced with full. Group 3 takes everything after the projection, slashes
            // included.
            Match m = Regex.Match(messageId, @"/contacts/([^/]+)/([^/]+)/(.*)");
            if (m.Success) {
                string user = m.Groups[1].Value;
                string id = m.Groups[3].Value;
                return new Uri(string.Format(@"https://www.google.com/m8/feeds/contacts/{0}/full/{1}", user, id));
            }
            throw new Exception("Invalid contact uri: " + messageId);
        }

        /// <summary>
        /// Parses the id with the same pattern as GetFullIdUri, but builds the photo media URI for
        /// that user and id. It throws when the id does not match.
        /// </summary>
        protected Uri GetPhotoUri(string contactsUri)
        {
            Match m = Regex.Match(contactsUri, @"/contacts/([^/]+)/([^/]+)/(.*)");
            if (m.Success)
            {
                string user = m.Groups[1].Value;
                string id = m.Groups[3].Value;
                return new Uri(string.Format(@"https://www.google.com/m8/feeds/photos/media/{0}/{1}", user, id));
            }
            throw new Exception("Invalid photo uri: " + contactsUri);
        }
    }
}
