/*
 * Queue work item describing one SuperOffice change (an appointment, task or contact) for a given
 * user and action, which is opened as a message. The item is its own queue key: equality and hash
 * codes compare the appointment id for appointments and tasks, and the contact, person and
 * selection triple for contacts. Opening, finishing and validity checks are routed by source type
 * to a mutation provider from the agent's processor. Items are persisted as journal records; a
 * parameterless instance is filled by Deserialize, which must read columns in the order Serialize
 * writes them.
 */
using System;

using CalbeNia.Journalling;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Queue;
using Appointment = LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Appointment;
using LorvoNo.Connector.Agents.SuperOffice.Backend;


namespace LorvoNo.Connector.Agents.SuperOffice
{
    public class SuperOfficeWorkItem : MessageWorkItem, IMessageQueueKey, IEquatable<IMessageQueueKey>
    {


        /// <summary>
        /// Selects the message type, the equality rule and the mutation provider; it is journaled
        /// as its int value, so reordering members changes what stored records decode to.
        /// </summary>
        public enum SourceTypes
        {
            Appointment,
            Contact,
            Task,
        }



        private int appointmentId;
        private int personId;
        private int contactId;
        private int selectionId;
        private string externalId;

        private bool softDelete;

        private Appointment appointment;
        private UserState userState;
        private SourceTypes sourceType;

        /// <summary>
        /// Needs userState, which only the full constructors or Deserialize set.
        /// </summary>
        public override object UserRef
        {
            get { return userState.Config; }
        }

        public SourceTypes SourceType { get { return sourceType; } }
        public UserState UserState { get { return userState; } }

        public int AppointmentId { get { return appointmentId; } set { appointmentId = value; } }
        public int PersonId { get { return personId; } set { personId = value; } }

        public int ContactId { get { return contactId; } set { contactId = value; } }

        public int SelectionId { get { return selectionId; } set { selectionId = value; } }

        public string ExternalId { get { return externalId; } set { externalId = value; } }

        public bool SoftDelete { get { return softDelete; } set { softDelete = value; } }

        public Appointment AppointmentObject { get { return appointment; } set { appointment = value; } }

        /// <summary>
        /// The item acts as its own key, so the queue's matching uses the Equals and GetHashCode
        /// below.
        /// </summary>
        public override IMessageQueueKey Key { get { return this; } }


        /// <summary>
        /// Returns null for an unrecognised source type, for example one decoded from a journal
        /// value outside the enum.
        /// </summary>
        public override Type MessageType
        {
            get
            {
                switch (sourceType)
                {
                    case SourceTypes.Appointment:
                        return typeof(Connector.Messages.IAppointmentMessage);
                    case SourceTypes.Contact:
                        return typeof(Connector.Messages.IContactMessage);
                    case SourceTypes.Task:
                        return typeof(Connector.Messages.ITaskMessage);

                    default:
                        return null;
                }
            }
        }



        /// <summary>
        /// Used when restoring from a journal; the item is unusable until Deserialize sets the
        /// agent, connection and user state.
        /// </summary>
        public SuperOfficeWorkItem() { }


        public SuperOfficeWorkItem(DataAgent agent, SourceTypes sourceType, MessageAction action, UserState userState)
        {
            this.sourceType = sourceType;
            source = agent;
            connection = agent.Connection;
            this.action = action;


            this.userState = userState;

        }

        public SuperOfficeWorkItem(DataAgent agent, SourceTypes sourceType, MessageAction action, UserState userState, int appointmentId, string externalId)
            : this(agent, sourceType, action, userState)
        {
            this.appointmentId = appointmentId;
            this.externalId = externalId;
        }

        public SuperOfficeWorkItem(DataAgent agent, SourceTypes sourceType, MessageAction action, UserState userState, int personId, int contactId, int selectionId)
            : this(agent, sourceType, action, userState)
        {
            this.personId = personId;
            this.contactId = contactId;
            this.selectionId = selectionId;
        }


        /// <summary>
        /// Returns null when no mutation provider matches the source type.
        /// </summary>
        public override IMessageHandle OpenMessage()
        {
            var mutation = DetermineMutationProvider();
            if (mutation != null)
            {
                return new MessageHandle(mutation.OpenWorkItemMessage(this));
            }
            return null;
        }
        public override void Processed(IMessageHandle handle, MessageProcessingResult result)
        {
            var mutation = DetermineMutationProvider();
            if (mutation != null)
            {
                mutation.OnWorkItemProcessed(this, result);
            }
        }



        public IDataAgent Agent { get { return source; } }


        /// <summary>
        /// Uses this item's source type, not the other's, to choose the comparison; a contact item
        /// needs all three ids to match, e.g. contact 4, person 9, selection 0 matches only that
        /// same triple.
        /// </summary>
        public bool EqualsFindItem(IMessageQueueKey other)
        {
            var otherSOItem = other as SuperOfficeWorkItem;
            if (otherSOItem == null) return false;
            switch (sourceType)
            {
                case SourceTypes.Appointment:
                case SourceTypes.Task:
                    return appointmentId == otherSOItem.appointmentId;
                case SourceTypes.Contact:
                    return contactId == otherSOItem.contactId && personId == otherSOItem.personId && selectionId == otherSOItem.selectionId;
            }
            return false;
        }

