/*
 * Describes one synchronized user: mailbox identity attributes, per-type sync flags and state
 * markers, and the appointment, contact, task, selection and setting lists that belong to that
 * user. The constructor creates every list and both SyncState objects, so a freshly built instance
 * can be added to or read without null checks. The class is also its own equality comparer,
 * matching users by UserStoreId alone, so any instance can be passed to LINQ or a dictionary to
 * group or deduplicate users.
 */
namespace LorvoNo.Exchange.Synchronizer.Conv.Definition
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    public class UserDefinition : IEqualityComparer<UserDefinition>
    {
        [XmlAttribute]
        public Int32 Id { get; set; }
        [XmlAttribute]
        public Int32 AssociateId { get; set; }

        [XmlAttribute]
        public String UserStoreId { get; set; }
        [XmlAttribute]
        public String ConvertedUserStoreId { get; set; }
        [XmlAttribute]
        public String UserStoreName { get; set; }
        [XmlAttribute]
        public String ConvertedUserStoreName { get; set; }
        [XmlAttribute]
        public String EmailAddress { get; set; }
        [XmlAttribute]
        public String ConvertedEmailAddress { get; set; }
        [XmlAttribute]
        public Int32 Rank { get; set; }
        /// <summary>
        /// Lacking XmlAttribute, the two SyncState properties are written as AppointmentState and
        /// TaskState child elements that carry their counters as attributes.
        /// </summary>
        public SyncState AppointmentState { get; set; }
        public SyncState TaskState { get; set; }

        [XmlAttribute]
        public DateTime ExternalAppointmentState { get; set; }
        [XmlAttribute]
        public DateTime ExternalTaskState { get; set; }
        [XmlAttribute]
        public DateTime ExternalContactState { get; set; }

        [XmlAttribute]
        public Int32 ContactState { get; set; }

        [XmlAttribute]
        public Int32 PersonState { get; set; }

        [XmlAttribute]
        public Int32 SelectionContacts { get; set; }

        [XmlAttribute]
        public Int32 SelectionPerson { get; set; }

        [XmlAttribute]
        public Boolean SyncCalendar { get; set; }

        [XmlAttribute]
        public Boolean SyncTask { get; set; }

        [XmlAttribute]
        public Boolean SyncContact { get; set; }

        [XmlArray("Appointments"), XmlArrayItem("Appointment")]
        public List<AppointmentDefinition> Appointments { get; set; }

        [XmlArray("Contacts"), XmlArrayItem("Contact")]
        public List<ContactDefinition> Contacts { get; set; }

        [XmlArray("Tasks"), XmlArrayItem("Task")]
        public List<TaskDefinition> Tasks { get; set; }

        [XmlArray("Selections"), XmlArrayItem("Selection")]
        public List<SelectionDefinition> Selections { get; set; }

        [XmlArray("Settings"), XmlArrayItem("Setting")]
        public List<UserSettingDefinition> Settings { get; set; }

        public UserDefinition()
        {
            Appointments = new List<AppointmentDefinition>();
            Contacts = new List<ContactDefinition>();
            Tasks = new List<TaskDefinition>();
            Selections = new List<SelectionDefinition>();
            Settings = new List<UserSettingDefinition>();
            AppointmentState = new SyncState();
            TaskState = new SyncState();
        }

        /// <summary>
        /// Uses the string == operator, so the match is ordinal and case-sensitive: ids "abc" and
        /// "ABC" count as different users, while two null ids count as equal. Neither argument may
        /// be null.
        /// </summary>
        public Boolean Equals(UserDefinition x, UserDefinition y)
        {
            return x.UserStoreId == y.UserStoreId;
        }

        /// <summary>
        /// Must agree with Equals, so only UserStoreId feeds the hash; a null UserStoreId throws
        /// here.
        /// </summary>
        public Int32 GetHashCode(UserDefinition obj)
        {
            return obj.UserStoreId.GetHashCode();
        }
    }
}
