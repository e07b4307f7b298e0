/*
 * Presents one Google contact, or only a work item when no contact is given, as a set of named
 * field getters that the connector reads through an IContactMessage proxy. Initialize registers
 * the getters: identity, folder, user, hash and provider fields are always present, while name,
 * organization and e-mail fields exist only when a contact is supplied. Getters read the contact
 * lazily, when a field is requested, and GetInterface creates the proxy over this context and
 * stores it as Message.
 */
using Google.GData.Client;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using System;
using System.Linq;

namespace LorvoNo.Connector.Google.Messages
{
    /// <summary>
    /// MessageContext decorator implementing IMessageHandle.
    /// </summary>
    public class ContactMessageContext : GoogleMessageContext
    {

        MessageDescriptor descriptor;
        GoogleMessageWorkItem workItem;
        global::Google.Contacts.Contact message = null;

        protected IDataValue externalId;

        public ContactMessageContext(GoogleMessageWorkItem workItem, global::Google.Contacts.Contact msg)
        {
            this.Initialize(workItem, msg);
        }

        public ContactMessageContext(GoogleMessageWorkItem workItem)
        {
            this.Initialize(workItem, null);
        }

        /// <summary>
        /// Optional method for post-construction initialization.
        /// </summary>
        public void Initialize(GoogleMessageWorkItem workItem, global::Google.Contacts.Contact msg)
        {
            this.workItem = workItem;
            this.message = msg;

            // First, map fields that only require a source folder

            RegisterFieldSource("Id", new DelegateElementSource("value", GetId));

            RegisterFieldSource<string>("SourceFolder",
               () =>
               {
                   return this.workItem.GoogleMessageType.ToString();
               });
            RegisterFieldSource<UserConfig>("SourceUser",
              () =>
              {
                  return this.workItem.Config;
              });
            RegisterFieldSource<MessageHasher>("MessageHash", this.CalculateMessageHash);
            RegisterFieldSource<string>("ProviderSource", () => "Google");

            // Without a contact, only the fields above exist, so a context built from a work item
            // alone can still be identified and hashed.
            if (msg != null)
            {
                // These getters go through GetOrganization, which never returns null, so a contact
                // without organizations yields null values instead of failing.
                RegisterFieldSource<string>("CompanyName", () => this.GetOrganization().Name);
                RegisterFieldSource<string>("Department", () => this.GetOrganization().Department);
                RegisterFieldSource<string>("Title", () => this.message.Title);
                RegisterFieldSource<string>("FirstName", () => this.message.Name.GivenName);
                RegisterFieldSource<string>("JobTitle", () => this.GetOrganization().JobDescription);
                RegisterFieldSource<string>("MiddleName", () => this.message.Name.AdditionalName);
                RegisterFieldSource<string>("LastName", () => this.message.Name.FamilyName);
                RegisterFieldSource<string>("Email1Address", () => this.message.PrimaryEmail.Value);

                RegisterFieldNull("PersonImage");
            }
        }

        /// <summary>
        /// Picks the organization flagged Primary, or else the first one. For example,
        /// organizations A (not primary) and B (primary) give B. With no organizations, an empty
        /// Organization is returned, so callers need no null check.
        /// </summary>
        protected global::Google.GData.Extensions.Organization GetOrganization()
        {
            if (message != null && message.Organizations != null && message.Organizations.Any())
            {
                return this.message.Organizations.FirstOrDefault(item => item.Primary) ?? this.message.Organizations[0];
            }
            else
            {
                return new global::Google.GData.Extensions.Organization();
            }
        }

        /// <summary>
        /// Called when the module needs to retrieve the ExternalId data value.
        /// </summary>
        protected void GetExternalId(out IDataValue value)
        {
            value = this.externalId;
        }

        /// <summary>
        /// Called when the module needs to update the ExternalId data value.
        /// </summary>
        protected void SetExternalId(IDataValue value)
        {
            this.externalId = value;
        }

        /// <summary>
        /// DateTime.Parse uses the current culture, so an unparseable or null string throws.
        /// </summary>
        public static DateTime ParseDate(string date)
        {

            return DateTime.Parse(date);
        }

        /// <summary>
        /// Uses the contact's Id, or the work item's Id when there is no contact. A null reference
        /// met while building the value is rethrown as DataValueNotAvailableException.
        /// </summary>
        public void GetId(out IDataValue value)
        {
            try
            {
                if (message != null)
                {
                    value = new DataValue(typeof(IMessageId), new GoogleMessageId(message.Id, null));

                }
                else
                {
                    value = new DataValue(typeof(IMessageId), new GoogleMessageId(workItem.Id, null));
                }
            }
            catch (NullReferenceException nre)
            {
                throw new DataValueNotAvailableException(nre);
            }
        }

		public override IMessageHandle GetInterface()
		{
            // The proxy's members read from this context. The method returns this as the handle,
            // while Message exposes the proxy.
            this.descriptor = MessageDescriptors.GetDescriptor(typeof(IContactMessage));
            this.connectorMessage = this.descriptor.MessageProxy.CreateInstance(this) as IContactMessage;
            return this;
        }


        /// <summary>
        /// The hash changes when the contact's Id or Updated value changes; a context without a
        /// contact yields an empty hasher.
        /// </summary>
        private MessageHasher CalculateMessageHash()
        {
            var hasher = new MessageHasher();
            if (this.message != null)
            {
                hasher.Add(this.message.Id ?? String.Empty);
                hasher.Add(this.message.Updated);
            }
            return hasher;
        }
    }
}
