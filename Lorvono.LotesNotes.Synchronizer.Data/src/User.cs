/*
 * Holds one user's names, home mail server, mail file path and address as five string elements;
 * serialized alone, its root element is User.
 */
using System.Xml.Serialization;

namespace Lorvono.LotesNotes.Synchronizer.Data.Entities
{
    public class User
    {
        [XmlElement("FullName")]
        public string FullName { get; set; }

        [XmlElement("LotusNotesName")]
        public string LotusNotesName { get; set; }

        [XmlElement("HomeMailServer")]
        public string HomeMailServer { get; set; }

        [XmlElement("MailFilePath")]
        public string MailFilePath { get; set; }

        [XmlElement("EmailAddress")]
        public string EmailAddress { get; set; }
    }
}
