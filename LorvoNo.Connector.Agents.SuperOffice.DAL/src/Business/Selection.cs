/*
 * Exposes a selection's fields from SelectionTransferObject as pass-through properties. The record
 * holds an owner, a group, a name, text ids, type codes, a member count and two selection ids.
 * GetDefault sets each int and short to 0, both strings to string.Empty, and every nullable field
 * to a present 0. Nothing here loads members or the selections named by LeftSelectionId and
 * RightSelectionId. Values such as MemberCount are therefore stored numbers that callers keep in
 * step with the member rows.
 */
using System;
using System.Data.SqlClient;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    public class Selection : LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.SelectionTransferObject
    {
        /// <summary>
        /// A plain int; a default object carries 0.
        /// </summary>
        public int SelectionId
        {
            get
            {
                return this.selectionId;
            }
            set
            {
                this.selectionId = value;
            }
        }
    
        public int AssociateId
        {
            get
            {
                return this.associateId;
            }
            set
            {
                this.associateId = value;
            }
        }
    
        /// <summary>
        /// Non-nullable, and independent of AssociateId; setting one does not touch the other.
        /// </summary>
        public int GroupIdx
        {
            get
            {
                return this.groupIdx;
            }
            set
            {
                this.groupIdx = value;
            }
        }
    
        /// <summary>
        /// Held as given, and not tied to SoundEx: changing Name leaves SoundEx unchanged.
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
    
        public Nullable<int> TextId
        {
            get
            {
                return this.textId;
            }
            set
            {
                this.textId = value;
            }
        }
    
        public Nullable<int> PostitTextId
        {
            get
            {
                return this.postitTextId;
            }
            set
            {
                this.postitTextId = value;
            }
        }
    
        /// <summary>
        /// Nullable short code with no decoding here. GetDefault gives 0 rather than null.
        /// </summary>
        public Nullable<short> Visibility
        {
            get
            {
                return this.visibility;
            }
            set
            {
                this.visibility = value;
            }
        }
    
        /// <summary>
        /// Nullable short like Visibility; the two are stored separately and never checked against
        /// each other.
        /// </summary>
        public Nullable<short> Seltype
        {
            get
            {
                return this.seltype;
            }
            set
            {
                this.seltype = value;
            }
        }
    
        /// <summary>
        /// int? here, while Searchcat.SearchCatId is int. A null means no value was set, which
        /// differs from the 0 that GetDefault puts here.
        /// </summary>
        public Nullable<int> SearchCatId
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
        /// Nullable short; a test on it must cover null as well as 0.
        /// </summary>
        public Nullable<short> CompanyUnique
        {
            get
            {
                return this.companyUnique;
            }
            set
            {
                this.companyUnique = value;
            }
        }
    
        public string SoundEx
        {
            get
            {
                return this.soundEx;
            }
            set
            {
                this.soundEx = value;
            }
        }
    
        public Nullable<short> Source
        {
            get
            {
                return this.source;
            }
            set
            {
                this.source = value;
            }
        }
    
        /// <summary>
        /// A stored count, not computed from any member list in this class. It changes only when a
        /// caller sets it.
        /// </summary>
        public Nullable<int> MemberCount
        {
            get
            {
                return this.memberCount;
            }
            set
            {
                this.memberCount = value;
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
        /// A short counter; incrementing it needs a cast back, and it wraps from 32767 to -32768
        /// when unchecked.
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
        /// Nullable int rather than bool; GetDefault gives a present 0.
        /// </summary>
        public Nullable<int> IncludePerson
        {
            get
            {
                return this.includePerson;
            }
            set
            {
                this.includePerson = value;
            }
        }
    
        /// <summary>
        /// A non-nullable short here, while Selectionmember.TargetTableNumber is short?. Copying
        /// from a member needs .Value or GetValueOrDefault().
        /// </summary>
        public short TargetTableNumber
        {
            get
            {
                return this.targetTableNumber;
            }
            set
            {
                this.targetTableNumber = value;
            }
        }
    
        public Nullable<short> Done
        {
            get
            {
                return this.done;
            }
            set
            {
                this.done = value;
            }
        }
    
        /// <summary>
        /// Stored as a nullable short with no decoding here. It is not checked against
        /// LeftSelectionId or RightSelectionId.
        /// </summary>
        public Nullable<short> CombinationType
        {
            get
            {
                return this.combinationType;
            }
            set
            {
                this.combinationType = value;
            }
        }
    
        /// <summary>
        /// An id only: nothing here loads or validates the selection it names. GetDefault gives 0
        /// for both LeftSelectionId and RightSelectionId.
        /// </summary>
        public Nullable<int> LeftSelectionId
        {
            get
            {
                return this.leftSelectionId;
            }
            set
            {
                this.leftSelectionId = value;
            }
        }
    
        public Nullable<int> RightSelectionId
        {
            get
            {
                return this.rightSelectionId;
            }
            set
            {
                this.rightSelectionId = value;
            }
        }
    
        /// <summary>
        /// Returns a new selection on every call. Its nullable ids, including LeftSelectionId and
        /// RightSelectionId, are a present 0, so HasValue alone does not show that a real id was
        /// set.
        /// </summary>
        public static Selection GetDefault()
        {
            return new Selection
            {
                selectionId = default(int), 
                associateId = default(int), 
                groupIdx = default(int), 
                name = string.Empty, 
                textId = new Nullable<int>(0), 
                postitTextId = new Nullable<int>(0), 
                visibility = new Nullable<short>(0), 
                seltype = new Nullable<short>(0), 
                searchCatId = new Nullable<int>(0), 
                companyUnique = new Nullable<short>(0), 
                soundEx = string.Empty, 
                source = new Nullable<short>(0), 
                memberCount = new Nullable<int>(0), 
                registered = default(int), 
                registeredAssociateId = default(int), 
                updated = default(int), 
                updatedAssociateId = default(int), 
                updatedCount = default(short), 
                includePerson = new Nullable<int>(0), 
                targetTableNumber = default(short), 
                done = new Nullable<short>(0), 
                combinationType = new Nullable<short>(0), 
                leftSelectionId = new Nullable<int>(0), 
                rightSelectionId = new Nullable<int>(0), 
            };
        }
    }
}
