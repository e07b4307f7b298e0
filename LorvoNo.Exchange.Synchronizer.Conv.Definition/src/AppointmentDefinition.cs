/*
 * Holds one appointment's ids, dates, type and recurrence values and hash strings as XML
 * attributes, so XmlSerializer writes it as one childless element; UserDefinition keeps these as
 * Appointment elements in its Appointments list.
 */
namespace LorvoNo.Exchange.Synchronizer.Conv.Definition
{
    using System;
    using System.Xml.Serialization;

    public class AppointmentDefinition
    {
        [XmlAttribute]
        public Int32 Id { get; set; }
        [XmlAttribute]
        public Int32 AppointmentId { get; set; }
        [XmlAttribute]
        public Int32 SoAssociateId { get; set; }
        [XmlAttribute]
        public Int32 ContactId { get; set; }
        [XmlAttribute]
        public Int32 PersonId { get; set; }
        [XmlAttribute]
        public String ExternalId { get; set; }
        [XmlAttribute]
        public String ConvertedExternalId { get; set; }
        [XmlAttribute]
        public String ExternalInstanceId { get; set; }
        /// <summary>
        /// DateTime attributes are written as xsd:dateTime text, and the exact form written depends
        /// on each value's DateTime.Kind.
        /// </summary>
        [XmlAttribute]
        public DateTime DoBy { get; set; }
        [XmlAttribute]
        public DateTime OriginalDoBy { get; set; }
        [XmlAttribute]
        public DateTime LastModifiedDate { get; set; }
        [XmlAttribute]
        public Int32 Type { get; set; }
        [XmlAttribute]
        public Int32 Recurring { get; set; }
        /// <summary>
        /// Both hashes are kept only as text here; nothing in this class computes or compares them.
        /// </summary>
        [XmlAttribute]
        public String ExternalHash { get; set; }
        [XmlAttribute]
        public String InternalHash { get; set; }
        [XmlAttribute]
        public Int32 UpdatedDate { get; set; }
    }
}
