// Stand-in for the GData .NET Contacts client (Google.GData.Client/Extensions/Contacts, Google.Contacts) and the
// contacts server: the contacts and photos of each account kept in contacts.json of the account's store folder
// (see StandIn.cs). The account is the one the OAuth2 access token was issued for, else the refresh token.
// Deleted contacts stay with Deleted = true and are listed when ShowDeleted is asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Google.Contacts;
using Google.GData.Client;
using Google.GData.Contacts;
using Google.GData.Extensions;
using Newtonsoft.Json;

namespace Google.GData.Client
{
    public class GDataRequestException : Exception
    {
        public GDataRequestException(string message, Exception innerException) : base(message, innerException) { }

        internal static GDataRequestException Of(HttpStatusCode status, string message)
        {
            return new GDataRequestException("Execution of request failed: " + message, StandIn.WebError(status, message));
        }
    }

    public class OAuth2Parameters
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string RefreshToken { get; set; }
        public string AccessToken { get; set; }
    }

    public class RequestSettings
    {
        public RequestSettings(string applicationName, OAuth2Parameters parameters)
        {
            Application = applicationName;
            OAuth2Parameters = parameters;
        }

        public string Application { get; private set; }
        public OAuth2Parameters OAuth2Parameters { get; private set; }
    }

    public class Feed<T>
    {
        internal Feed(IEnumerable<T> entries) { Entries = entries.ToList(); }
        public IEnumerable<T> Entries { get; private set; }
    }

    public class AtomUri
    {
        [JsonConstructor] AtomUri() { }
        public AtomUri(Uri uri) { Content = uri == null ? null : uri.ToString(); }
        [JsonProperty] internal string Content { get; private set; }
        public override string ToString() { return Content; }
    }

    public class AtomLink
    {
        [JsonConstructor] AtomLink() { }
        public AtomLink(string type, string rel) { Type = type; Rel = rel; }
        public string Type { get; set; }
        public string Rel { get; set; }
        public AtomUri HRef { get; set; }
    }

    public class AtomLinkCollection : List<AtomLink>
    {
        public AtomLink FindService(string rel, string type)
        {
            return this.FirstOrDefault(l => l.Rel == rel && (type == null || l.Type == type));
        }
    }
}

namespace Google.GData.Extensions
{
    public class Name
    {
        public string GivenName { get; set; }
        public string FamilyName { get; set; }
        public string FullName { get; set; }
        public string AdditionalName { get; set; }
    }

    public class Organization
    {
        public string Rel { get; set; }
        public bool Primary { get; set; }
        public string Name { get; set; }
        public string Department { get; set; }
        public string JobDescription { get; set; }
    }

    public class StructuredPostalAddress
    {
        public string Rel { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string Postcode { get; set; }
        public string Country { get; set; }
    }

    public class PhoneNumber
    {
        public string Rel { get; set; }
        public string Value { get; set; }
    }

    public class EMail
    {
        [JsonConstructor] EMail() { }
        public EMail(string address) { Address = address; }
        public string Address { get; set; }
        [JsonIgnore] public string Value { get { return Address; } }
        public bool Primary { get; set; }
        public string Rel { get; set; }
    }

    public class ExtendedProperty
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}

namespace Google.GData.Contacts
{
    public static class ContactsRelationships
    {
        public const string IsWork = "http://schemas.google.com/g/2005#work";
        public const string IsHome = "http://schemas.google.com/g/2005#home";
    }

    public class Website
    {
        public string Href { get; set; }
        public string Rel { get; set; }
    }

    public class GroupMembership
    {
        public string HRef { get; set; }
    }

    public class ContactEntry
    {
        public AtomLinkCollection Links { get; set; } = new AtomLinkCollection();
        public List<Website> Websites { get; set; } = new List<Website>();
        public string Birthday { get; set; }
    }

    public class ContactsQuery
    {
        public ContactsQuery(string uri) { Uri = new Uri(uri); }
        public Uri Uri { get; private set; }
        public bool ShowDeleted { get; set; }
        /// <summary>Only entries updated at or after this time (updated-min).</summary>
        public DateTime StartDate { get; set; }

