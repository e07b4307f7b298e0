/*
 * Defines the message envelope serialized under the root element SONO: source, id, transaction
 * number, type and status around a SonoData payload. XmlSerializerHelper can turn a transaction
 * into text and back. GetActionName reads the payload part that matches TransactionType. The
 * remaining classes are the nested payload parts; several keep a string for XML and expose a typed
 * enum view next to it.
 */
using Alnerix.Common.Utils;
using Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Lorvono.LotesNotes.Synchronizer.Data.Entities
{
    [XmlRoot("SONO")]
    public class SonoTransaction
    {

        [XmlElement("Source")]
        public SourceType Source { get; set; }

        [XmlElement("SONOID")]
        public string SonoId { get; set; }

        [XmlElement("TransactionNumber")]
        public string TransactionNumber { get; set; }

        [XmlElement("TransactionType")]
        public TransactionType TransactionType { get; set; }

        [XmlElement("Status")]
        public string Status { get; set; }

        [XmlElement("Data")]
        public SonoData Data { get; set; }
                
        [XmlIgnore]
        public StatusType StatusType 
        {
            get { return (StatusType)System.Enum.Parse(typeof(StatusType), this.Status, true); }
            set { this.Status = value.ToString(); }
        }
                
        #region Constructors

        /// <summary>
        /// XmlSerializer calls this constructor too, so a deserialized transaction with no Data
        /// element still holds an empty SonoData rather than null.
        /// </summary>
        public SonoTransaction()
        {
            Data = new SonoData();
        }

        #endregion

        /// <summary>
        /// Expects Data.ActionType to hold a valid name for Action transactions and Data.Calendar
        /// to be set for Calendar transactions, since neither is checked here. For any other
        /// TransactionType, or a null Data, it returns "unknown".
        /// </summary>
        public string GetActionName()
        {
            if (this.Data != null)
            {
                if (this.TransactionType == TransactionType.Action)
                    return this.Data.ActionTypeType.ToString();
                else if (this.TransactionType == TransactionType.Calendar)
                    return this.Data.Calendar.CalendarType.ToString();
            }
            return "unknown";
        }
    }

    #region Entities


    /// <summary>
    /// Links one record's id on one side to its id on the other side, for a given user.
    /// </summary>
    public class AssignDominoUNID
    {
        [XmlElement("SOUserId")]
        public string SOUserId { get; set; }

        [XmlElement("DominoUserName")]
        public string DominoUserName { get; set; }

        [XmlElement("DominoUNID")]
        public string DominoUNID { get; set; }	

        [XmlElement("SOUNID")]
        public string SOUNID { get; set; }	
    }
    
    /// <summary>
    /// Every setting is a string, including day counts, ports and log levels, so callers parse
    /// them; a missing element stays null.
    /// </summary>
    public class ServerConfig
    {
        [XmlElement("Url_SOConnector")]
        public string Url_SOConnector { get; set; }

        [XmlElement("Url_DomToSO")]
        public string Url_DomToSO { get; set; }

        [XmlElement("DTC_LogLevel")]
        public string DTC_LogLevel { get; set; }

        [XmlElement("DomToSo_LogLevel")]
        public string DomToSo_LogLevel { get; set; }

        [XmlElement("SoToDom_LogLevel")]
        public string SoToDom_LogLevel { get; set; }

        [XmlElement("DTS_Sync")]
        public string DTS_Sync { get; set; }

        [XmlElement("DTS_SyncCal")]
        public string DTS_SyncCal { get; set; }

        [XmlElement("DTS_SyncTask")]
        public string DTS_SyncTask { get; set; }

        [XmlElement("DTS_SyncAlarm")]
        public string DTS_SyncAlarm { get; set; }

        [XmlElement("DTS_DaysBefore")]
        public string DTS_DaysBefore { get; set; }

        [XmlElement("DTS_DaysAfter")]
        public string DTS_DaysAfter { get; set; }

        [XmlElement("STD_Sync")]
        public string STD_Sync { get; set; }

        [XmlElement("STD_SyncCal")]
        public string STD_SyncCal { get; set; }

        [XmlElement("STD_SyncAlarm")]
        public string STD_SyncAlarm { get; set; }

        [XmlElement("STD_DaysBefore")]
        public string STD_DaysBefore { get; set; }

        [XmlElement("STD_DaysAfter")]
        public string STD_DaysAfter { get; set; }

        [XmlElement("STD_DefaultDomCalType")]
        public string STD_DefaultDomCalType { get; set; }

        [XmlElement("Port_SOConnector")]
        public string Port_SOConnector { get; set; }

        [XmlElement("Port_Domino")]
        public string Port_Domino { get; set; }

        [XmlElement("Authentication")]
        public string Authentication { get; set; }

        [XmlElement("Username")]
        public string Username { get; set; }

        [XmlElement("Password")]
        public string Password { get; set; }

        [XmlElement("Hostname_DomToSO")]
        public string Hostname_DomToSO { get; set; }

        /// <summary>
        /// The setter of AuthenticationTyped stores these member names in Authentication.
        /// </summary>
        public enum AuthenticationType
        {
            None,
            Basic,
            Session
        }

        /// <summary>
        /// Unlike the other typed views this parse is case-sensitive: "Basic" gives Basic, "basic"
        /// throws. A null or empty Authentication gives None instead of throwing.
        /// </summary>
        [XmlIgnore]
        public AuthenticationType AuthenticationTyped
        {
            get 
            {
                if (!string.IsNullOrEmpty(this.Authentication))
                    return (AuthenticationType)System.Enum.Parse(typeof(AuthenticationType), Authentication);
                return AuthenticationType.None;
            }
            set { Authentication = value.ToString(); }
        }
    }

    /// <summary>
    /// Describes a recurring series: its header ids plus one SonoRecurrenceItem per occurrence. Its
    /// id elements are named DominoId and DominoParentId, not DomId and DomParentId as in
    /// SonoCalendar, so the two XML shapes cannot be swapped.
    /// </summary>
    public class SonoRecurrence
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

        [XmlElement("DominoParentId")]
        public string DominoParentId { get; set; }

        [XmlElement("DominoId")]
        public string DominoId { get; set; }

        [XmlArray("RecurrenceItems"), XmlArrayItem("RecurrenceItem")]
        public List<SonoRecurrenceItem> RecurrenceItems { get; set; }
    }

    /// <summary>
    /// Holds the per-occurrence fields of a series, mirroring SonoCalendar's content fields;
    /// AllDayEvent is again an int that reads 0 when missing.
    /// </summary>
    public class SonoRecurrenceItem
    {
        [XmlElement("DomId")]
        public string DomId { get; set; }

        [XmlElement("DominoParentId")]
        public string DominoParentId { get; set; }

        [XmlElement("AllDayEvent")]
        public int AllDayEvent { get; set; }

        [XmlElement("OriginalDateTime")]
        public string OriginalDateTime { get; set; }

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
    }

    /// <summary>
    /// Names a user and a date range; SonoData uses this type for both ReSyncUser and Housekeeping.
    /// </summary>
    public class SonoReSyncUser
    {
        [XmlElement("DominoUserName")]
        public string DominoUserName { get; set; }

        [XmlElement("StartDateTime")]
        public string StartDateTime { get; set; }

        [XmlElement("EndDateTime")]
        public string EndDateTime { get; set; }
    }

    /// <summary>
    /// With no name given, the root element is QeueuCheckResponse when serialized alone; inside
    /// SonoData the element is named QueueCheckResponse. The three counters read 0 when missing.
    /// </summary>
    [XmlRoot()]
    public class QeueuCheckResponse
    {
        [XmlElement("QueueTotal")]
        public int QueueTotal { get; set; }

        [XmlElement("QueueUnprocessed")]
        public int QueueUnprocessed { get; set; }

        [XmlElement("QueueError")]
        public int QueueError { get; set; }
    }

    /// <summary>
    /// Keeps one named setting; which enum SettingName belongs to is decided by the caller reading
    /// it.
    /// </summary>
    public class Setting
    {
        [XmlElement("SettingName")]
        public string SettingName { get; set; }

        [XmlElement("SettingAction")]
        public SettingActionType SettingAction { get; set; }

        [XmlElement("Value")]
        public string Value { get; set; }

        /// <summary>
        /// Both views read and write the same SettingName, so setting one changes what the other
        /// parses, and reading the view of the wrong enum throws.
        /// </summary>
        [XmlIgnore]
        public ServerConfigurationSettingsType ServerSetting
        {
            get { return (ServerConfigurationSettingsType)System.Enum.Parse(typeof(ServerConfigurationSettingsType), this.SettingName, true); }
            set { this.SettingName = value.ToString(); }
        }

        [XmlIgnore]
        public UserConfigurationSettingsType UserSetting
        {
            get { return (UserConfigurationSettingsType)System.Enum.Parse(typeof(UserConfigurationSettingsType), this.SettingName, true); }
            set { this.SettingName = value.ToString(); }
        }
    }
    #endregion
}
