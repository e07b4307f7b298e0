using Google.Apis.Tasks.v1.Data;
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
    public class TaskMessageContext : GoogleMessageContext, ITaskExceptionManager
    {

        MessageDescriptor descriptor;
        GoogleMessageWorkItem workItem;
        global::Google.Apis.Tasks.v1.Data.Task message = null;

        protected IDataValue externalId;

        /// <summary>
        /// Builds a context around a Google task; a null task registers only the identity, source
        /// and hash fields.
        /// </summary>
        public TaskMessageContext(GoogleMessageWorkItem workItem, global::Google.Apis.Tasks.v1.Data.Task msg)
        {
            this.Initialize(workItem, msg);
        }

        public TaskMessageContext(GoogleMessageWorkItem workItem)
        {
            this.Initialize(workItem, null);
        }

        /// <summary>
        /// Optional method for post-construction initialization.
        /// </summary>
        public void Initialize(GoogleMessageWorkItem workItem, global::Google.Apis.Tasks.v1.Data.Task msg)
        {
            this.workItem = workItem;
            this.message = msg;

            // First, map fields that only require a source folder

            RegisterFieldSource("Id", new DelegateElementSource("value", GetId));
            RegisterFieldSource<string>("SourceFolder", () => this.workItem.GoogleMessageType.ToString());
            RegisterFieldSource<UserConfig>("SourceUser", () => this.workItem.Config);
            RegisterFieldSource<MessageHasher>("MessageHash", this.CalculateMessageHash);
            RegisterFieldSource<string>("ProviderSource", () => "Google");

            // Task Fields

            if (msg != null)
            {
                // Required fields
                RegisterFieldSource("Subject", () => msg.Title);

                // The context acts as its own exception manager; OpenException always returns
                // null.
                RegisterFieldSource<ITaskExceptionManager>("Exception", () => this);

                RegisterFieldSource("Body", this.GetBody);
                // Start and End both come from Due. If Due is null or not parseable,
                // DateTime.Parse throws, and FieldGet turns that into a null field value.
                RegisterFieldSource("Start", () => ParseDate(msg.Due));
                RegisterFieldSource("End", () => ParseDate(msg.Due));
                RegisterFieldSource<bool>("IsRecurring", () => false);
                // Completion is judged only by whether the Completed string is non-empty.
                RegisterFieldSource("Completed", () => !string.IsNullOrEmpty(msg.Completed));
                RegisterFieldSource("CompletedDate", () => ParseDate(msg.Completed));
                RegisterFieldSource("Sensitivity", () => 0); // 0: Normal, 1: Personal, 2: Private, 3: Confidential
                RegisterFieldSource("ReminderSet", () => false);
                RegisterFieldSource("ReminderMinutesBeforeStart", () => 0);
                RegisterFieldSource("ContactId", () => 0);
                RegisterFieldSource("PersonId", () => 0);
                RegisterFieldNull("LinkedContacts");
            }

        }
        /// <summary>
        /// Normalizes every line break in Notes to CRLF. For example, "a\r\nb\nc" becomes
        /// "a\r\nb\r\nc". Null or empty notes give an empty string.
        /// </summary>
        protected string GetBody()
        {
            if (this.message != null && !String.IsNullOrEmpty(this.message.Notes))
            {
                // CDO/Outlook sometimes picks only \r or \n for \r\n from the original notes, and does not transfer the rest appropriately.
                // It may be more appropriate to do this processing in CDO, but for now it's here.
                return message.Notes.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\r\n");
            }
            return String.Empty;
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

        public static DateTime ParseDate(string date)
        {

            return DateTime.Parse(date);
        }

        /// <summary>
        /// Unlike the contact version there is no work-item fallback, so a null task is reported as
        /// DataValueNotAvailableException.
        /// </summary>
        public void GetId(out IDataValue value)
        {
            try
            {
                value = new DataValue(typeof(IMessageId), new GoogleMessageId(message.Id, null));
            }
            catch (NullReferenceException nre)
            {
                throw new DataValueNotAvailableException(nre);
            }
        }

		public override IMessageHandle GetInterface()
		{
            this.descriptor = MessageDescriptors.GetDescriptor(typeof(ITaskMessage));
            this.connectorMessage = this.descriptor.MessageProxy.CreateInstance(this) as ITaskMessage;
            return this;
        }

        private MessageHasher CalculateMessageHash()
        {
            var hasher = new MessageHasher();
            if (this.message != null)
            {
                hasher.Add(this.message.Id ?? String.Empty);
                // Updated is a string on tasks, so null is replaced with an empty string to keep
                // the hash input defined.
                hasher.Add(this.message.Updated ?? String.Empty);
            }
            return hasher;
        }


        public ITaskMessage OpenException(IRecurrencePatternInstance instance)
        {
            return null;
        }
    }
}