        public static string CreateContactsUri(string user)
        {
            return "https://www.google.com/m8/feeds/contacts/" + Uri.EscapeDataString(user) + "/full";
        }
    }
}

namespace Google.Contacts
{
    public class Group
    {
        public string Id { get; set; }
        public string SystemGroup { get; set; }
    }

    public class Contact
    {
        internal const string PhotoRel = "http://schemas.google.com/contacts/2008/rel#photo";

        public string Id { get; set; }
        public DateTime Updated { get; set; }
        public bool Deleted { get; set; }
        public string ETag { get; set; }
        public string PhotoEtag { get; set; }
        public ContactEntry ContactEntry { get; set; } = new ContactEntry();
        public Name Name { get; set; }
        public string Title { get; set; }
        public List<Organization> Organizations { get; set; } = new List<Organization>();
        public List<StructuredPostalAddress> PostalAddresses { get; set; } = new List<StructuredPostalAddress>();
        public List<PhoneNumber> Phonenumbers { get; set; } = new List<PhoneNumber>();
        public List<EMail> Emails { get; set; } = new List<EMail>();
        public List<GroupMembership> GroupMembership { get; set; } = new List<GroupMembership>();
        public List<ExtendedProperty> ExtendedProperties { get; set; } = new List<ExtendedProperty>();

        [JsonIgnore]
        public Uri PhotoUri
        {
            get
            {
                var link = ContactEntry == null ? null : ContactEntry.Links.FindService(PhotoRel, null);
                return link == null || link.HRef == null ? null : new Uri(link.HRef.ToString());
            }
        }

        [JsonIgnore]
        public EMail PrimaryEmail
        {
            get { return Emails.FirstOrDefault(e => e.Primary); }
        }
    }

    /// <summary>Stand-in: the contacts feed of the signed-in account.</summary>
    public class ContactsRequest
    {
        readonly RequestSettings _settings;

        public ContactsRequest(RequestSettings settings)
        {
            _settings = settings;
        }

        string Account()
        {
            var parameters = _settings == null ? null : _settings.OAuth2Parameters;
            var account = parameters == null ? null
                : StandIn.AccountOfToken(parameters.AccessToken) ?? (string.IsNullOrWhiteSpace(parameters.RefreshToken) ? null : parameters.RefreshToken.Trim());
            if (account == null) throw GDataRequestException.Of(HttpStatusCode.Unauthorized, "Unauthorized");
            return account;
        }

        R Use<R>(bool write, Func<ContactStore, string, R> work)
        {
            var account = Account();
            return StandIn.Use<ContactStore, R>(account, "contacts", write, store => work(store, account));
        }