        /// <summary>
        /// Compares exactly as EqualsFindItem does.
        /// </summary>
        public bool Equals(IMessageQueueKey other)
        {
            var otherSOItem = other as SuperOfficeWorkItem;
            if (otherSOItem == null) return false;
            switch (sourceType)
            {
                case SourceTypes.Appointment:
                case SourceTypes.Task:
                    return appointmentId == otherSOItem.appointmentId;
                case SourceTypes.Contact:
                    return contactId == otherSOItem.contactId && personId == otherSOItem.personId && selectionId == otherSOItem.selectionId;
            }
            return false;
        }

        /// <summary>
        /// Agrees with Equals: items equal under the rules above produce the same value, and
        /// appointment and task items hash to their appointment id alone.
        /// </summary>
        public override int GetHashCode()
        {
            switch (sourceType)
            {
                case SourceTypes.Appointment:
                case SourceTypes.Task:
                    return appointmentId;
                case SourceTypes.Contact:
                    // Each id is multiplied by the same constant, giving a long product that is
                    // truncated to int before the three are combined with XOR.
                    return (int)(contactId * 2654435761) ^ (int)(personId * 2654435761) ^ (int)(selectionId * 2654435761);
            }
            return 0;
        }

        /// <summary>
        /// Maps the source type to the processor's provider; returns null for unknown types, which
        /// callers treat as nothing to do.
        /// </summary>
        private MutationProvider DetermineMutationProvider()
        {
            var agent = (DataAgent)Agent;
            switch (sourceType)
            {
                case SourceTypes.Appointment:
                    return agent.Processor.Providers.AppointmentProvider;
                case SourceTypes.Task:
                    return agent.Processor.Providers.TaskProvider;
                case SourceTypes.Contact:
                    // A positive selection id routes the contact to the selection provider, e.g.
                    // selectionId 7 goes to SelectionProvider and 0 to ContactProvider.
                    if (selectionId > 0) return agent.Processor.Providers.SelectionProvider;
                    return agent.Processor.Providers.ContactProvider;
            }
            return null;
        }


        /// <summary>
        /// With no matching provider the item is kept as valid.
        /// </summary>
        public override bool IsMessageStillValid()
        {
            var mutation = DetermineMutationProvider();
            if (mutation != null)
            {
                return mutation.IsWorkItemStillValid(this);
            }
            return true;
        }




        /// <summary>
        /// Column order here must match the values appended in Serialize and read in Deserialize;
        /// the journal source registers these columns when it is constructed.
        /// </summary>
        public static JournalRecordColumnDescriptor[] GetSuperOfficeJournalDescriptors()
        {
            return new[]{
                JournalRecordColumnDescriptor.Build("user_id", JournalRecordColumnType.Integer),
                JournalRecordColumnDescriptor.Build("source_type", JournalRecordColumnType.Integer),
                JournalRecordColumnDescriptor.Build("appointment_id", JournalRecordColumnType.Integer),
                JournalRecordColumnDescriptor.Build("person_id", JournalRecordColumnType.Integer),
                JournalRecordColumnDescriptor.Build("contact_id", JournalRecordColumnType.Integer),
                JournalRecordColumnDescriptor.Build("selection_id", JournalRecordColumnType.Integer),
                JournalRecordColumnDescriptor.Build("external_id", JournalRecordColumnType.String),
                JournalRecordColumnDescriptor.Build("soft_delete", JournalRecordColumnType.Integer),
            };
        }


        /// <summary>
        /// Converts the work item to a journal record.
        /// </summary>
        public override JournalRecordBuilder Serialize()
        {
            var record = base.Serialize();
            // Integers are widened to long and the flag is stored as 1 or 0 to fit the Integer
            // column type; the order follows GetSuperOfficeJournalDescriptors.
            record.Extend(new object[]{ (long)userState.UserId,
                                       (long)(int)sourceType,
                                       (long)appointmentId,
                                       (long)personId,
                                       (long)contactId,
                                       (long)selectionId,
                                       externalId,
                                       (long)(softDelete ? 1 : 0)});
            return record;
        }

        /// <summary>
        /// Initializes the work item from a journalrecord.
        /// </summary>
        /// <param name="reader"></param>
        public override void Deserialize(JournalRecordReader reader)
        {
            base.Deserialize(reader);

            var journalTuple = reader.Record;
            // The reader's source must be a SuperOfficeWorkItemJournalSource; otherwise the cast
            // yields null and accessing Agent throws.
            var agent = (reader.Source as SuperOfficeWorkItemJournalSource).Agent;

            source = agent;
            connection = agent.Connection;


            // Values are read positionally, in the same order Serialize wrote them.
            var uid = (int)journalTuple.NextInteger();
            this.userState = agent.FindUser(uid);
            // A record whose user can no longer be found on the agent cannot be restored and is
            // rejected with an exception.
            if (this.userState == null) throw new ArgumentOutOfRangeException("User associated with journal record can not be located: " + uid);

            sourceType = (SourceTypes)(int)journalTuple.NextInteger();

            appointmentId = (int)journalTuple.NextInteger();
            personId = (int)journalTuple.NextInteger();
            contactId = (int)journalTuple.NextInteger();
            selectionId = (int)journalTuple.NextInteger();
            externalId = journalTuple.NextString();
            // Any non-zero value restores the flag as true.
            softDelete = journalTuple.NextInteger() != 0;
        }

        public override string ToStringIdentifier()
        {
            // Lists all ids whatever the source type, followed by the action and user id.
            return this.sourceType + " [appointmentId = " + appointmentId + ", contactId = " + contactId + ", personId = " + personId + ", selectionId = " + selectionId + "] " + "Action: " + this.action.ToString() + " User: " + userState.UserId;
        }
    }

}
