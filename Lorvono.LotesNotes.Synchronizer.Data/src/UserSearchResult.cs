/*
 * Serializes matches as a Users element with one User element per entry.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Lorvono.LotesNotes.Synchronizer.Data.Entities
{
    public class UserSearchResult
    {
        [XmlArray("Users"), XmlArrayItem("User")]
        public List<User> Users { get; set; }
    }
}