        static string Key(string idOrUri)
        {
            var path = new Uri(idOrUri).AbsolutePath.TrimEnd('/');
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        /// <summary>
        /// Only the four system groups are listed, with ids fixed in this stub; the service also
        /// lists the groups the user created.
        /// </summary>
        public Feed<Group> GetGroups()
        {
            return Use(false, (store, account) => new Feed<Group>(new[] { "Contacts:6", "Friends:d", "Family:e", "Coworkers:f" }.Select(g => new Group
            {
                Id = "http://www.google.com/m8/feeds/groups/" + Uri.EscapeDataString(account) + "/base/" + g.Split(':')[1],
                SystemGroup = g.Split(':')[0],
            })));
        }

        public Feed<T> Get<T>(ContactsQuery query) where T : Contact
        {
            var since = query.StartDate.ToUniversalTime();
            return Use(false, (store, account) => new Feed<T>(store.Contacts
                .Where(c => query.ShowDeleted || !c.Deleted)
                .Where(c => c.Updated >= since)
                .OrderBy(c => c.Updated)
                .Select(c => (T)store.Out(c)).ToList()));
        }

        public T Retrieve<T>(Uri uri) where T : Contact
        {
            return Use(false, (store, account) => (T)store.Out(store.Find(Key(uri.ToString()))));
        }

        public Contact Insert(Uri feedUri, Contact entry)
        {
            return Use(true, (store, account) =>
            {
                var key = StandIn.NewId().Substring(0, 16);
                var item = StandIn.Copy(entry);
                item.Id = "http://www.google.com/m8/feeds/contacts/" + Uri.EscapeDataString(account) + "/base/" + key;
                item.ContactEntry.Links.RemoveAll(l => l.Rel == Contact.PhotoRel);
                item.ContactEntry.Links.Add(new AtomLink("image/*", Contact.PhotoRel)
                {
                    HRef = new AtomUri(new Uri("https://www.google.com/m8/feeds/photos/media/" + Uri.EscapeDataString(account) + "/" + key)),
                });
                store.Contacts.Add(store.Stamp(item));
                return store.Out(item);
            });
        }

        /// <summary>Replaces the contact; its ETag must be the stored one or "*". The photo stays the server's.</summary>
        public Contact Update(Contact entry)
        {
            return Use(true, (store, account) =>
            {
                var old = store.Find(Key(entry.Id));
                if (entry.ETag != "*" && entry.ETag != old.ETag) throw GDataRequestException.Of(HttpStatusCode.PreconditionFailed, "Precondition Failed");
                var item = StandIn.Copy(entry);
                item.Id = old.Id;
                item.ContactEntry.Links.RemoveAll(l => l.Rel == Contact.PhotoRel);
                item.ContactEntry.Links.AddRange(old.ContactEntry.Links.Where(l => l.Rel == Contact.PhotoRel));
                store.Contacts[store.Contacts.IndexOf(old)] = store.Stamp(item);
                return store.Out(item);
            });
        }

        public void Delete(Contact entry)
        {
            Use(true, (store, account) =>
            {
                var old = store.Find(Key(entry.Id));
                if (entry.ETag != null && entry.ETag != "*" && entry.ETag != old.ETag) throw GDataRequestException.Of(HttpStatusCode.PreconditionFailed, "Precondition Failed");
                store.Photos.Remove(Key(old.Id));
                store.Contacts[store.Contacts.IndexOf(old)] = store.Stamp(new Contact { Id = old.Id, Deleted = true });
                return true;
            });
        }

        /// <summary>Deletes the photo at the given photo link, if its etag is the stored one.</summary>
        public void Delete(Uri photoUri, string etag)
        {
            Use(true, (store, account) =>
            {
                var key = Key(photoUri.ToString());
                store.Find(key);
                StoredPhoto photo;
                if (!store.Photos.TryGetValue(key, out photo)) throw GDataRequestException.Of(HttpStatusCode.NotFound, "Photo not found");
                if (etag != "*" && etag != photo.Etag) throw GDataRequestException.Of(HttpStatusCode.PreconditionFailed, "Precondition Failed");
                store.Photos.Remove(key);
                return true;
            });
        }

        public void SetPhoto(Contact contact, Stream photo)
        {
            var data = new MemoryStream();
            photo.CopyTo(data);
            Use(true, (store, account) =>
            {
                var key = Key(contact.Id);
                store.Find(key);
                store.Photos[key] = new StoredPhoto { Etag = "\"" + StandIn.NewId().Substring(0, 12) + "\"", Data = data.ToArray() };
                return true;
            });
        }
    }

    internal class StoredPhoto
    {
        public string Etag;
        public byte[] Data;
    }

    internal class ContactStore : IStoreFile
    {
        public List<Contact> Contacts = new List<Contact>();
        public Dictionary<string, StoredPhoto> Photos = new Dictionary<string, StoredPhoto>();

        public bool Init(string account) { return false; }

        public Contact Find(string key)
        {
            var item = Contacts.FirstOrDefault(c => !c.Deleted && c.Id.EndsWith("/" + key));
            if (item == null) throw GDataRequestException.Of(HttpStatusCode.NotFound, "Contact not found");
            return item;
        }

        public Contact Stamp(Contact item)
        {
            var now = DateTime.UtcNow;
            item.Updated = new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerMillisecond, DateTimeKind.Utc);
            item.ETag = "\"" + StandIn.NewId().Substring(0, 12) + "\"";
            item.PhotoEtag = null;
            return item;
        }

        /// <summary>The copy a caller gets, with the photo's etag when there is a photo.</summary>
        public Contact Out(Contact item)
        {
            var copy = StandIn.Copy(item);
            StoredPhoto photo;
            var path = item.Id.TrimEnd('/');
            copy.PhotoEtag = Photos.TryGetValue(path.Substring(path.LastIndexOf('/') + 1), out photo) ? photo.Etag : null;
            return copy;
        }
    }
}
