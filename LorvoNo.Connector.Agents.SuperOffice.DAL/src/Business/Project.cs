/*
 * Wraps a project record's fields, which are inherited from ProjectTransferObject, in public
 * get/set properties that read or write one field each, with no check, conversion or side effect.
 * GetDefault is the one place that fills every field at once. It lists the same fields as the
 * properties, in the same order, and gives ints and shorts 0, strings string.Empty, and every
 * nullable field a present 0 rather than null. When a property is added, giving it a matching line
 * in GetDefault keeps a default object free of null strings.
 */
using System;
using System.Data.SqlClient;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>
    /// Only accessors and a factory are added here; the storage is the base's fields. Renaming a
    /// base field breaks the matching property at compile time rather than at run time.
    /// </summary>
    public class Project : LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects.ProjectTransferObject
    {
        /// <summary>
        /// A plain int, so it can never be null; an object from GetDefault reports 0 here.
        /// </summary>
        public int ProjectId
        {
            get
            {
                return this.projectId;
            }
            set
            {
                this.projectId = value;
            }
        }
    
        /// <summary>
        /// Returns the stored reference unchanged. GetDefault gives string.Empty, but a caller may
        /// still assign null, and the getter then returns null.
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
    
        public string ProjectNumber
        {
            get
            {
                return this.projectNumber;
            }
            set
            {
                this.projectNumber = value;
            }
        }
    
        /// <summary>
        /// Non-nullable, unlike StatusIdx below; GetDefault gives 0.
        /// </summary>
        public int TypeIdx
        {
            get
            {
                return this.typeIdx;
            }
            set
            {
                this.typeIdx = value;
            }
        }
    
        /// <summary>
        /// Nullable, so null and 0 are distinct states. GetDefault picks 0, so
        /// GetDefault().StatusIdx.HasValue is true and its Value is 0.
        /// </summary>
        public Nullable<int> StatusIdx
        {
            get
            {
                return this.statusIdx;
            }
            set
            {
                this.statusIdx = value;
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
        /// Reading .Value on a null int? throws InvalidOperationException. Use HasValue or
        /// GetValueOrDefault() for objects that did not come from GetDefault.
        /// </summary>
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
    
        /// <summary>
        /// Kept as a plain int rather than a DateTime. The property converts nothing, so any
        /// reading of the number as a date is left to callers.
        /// </summary>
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
    
        /// <summary>
        /// Same int storage as Registered, with no link between the two. Setting one never touches
        /// the other.
        /// </summary>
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
    
        public Nullable<int> UserdefId
        {
            get
            {
                return this.userdefId;
            }
            set
            {
                this.userdefId = value;
            }
        }
    
        /// <summary>
        /// Held as given. Nothing here derives it from Name, so changing Name leaves SoundEx as it
        /// was.
        /// </summary>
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
    
        /// <summary>
        /// Nullable short; a present value lies between -32768 and 32767.
        /// </summary>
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
    
        public Nullable<int> Userdef2Id
        {
            get
            {
                return this.userdef2Id;
            }
            set
            {
                this.userdef2Id = value;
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
        /// A non-nullable short. In C#, UpdatedCount + 1 is an int, so writing an increment back
        /// needs a cast. In an unchecked context, (short)(32767 + 1) becomes -32768.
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
    
        public Nullable<int> GroupId
        {
            get
            {
                return this.groupId;
            }
            set
            {
                this.groupId = value;
            }
        }
    
        public Nullable<int> TzLocationId
        {
            get
            {
                return this.tzLocationId;
            }
            set
            {
                this.tzLocationId = value;
            }
        }
    
        public Nullable<int> ActiveLinks
        {
            get
            {
                return this.activeLinks;
            }
            set
            {
                this.activeLinks = value;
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
        /// Nullable, unlike the int Registered and Updated fields; GetDefault gives 0 here, not
        /// null.
        /// </summary>
        public Nullable<int> EndDate
        {
            get
            {
                return this.endDate;
            }
            set
            {
                this.endDate = value;
            }
        }
    
        /// <summary>
        /// Independent of NmdAppointmentId below; setting either one leaves the other unchanged.
        /// </summary>
        public Nullable<int> NextMilestoneDate
        {
            get
            {
                return this.nextMilestoneDate;
            }
            set
            {
                this.nextMilestoneDate = value;
            }
        }
    
        public Nullable<int> NmdAppointmentId
        {
            get
            {
                return this.nmdAppointmentId;
            }
            set
            {
                this.nmdAppointmentId = value;
            }
        }
    
        /// <summary>
        /// Separate from ActiveLinks; neither property updates the other.
        /// </summary>
        public Nullable<int> ActiveErpLinks
        {
            get
            {
                return this.activeErpLinks;
            }
            set
            {
                this.activeErpLinks = value;
            }
        }
    
        public Nullable<int> TimeZoneId
        {
            get
            {
                return this.timeZoneId;
            }
            set
            {
                this.timeZoneId = value;
            }
        }
    
        /// <summary>
        /// Builds a new instance on each call, so a caller may change the result without affecting
        /// later defaults. Fields are assigned directly in the initializer; with these pass-through
        /// setters the outcome is the same as using the properties.
        /// </summary>
        public static Project GetDefault()
        {
            // new Nullable<int>(0) has HasValue true. To mark a nullable field as absent, a caller
            // must set it to null after this returns.
            return new Project
            {
                projectId = default(int), 
                name = string.Empty, 
                projectNumber = string.Empty, 
                typeIdx = default(int), 
                statusIdx = new Nullable<int>(0), 
                associateId = default(int), 
                textId = new Nullable<int>(0), 
                registered = default(int), 
                registeredAssociateId = default(int), 
                updated = default(int), 
                updatedAssociateId = default(int), 
                userdefId = new Nullable<int>(0), 
                soundEx = string.Empty, 
                source = new Nullable<short>(0), 
                userdef2Id = new Nullable<int>(0), 
                postitTextId = new Nullable<int>(0), 
                updatedCount = default(short), 
                groupId = new Nullable<int>(0), 
                tzLocationId = new Nullable<int>(0), 
                activeLinks = new Nullable<int>(0), 
                done = new Nullable<short>(0), 
                endDate = new Nullable<int>(0), 
                nextMilestoneDate = new Nullable<int>(0), 
                nmdAppointmentId = new Nullable<int>(0), 
                activeErpLinks = new Nullable<int>(0), 
                timeZoneId = new Nullable<int>(0), 
            };
        }
    }
}
