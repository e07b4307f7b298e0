/*
 * Holds the payload of one transaction, where a message fills only the parts it needs and leaves
 * the rest null. XmlSerializer omits null elements and lists when writing, and leaves them null
 * when they are absent on reading. Status and ActionType travel as plain strings, with XmlIgnore'd
 * typed views that parse them case-insensitively on each read.
 */
using Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Lorvono.LotesNotes.Synchronizer.Data.Entities
{
	public class SonoData
	{
        [XmlElement("QueueCheckResponse")]
        public QeueuCheckResponse QueueCheckResponse { get; set; }
        
        [XmlElement("AssignDominoUNID")]
        public AssignDominoUNID AssignDominoUNID { get; set; }

        [XmlElement("Calendar")]
		public SonoCalendar Calendar { get; set; }

        [XmlElement("Recurrence")]
        public SonoRecurrence Recurrence { get; set; }

        /// <summary>
        /// When the list is null no Users element is written, and an input without one leaves the
        /// property null rather than empty.
        /// </summary>
        [XmlArray("Users"), XmlArrayItem("User")]
        public List<UserConfig> Users { get; set; }
        
        [XmlArray("ExcludeDbs"), XmlArrayItem("Db")]
        public List<string> ExcludeDbs { get; set; }
        
        [XmlElement("UserSearch")]
        public UserSearch UserSearch { get; set; }
        
        [XmlElement("UserSearchResult")]
        public UserSearchResult UserSearchResult { get; set; }

        [XmlElement("ServerConfig")]
        public ServerConfig ServerConfig { get; set; }

        [XmlElement("Status")]
        public string Status { get; set; }

        [XmlIgnore]
        public StatusType StatusType 
        {
            // Enum.Parse throws when Status is null or is not a member name or number, so check
            // Status before reading this view.
            get { return (StatusType)System.Enum.Parse(typeof(StatusType), this.Status, true); }
            // Writes the member name, so a value set here reads back unchanged through the getter
            // above.
            set { this.Status = value.ToString(); }
        }

        [XmlElement("ActionType")]
        public string ActionType { get; set; }

        [XmlElement("ReSyncUser")]
        public SonoReSyncUser ReSyncUser { get; set; }
        
        [XmlElement("Housekeeping")]
        public SonoReSyncUser Housekeeping { get; set; } // Same as ReSyncUser
        
        [XmlIgnore]
        public ActionType ActionTypeType
        {
            // Same parsing rules as StatusType: case is ignored, and a null or unknown ActionType
            // string throws.
            get { return (ActionType)System.Enum.Parse(typeof(ActionType), this.ActionType, true); }
            set { this.ActionType = value.ToString(); }
        }

        // Same as Resync
        [XmlElement("DominoUserName")]
        public string DominoUserName { get; set; }

        [XmlElement("StartDateTime")]
        public string StartDateTime { get; set; }

        [XmlElement("EndDateTime")]
        public string EndDateTime { get; set; }
    }
}
