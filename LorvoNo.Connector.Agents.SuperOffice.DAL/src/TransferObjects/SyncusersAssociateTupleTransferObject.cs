/*
 * Maps one 28-column row between a flat object array and typed protected fields, with positions 0
 * to 27 following the field order below. GetObject packs the fields into that array, and SetObject
 * unpacks an array laid out the same way, so the field list and both methods must keep one shared
 * order. Most null fields are written as DBNull.Value, and when no type converter is given,
 * DBNull.Value is read back as null. When a converter is given, every slot is handed to it
 * instead. The constructor binds a single Int32 key part to syncusersId, which GetID and SetID
 * expose.
 */
using System;

using CalbeNia.DAL;
using CalbeNia.DAL.Mapper;
using CalbeNia.DAL.Sql;
using CalbeNia.DAL.Data;
using CalbeNia.DAL.Filters;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>
	/// Transfer Object for a sync user joined with its associate
    /// warning: This its generated code do not care about potential naming!
	/// </summary>	
    public class SyncusersAssociateTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
    {
        /// <summary>
        /// The key object wraps delegates that read and write syncusersId, so the key always
        /// reflects this field.
        /// </summary>
        protected PrimaryKey _primaryKey;		
        /// <summary>
        /// Slot 0 and the only key column; as a plain Int32 it holds 0 until SetObject or the key
        /// setter writes it, and it can never be null.
        /// </summary>
        protected System.Int32 syncusersId;
        /// <summary>
        /// Slot 1; GetObject writes a null value as DBNull.Value and a value of 42 as a boxed Int32
        /// 42.
        /// </summary>
        protected System.Nullable<System.Int32> associateId;
        /// <summary>
        /// Slots 2 to 4 are strings; GetObject writes a null string as DBNull.Value, and the
        /// converter-free SetObject path turns DBNull.Value back into null.
        /// </summary>
        protected System.String userstoreId;
        protected System.String userstoreName;
        protected System.String emailaddress;
        /// <summary>
        /// Slots 5 to 26 are all nullable Int32 fields handled like associateId, each at the index
        /// given by its place in this list.
        /// </summary>
        protected System.Nullable<System.Int32> rank;
        protected System.Nullable<System.Int32> lsSoAppInsert;
        protected System.Nullable<System.Int32> lsSoAppUpdate;
        protected System.Nullable<System.Int32> lsSoAppMoved;
        protected System.Nullable<System.Int32> lsSoAppDelete;
        protected System.Nullable<System.Int32> lsExtAppUpdateHi;
        protected System.Nullable<System.Int32> lsExtAppUpdateLo;
        protected System.Nullable<System.Int32> lsSoTaskInsert;
        protected System.Nullable<System.Int32> lsSoTaskUpdate;
        protected System.Nullable<System.Int32> lsSoTaskMoved;
        protected System.Nullable<System.Int32> lsSoTaskDelete;
        protected System.Nullable<System.Int32> lsExtTaskUpdateHi;
        protected System.Nullable<System.Int32> lsExtTaskUpdateLo;
        protected System.Nullable<System.Int32> lsSoContacts;
        protected System.Nullable<System.Int32> lsExtContactsUpdateHi;
        protected System.Nullable<System.Int32> lsExtContactsUpdateLo;
        protected System.Nullable<System.Int32> lsSoPerson;
        protected System.Nullable<System.Int32> lsSoSelContacts;
        protected System.Nullable<System.Int32> lsSoSelPerson;
        /// <summary>
        /// These three take slots 24, 25 and 26, the last nullable Int32 slots before the closing
        /// string.
        /// </summary>
        protected System.Nullable<System.Int32> optCalendar;
        protected System.Nullable<System.Int32> optTask;
        protected System.Nullable<System.Int32> optContact;
        /// <summary>
        /// Slot 27, the last one, so an array passed to SetObject needs at least 28 entries.
        /// </summary>
        protected System.String name;		

        #region Constructor

        /// <summary>
        /// Builds the key once per instance; the fields keep their defaults, 0 for syncusersId and
        /// null for the rest, until SetObject fills them.
        /// </summary>
        public SyncusersAssociateTupleTransferObject()
        {
            // The key has one part at position 0 of type Int32; its getter delegate reads
            // syncusersId when called, and its setter casts the incoming object to Int32, so a
            // boxed value of another type such as Int64 makes the setter throw
            // InvalidCastException.
            this._primaryKey = new PrimaryKey(new PrimaryKeyValue[] { new PrimaryKeyValue(0, typeof(System.Int32), delegate { return this.syncusersId; }, delegate(object value) { this.syncusersId = (System.Int32)value; }) });		
        }

        #endregion		
		
        /// <summary>
        /// Returns the instance created in the constructor rather than a new key, so repeated calls
        /// give the same object.
        /// </summary>
        PrimaryKey IPrimaryKeyAccessor.GetID() {return this._primaryKey;}
        /// <summary>
        /// The given key's values are written into syncusersId through this object's key.
        /// </summary>
        void IPrimaryKeyAccessor.SetID(PrimaryKey key) { this._primaryKey.Values = key.Values;}				

        /// <summary>
        /// Builds a new array on every call, so a caller can change the returned array without
        /// changing this object's fields.
        /// </summary>
        object[] ITransferObject.GetObject()
        {
            // The length 28 must match the slots SetObject reads; adding a column means growing
            // this array and adding a read at the same index in both branches of SetObject.
            object[] values = new object[28];
            // The key is boxed as it is; being non-nullable, it never needs the DBNull.Value
            // substitution used below.
            values[0] = this.syncusersId; 			
            // Casting to object gives both arms of the conditional the common type object, and the
            // boxed int from .Value goes into the array.
            values[1] = this.associateId == null ? DBNull.Value : (object)this.associateId.Value; 			
            // The null-coalescing form does for strings what the conditional does for nullable
            // ints: null becomes DBNull.Value, and any other string passes through unchanged.
            values[2] = this.userstoreId ?? (object) DBNull.Value; 			
            values[3] = this.userstoreName ?? (object) DBNull.Value; 			
            values[4] = this.emailaddress ?? (object) DBNull.Value; 			
            values[5] = this.rank == null ? DBNull.Value : (object)this.rank.Value; 			
            values[6] = this.lsSoAppInsert == null ? DBNull.Value : (object)this.lsSoAppInsert.Value; 			
            values[7] = this.lsSoAppUpdate == null ? DBNull.Value : (object)this.lsSoAppUpdate.Value; 			
            values[8] = this.lsSoAppMoved == null ? DBNull.Value : (object)this.lsSoAppMoved.Value; 			
            values[9] = this.lsSoAppDelete == null ? DBNull.Value : (object)this.lsSoAppDelete.Value; 			
            values[10] = this.lsExtAppUpdateHi == null ? DBNull.Value : (object)this.lsExtAppUpdateHi.Value; 			
            values[11] = this.lsExtAppUpdateLo == null ? DBNull.Value : (object)this.lsExtAppUpdateLo.Value; 			
            values[12] = this.lsSoTaskInsert == null ? DBNull.Value : (object)this.lsSoTaskInsert.Value; 			
            values[13] = this.lsSoTaskUpdate == null ? DBNull.Value : (object)this.lsSoTaskUpdate.Value; 			
            values[14] = this.lsSoTaskMoved == null ? DBNull.Value : (object)this.lsSoTaskMoved.Value; 			
            values[15] = this.lsSoTaskDelete == null ? DBNull.Value : (object)this.lsSoTaskDelete.Value; 			
            values[16] = this.lsExtTaskUpdateHi == null ? DBNull.Value : (object)this.lsExtTaskUpdateHi.Value; 			
            values[17] = this.lsExtTaskUpdateLo == null ? DBNull.Value : (object)this.lsExtTaskUpdateLo.Value; 			
            values[18] = this.lsSoContacts == null ? DBNull.Value : (object)this.lsSoContacts.Value; 			
            values[19] = this.lsExtContactsUpdateHi == null ? DBNull.Value : (object)this.lsExtContactsUpdateHi.Value; 			
            values[20] = this.lsExtContactsUpdateLo == null ? DBNull.Value : (object)this.lsExtContactsUpdateLo.Value; 			
            values[21] = this.lsSoPerson == null ? DBNull.Value : (object)this.lsSoPerson.Value; 			
            values[22] = this.lsSoSelContacts == null ? DBNull.Value : (object)this.lsSoSelContacts.Value; 			
            values[23] = this.lsSoSelPerson == null ? DBNull.Value : (object)this.lsSoSelPerson.Value; 			
            values[24] = this.optCalendar == null ? DBNull.Value : (object)this.optCalendar.Value; 			
            values[25] = this.optTask == null ? DBNull.Value : (object)this.optTask.Value; 			
            values[26] = this.optContact == null ? DBNull.Value : (object)this.optContact.Value; 			
            values[27] = this.name; 			
            return values;
        }
        
        /// <summary>
        /// Reads the slots by the same indices GetObject writes them, and typeConverter picks
        /// between direct casts and per-slot conversion. On either path, a values array of 20
        /// entries assigns the fields for slots 0 to 19, then throws IndexOutOfRangeException at
        /// values[20], leaving those earlier fields already overwritten.
        /// </summary>
        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
        {
            // Without a converter, each slot must already hold the exact boxed field type or
            // DBNull.Value, because unboxing casts do not convert between numeric types.
            if(typeConverter == null)
            {
                // Unboxing needs a boxed Int32; DBNull.Value or a boxed Int64 in slot 0 throws
                // InvalidCastException, since this column has no null check.
                this.syncusersId = (System.Int32)values[0];					
                // DBNull.Value is mapped to null before the cast, and unboxing null to a nullable
                // Int32 gives null; so DBNull.Value yields null and a boxed 7 yields 7.
                this.associateId = (System.Nullable<System.Int32>)(values[1] == DBNull.Value ? null : values[1]);					
                // Strings use the same DBNull.Value check, then a reference cast that throws
                // InvalidCastException if the slot holds something other than a string.
                this.userstoreId = (System.String)(values[2] == DBNull.Value ? null : values[2]);					
                this.userstoreName = (System.String)(values[3] == DBNull.Value ? null : values[3]);					
                this.emailaddress = (System.String)(values[4] == DBNull.Value ? null : values[4]);					
                this.rank = (System.Nullable<System.Int32>)(values[5] == DBNull.Value ? null : values[5]);					
                this.lsSoAppInsert = (System.Nullable<System.Int32>)(values[6] == DBNull.Value ? null : values[6]);					
                this.lsSoAppUpdate = (System.Nullable<System.Int32>)(values[7] == DBNull.Value ? null : values[7]);					
                this.lsSoAppMoved = (System.Nullable<System.Int32>)(values[8] == DBNull.Value ? null : values[8]);					
                this.lsSoAppDelete = (System.Nullable<System.Int32>)(values[9] == DBNull.Value ? null : values[9]);					
                this.lsExtAppUpdateHi = (System.Nullable<System.Int32>)(values[10] == DBNull.Value ? null : values[10]);					
                this.lsExtAppUpdateLo = (System.Nullable<System.Int32>)(values[11] == DBNull.Value ? null : values[11]);					
                this.lsSoTaskInsert = (System.Nullable<System.Int32>)(values[12] == DBNull.Value ? null : values[12]);					
                this.lsSoTaskUpdate = (System.Nullable<System.Int32>)(values[13] == DBNull.Value ? null : values[13]);					
                this.lsSoTaskMoved = (System.Nullable<System.Int32>)(values[14] == DBNull.Value ? null : values[14]);					
                this.lsSoTaskDelete = (System.Nullable<System.Int32>)(values[15] == DBNull.Value ? null : values[15]);					
                this.lsExtTaskUpdateHi = (System.Nullable<System.Int32>)(values[16] == DBNull.Value ? null : values[16]);					
                this.lsExtTaskUpdateLo = (System.Nullable<System.Int32>)(values[17] == DBNull.Value ? null : values[17]);					
                this.lsSoContacts = (System.Nullable<System.Int32>)(values[18] == DBNull.Value ? null : values[18]);					
                this.lsExtContactsUpdateHi = (System.Nullable<System.Int32>)(values[19] == DBNull.Value ? null : values[19]);					
                this.lsExtContactsUpdateLo = (System.Nullable<System.Int32>)(values[20] == DBNull.Value ? null : values[20]);					
                this.lsSoPerson = (System.Nullable<System.Int32>)(values[21] == DBNull.Value ? null : values[21]);					
                this.lsSoSelContacts = (System.Nullable<System.Int32>)(values[22] == DBNull.Value ? null : values[22]);					
                this.lsSoSelPerson = (System.Nullable<System.Int32>)(values[23] == DBNull.Value ? null : values[23]);					
                this.optCalendar = (System.Nullable<System.Int32>)(values[24] == DBNull.Value ? null : values[24]);					
                this.optTask = (System.Nullable<System.Int32>)(values[25] == DBNull.Value ? null : values[25]);					
                this.optContact = (System.Nullable<System.Int32>)(values[26] == DBNull.Value ? null : values[26]);					
                // This is the last slot read; any entries after index 27 are ignored.
                this.name = (System.String)(values[27] == DBNull.Value ? null : values[27]);					
            }
            else
            {
                // Each slot and its target type go to ConvertSetValue, and the result is cast to
                // that type, so here the converter must return a boxed Int32 or the cast throws.
                this.syncusersId = (System.Int32)typeConverter.ConvertSetValue(values[0], typeof(System.Int32));
                // The cast accepts null or a boxed Int32 from the converter; on this branch,
                // turning DBNull.Value into null is left to the converter.
                this.associateId = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[1], typeof(System.Nullable<System.Int32>));
                // A null result from the converter leaves the string field null.
                this.userstoreId = (System.String)typeConverter.ConvertSetValue(values[2], typeof(System.String));
                this.userstoreName = (System.String)typeConverter.ConvertSetValue(values[3], typeof(System.String));
                this.emailaddress = (System.String)typeConverter.ConvertSetValue(values[4], typeof(System.String));
                this.rank = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[5], typeof(System.Nullable<System.Int32>));
                this.lsSoAppInsert = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[6], typeof(System.Nullable<System.Int32>));
                this.lsSoAppUpdate = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[7], typeof(System.Nullable<System.Int32>));
                this.lsSoAppMoved = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[8], typeof(System.Nullable<System.Int32>));
                this.lsSoAppDelete = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[9], typeof(System.Nullable<System.Int32>));
                this.lsExtAppUpdateHi = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[10], typeof(System.Nullable<System.Int32>));
                this.lsExtAppUpdateLo = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[11], typeof(System.Nullable<System.Int32>));
                this.lsSoTaskInsert = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[12], typeof(System.Nullable<System.Int32>));
                this.lsSoTaskUpdate = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[13], typeof(System.Nullable<System.Int32>));
                this.lsSoTaskMoved = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[14], typeof(System.Nullable<System.Int32>));
                this.lsSoTaskDelete = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[15], typeof(System.Nullable<System.Int32>));
                this.lsExtTaskUpdateHi = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[16], typeof(System.Nullable<System.Int32>));
                this.lsExtTaskUpdateLo = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[17], typeof(System.Nullable<System.Int32>));
                this.lsSoContacts = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[18], typeof(System.Nullable<System.Int32>));
                this.lsExtContactsUpdateHi = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[19], typeof(System.Nullable<System.Int32>));
                this.lsExtContactsUpdateLo = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[20], typeof(System.Nullable<System.Int32>));
                this.lsSoPerson = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[21], typeof(System.Nullable<System.Int32>));
                this.lsSoSelContacts = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[22], typeof(System.Nullable<System.Int32>));
                this.lsSoSelPerson = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[23], typeof(System.Nullable<System.Int32>));
                this.optCalendar = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[24], typeof(System.Nullable<System.Int32>));
                this.optTask = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[25], typeof(System.Nullable<System.Int32>));
                this.optContact = (System.Nullable<System.Int32>)typeConverter.ConvertSetValue(values[26], typeof(System.Nullable<System.Int32>));
                // This branch also writes fields in index order, so an exception from the
                // converter leaves the earlier fields updated and the later ones unchanged.
                this.name = (System.String)typeConverter.ConvertSetValue(values[27], typeof(System.String));
            }        
        }                                            
    }            
}
