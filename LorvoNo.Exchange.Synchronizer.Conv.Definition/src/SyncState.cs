/*
 * Holds four counters for inserted, updated, moved and deleted items; UserDefinition keeps one for
 * appointments and one for tasks.
 */
namespace LorvoNo.Exchange.Synchronizer.Conv.Definition
{
    using System;
    using System.Xml.Serialization;

    public class SyncState
    {
        [XmlAttribute]
        public Int32 Inserted { get; set; }
        [XmlAttribute]
        public Int32 Updated { get; set; }
        [XmlAttribute]
        public Int32 Moved { get; set; }
        [XmlAttribute]
        public Int32 Deleted { get; set; }
    }
}
