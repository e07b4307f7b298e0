/*
 * Holds one selection entry linking selection, member, contact and person ids to external ids and
 * hash strings; UserDefinition keeps these as Selection elements in its Selections list.
 */
namespace LorvoNo.Exchange.Synchronizer.Conv.Definition
{
    using System;
    using System.Xml.Serialization;

    public class SelectionDefinition
    {
        [XmlAttribute]
        public Int32 Id { get; set; }
        [XmlAttribute]
        public Int32 SelectionId { get; set; }
        [XmlAttribute]
        public Int32 SelectionMemberId { get; set; }
        [XmlAttribute]
        public Int32 ContactId { get; set; }
        [XmlAttribute]
        public Int32 PersonId { get; set; }
        [XmlAttribute]
        public String ExternalId { get; set; }
        [XmlAttribute]
        public String ConvertedExternalId { get; set; }
        /// <summary>
        /// Named ExternalInstance, unlike ExternalInstanceId on the other definitions, and it
        /// serializes under exactly this attribute name.
        /// </summary>
        [XmlAttribute]
        public String ExternalInstance { get; set; }
        [XmlAttribute]
        public String ExternalHash { get; set; }
        [XmlAttribute]
        public String InternalHash { get; set; }
    }
}
