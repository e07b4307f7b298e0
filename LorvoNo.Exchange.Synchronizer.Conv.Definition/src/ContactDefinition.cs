/*
 * Holds one contact's ids, update counters, modification time and hash strings as XML attributes,
 * stored as Contact elements in a UserDefinition's Contacts list.
 */
namespace LorvoNo.Exchange.Synchronizer.Conv.Definition
{
    using System;
    using System.Xml.Serialization;

    public class ContactDefinition
    {
        [XmlAttribute]
        public Int32 Id { get; set; }

        [XmlAttribute]
        public String ExternalId { get; set; }
        [XmlAttribute]
        public String ConvertedExternalId { get; set; }
        [XmlAttribute]
        public String ExternalInstanceId { get; set; }

        [XmlAttribute]
        public Int32 ContactId { get; set; }

        [XmlAttribute]
        public Int32 PersonId { get; set; }

        /// <summary>
        /// Integer attributes missing from the XML stay at 0 after deserialization, so a zero count
        /// cannot be told apart from an absent one.
        /// </summary>
        [XmlAttribute]
        public Int32 ContactUpdatedCount { get; set; }

        [XmlAttribute]
        public Int32 PersonUpdatedCount { get; set; }

        [XmlAttribute]
        public DateTime LastModificationTime { get; set; }

        [XmlAttribute]
        public String ExternalHash { get; set; }

        [XmlAttribute]
        public String InternalHash { get; set; }
    }
}
