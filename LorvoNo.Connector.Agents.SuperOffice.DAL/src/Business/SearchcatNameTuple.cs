/*
 * Carries a search category's SearchCatId and Name from SearchcatNameTupleTransferObject through
 * pass-through properties, with GetDefault returning 0 and string.Empty.
 */
using System.Data.SqlClient;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    public class SearchcatNameTuple : LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.SearchcatNameTupleTransferObject
    {
        public int SearchCatId
        {
            get
            {
                return this.searchCatId;
            }
            set
            {
                this.searchCatId = value;
            }
        }
    
        /// <summary>
        /// Returns the stored reference unchanged, so it can be null if a caller set null.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
    
        /// <summary>
        /// A new instance on every call; no default object is shared.
        /// </summary>
        public static SearchcatNameTuple GetDefault()
        {
            return new SearchcatNameTuple
            {
                searchCatId = default(int), 
                name = string.Empty, 
            };
        }
    }
}
