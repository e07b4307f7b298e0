/*
 * Holds one task's ids, due and modification dates, recurrence value and hash strings as XML
 * attributes, stored as Task elements in a UserDefinition's Tasks list.
 */
namespace LorvoNo.Exchange.Synchronizer.Conv.Definition
{
    using System;
    using System.Xml.Serialization;

    public class TaskDefinition
    {
        [XmlAttribute]
        public Int32 Id { get; set; }
        [XmlAttribute]
        public Int32 SoAssociateId { get; set; }
        [XmlAttribute]
        public Int32 AppointmentId { get; set; }
        [XmlAttribute]
        public Int32 ContactId { get; set; }
        [XmlAttribute]
        public Int32 PersonId { get; set; }
        [XmlAttribute]
        public DateTime DoBy { get; set; }
        /// <summary>
        /// Null string attributes are left out when written and read back as null, so an unset
        /// ExternalId does not round-trip as an empty string.
        /// </summary>
        [XmlAttribute]
        public String ExternalId { get; set; }
        [XmlAttribute]
        public String ConvertedExternalId { get; set; }
        [XmlAttribute]
        public String ExternalInstanceId { get; set; }
        [XmlAttribute]
        public DateTime LastModifiedDate { get; set; }
        [XmlAttribute]
        public Int32 Recurring { get; set; }
        [XmlAttribute]
        public Int32 UpdatedDate { get; set; }
        [XmlAttribute]
        public String ExternalHash { get; set; }
        [XmlAttribute]
        public String InternalHash { get; set; }
    }
}
