/*
 * Wraps a single search text as the XML element SearchKey.
 */
using System.Xml.Serialization;

namespace Lorvono.LotesNotes.Synchronizer.Data.Entities
{
    public class UserSearch
    {
        [XmlElement("SearchKey")]
        public string SearchKey { get; set; }
    }
}
