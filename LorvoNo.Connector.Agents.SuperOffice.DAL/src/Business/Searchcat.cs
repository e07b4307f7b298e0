/*
 * Presents a search category's fields from SearchcatTransferObject through pass-through
 * properties. GetDefault gives the ids, dates and counter 0, both strings string.Empty, and the
 * nullable Rank and Deleted a present 0. No property validates or orders anything, so a rank is
 * only a stored number here.
 */
using System;
using System.Data.SqlClient;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    public class Searchcat : LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.SearchcatTransferObject
    {
        /// <summary>
        /// A plain int, unlike Selection.SearchCatId, which is int?. Assigning from a Selection
        /// needs .Value or GetValueOrDefault().
        /// </summary>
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
        /// Nullable short, so null and 0 differ. Sorting by Rank has to decide where null values
        /// go.
        /// </summary>
        public Nullable<short> Rank
        {
            get
            {
                return this.rank;
            }
            set
            {
                this.rank = value;
            }
        }
    
        /// <summary>
        /// Returned as stored; null is possible if a caller assigns it, even though GetDefault uses
        /// string.Empty.
        /// </summary>
        public string Tooltip
        {
            get
            {
                return this.tooltip;
            }
            set
            {
                this.tooltip = value;
            }
        }
    
        /// <summary>
        /// A nullable short rather than a bool. A test on it has to handle null as well as 0 and
        /// nonzero values.
        /// </summary>
        public Nullable<short> Deleted
        {
            get
            {
                return this.deleted;
            }
            set
            {
                this.deleted = value;
            }
        }
    
        public int Registered
        {
            get
            {
                return this.registered;
            }
            set
            {
                this.registered = value;
            }
        }
    
        public int RegisteredAssociateId
        {
            get
            {
                return this.registeredAssociateId;
            }
            set
            {
                this.registeredAssociateId = value;
            }
        }
    
        public int Updated
        {
            get
            {
                return this.updated;
            }
            set
            {
                this.updated = value;
            }
        }
    
        public int UpdatedAssociateId
        {
            get
            {
                return this.updatedAssociateId;
            }
            set
            {
                this.updatedAssociateId = value;
            }
        }
    
        /// <summary>
        /// A short, so an increment written back needs a cast and wraps past 32767 in an unchecked
        /// context.
        /// </summary>
        public short UpdatedCount
        {
            get
            {
                return this.updatedCount;
            }
            set
            {
                this.updatedCount = value;
            }
        }
    
        /// <summary>
        /// Each call builds a new object, and Rank and Deleted come out with HasValue true and
        /// Value 0.
        /// </summary>
        public static Searchcat GetDefault()
        {
            return new Searchcat
            {
                searchCatId = default(int), 
                name = string.Empty, 
                rank = new Nullable<short>(0), 
                tooltip = string.Empty, 
                deleted = new Nullable<short>(0), 
                registered = default(int), 
                registeredAssociateId = default(int), 
                updated = default(int), 
                updatedAssociateId = default(int), 
                updatedCount = default(short), 
            };
        }
    }
}
