/*
 * Carries one user's add, change or delete request with XmlSerializer attributes. Each element
 * name repeats its property name. There is one string property for each
 * ServerConfigurationSettingsType member, under the same name, so the settings part of the XML
 * mirrors that enum.
 */
using Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums;
using System.Xml.Serialization;

namespace Lorvono.LotesNotes.Synchronizer.Data.Entities
{
    public class UserConfig
    {
        /// <summary>
        /// XmlSerializer writes the enum by member name, such as AddUser; if the element is absent,
        /// the property keeps 0, which is AddUser.
        /// </summary>
        [XmlElement("UserAction")]
        public UserActionType UserAction { get; set; }

        /// <summary>
        /// SOUserId, LotusNotesName and DominoMailFilePath identify the user rather than matching a
        /// ServerConfigurationSettingsType member.
        /// </summary>
        [XmlElement("SOUserId")]
        public string SOUserId { get; set; }

        [XmlElement("LotusNotesName")]
        public string LotusNotesName { get; set; }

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

        /// <summary>
        /// Day counts stay strings, so XmlSerializer accepts any text here, and a missing element
        /// leaves null.
        /// </summary>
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

        [XmlElement("DominoMailFilePath")]
        public string DominoMailFilePath { get; set; }
    }
}
