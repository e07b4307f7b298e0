/*
 * Holds one calendar entry as flat XML elements, one per property, for XmlSerializer to write and
 * read. Each entry carries ids from both sides (SOId, DomId and their parents). All dates and most
 * flags are kept as raw strings, so serialization neither parses nor checks their format.
 */
using Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums;
using System.Xml.Serialization;

namespace Lorvono.LotesNotes.Synchronizer.Data.Entities
{
    public class SonoCalendar: IAppointment
    {
        [XmlElement("UpdateType")]
        public UpdateType UpdateType { get; set; }

        [XmlElement("CalendarType")]
        public CalendarType CalendarType { get; set; }

        [XmlElement("SOUserId")]
        public string SOUserId { get; set; }

        [XmlElement("DominoUserName")]
        public string DominoUserName { get; set; }

        [XmlElement("SOId")]
        public string SOId { get; set; }

        [XmlElement("SOParentId")]
        public string SOParentId { get; set; }

        [XmlElement("DomId")]
        public string DomId { get; set; }

        [XmlElement("DomParentId")]
        public string DomParentId { get; set; }

        [XmlElement("OriginalDateTime")]
        public string OriginalDateTime { get; set; }

        /// <summary>
        /// The only numeric flag in the entry: a missing element leaves it 0, while text that is
        /// not an integer makes deserialization throw.
        /// </summary>
        [XmlElement("AllDayEvent")]
        public int AllDayEvent { get; set; }
        
        [XmlElement("StartDateTime")]
        public string StartDateTime { get; set; }
        
        [XmlElement("EndDateTime")]
        public string EndDateTime { get; set; }
        
        [XmlElement("Title")]
        public string Title { get; set; }
        
        [XmlElement("Body")]
        public string Body { get; set; }
        
        [XmlElement("Location")]
        public string Location { get; set; }
        
        [XmlElement("AlarmDateTime")]
        public string AlarmDateTime { get; set; }
        
        [XmlElement("Private")]
        public string Private { get; set; }
        
        [XmlElement("Completed")]     
        public string Completed { get; set; }
        
        [XmlElement("CompletedDateTime")]     
        public string CompletedDateTime { get; set; }
        
        [XmlElement("FreeTime")]
        public string FreeTime { get; set; }
        
        /// <summary>
        /// SonoRecurrenceItem has no matching element, so this value exists only on single calendar
        /// entries.
        /// </summary>
        [XmlElement("ForceUpdateOnDateTime")]
        public string ForceUpdateOnDateTime { get; set; }
    }
}
