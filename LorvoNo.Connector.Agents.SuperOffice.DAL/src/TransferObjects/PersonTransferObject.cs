/*
 * Maps a 55-column record between a flat object array and typed fields, for a data layer that
 * works through ITransferObject and IPrimaryKeyAccessor. GetObject emits the columns in a fixed
 * order and SetObject reads them back by the same indices, so both methods and whatever fills or
 * consumes the array must agree on that order. The key is a single int value wrapped around
 * personId by getter and setter delegates, so the constructor, GetID, SetID and SetObject all meet
 * in that one field. GetObject turns most null strings and empty nullables into DBNull.Value, and
 * SetObject's converter-free path turns DBNull.Value back into null.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects {
    /// <summary>
    /// Field order below matches the array order of GetObject and SetObject; a new column needs a
    /// field, a GetObject entry and a SetObject assignment at the same index in both branches.
    /// </summary>
    public class PersonTransferObject : ITransferObject, IPrimaryKeyAccessor {
        /// <summary>
        /// Built once in the constructor; no method here replaces it, and SetID only swaps its
        /// Values.
        /// </summary>
        protected PrimaryKey _primaryKey;
        /// <summary>
        /// Index 0 of the value array and the only key column; written both by SetObject and by the
        /// key's setter delegate.
        /// </summary>
        protected int personId;
        protected int contactId;
        protected Int16 rank;
        protected string lastname;
        protected string firstname;
        protected string mrmrs;
        protected string title;
        /// <summary>
        /// Nullable value-type fields such as this one become DBNull.Value in GetObject when empty,
        /// while the plain Int16 and Int32 fields are always emitted as numbers.
        /// </summary>
        protected Int32? textId;
        protected Int32? positionIdx;
        protected Int16? yearOfBirth;
        protected Int16? monthOfBirth;
        protected Int16? dayOfBirth;
        protected Int16? phonePresent;
        protected Int32? userdefId;
        protected Int32 registered;
        protected Int32 registeredAssociateId;
        protected Int32 updated;
        protected Int32 updatedAssociateId;
        protected string personNumber;
        protected string kanalname;
        protected string kanafname;
        protected string post1;
        protected string post2;
        protected string post3;
        protected Int16? usepersonaddress;
        protected string middleName;
        protected Int16? source;
        protected Int16? nomailing;
        protected Int32 countryId;
        protected Int32? userdef2Id;
        protected Int16? retired;
        protected Int16? activeInterests;
        protected Int16 updatedCount;
        protected Int32? associateId;
        protected Int32? groupId;
        protected string salutation;
        protected string department;
        protected string initials;
        protected Int16? gender;
        protected Int32 businessIdx;
        protected Int32 categoryIdx;
        protected Int32? tzLocationId;
        protected Int16? sentInfo;
        protected Int16? showContactTickets;
        protected Int32? ticketPriorityId;
        protected Int32? supportLanguageId;
        protected Int32? supportAssociateId;
        protected Int32? dbiAgentId;
        protected string dbiKey;
        protected Int32? dbiLastSyncronized;
        protected Int32? dbiLastModified;
        protected Int16? blockEmarketing;
        protected Int32? activeErpLinks;
        protected Int32? deletedDate;
        protected Int32? timeZoneId;

        /// <summary>
        /// Builds the key with one PrimaryKeyValue at position 0 of type int; the lambdas capture
        /// this, so the getter returns personId as it is at call time, not the 0 it holds at
        /// construction.
        /// </summary>
        public PersonTransferObject() {
            this._primaryKey = new PrimaryKey(new PrimaryKeyValue[] {
                    new PrimaryKeyValue(0, typeof(int), () => this.personId, delegate (object value) {
                        // The setter unboxes straight to int, so a value boxed as Int16 or long
                        // throws InvalidCastException rather than being converted.
                        this.personId = (int)value;
                    })
                }
            );
        }

        /// <summary>
        /// Returns the key built in the constructor, whose getter delegate reads personId.
        /// </summary>
        PrimaryKey IPrimaryKeyAccessor.GetID() {
            return _primaryKey;
        }

        /// <summary>
        /// The new key's values are written through the delegates bound to personId, so the key
        /// keeps tracking this object's field.
        /// </summary>
        void IPrimaryKeyAccessor.SetID(PrimaryKey key) {
            // Only the Values of key are taken and the key object passed in is not kept; a null
            // key throws NullReferenceException here.
            _primaryKey.Values = key.Values;
        }

        /// <summary>
        /// Builds the row in column order 0 to 54: value-type fields are boxed as they are, and the
        /// ?? on nullable and string fields puts DBNull.Value where the field is null, so textId
        /// null gives DBNull.Value at index 7 while textId 7 gives a boxed Int32 7.
        /// </summary>
        object[] ITransferObject.GetObject() {
            return new object[]{
personId
, contactId
, rank
, lastname ?? (object) DBNull.Value
, firstname
, mrmrs ?? (object) DBNull.Value
, title ?? (object) DBNull.Value
, textId ?? (object) DBNull.Value
, positionIdx ?? (object) DBNull.Value
, yearOfBirth ?? (object) DBNull.Value
, monthOfBirth ?? (object) DBNull.Value
, dayOfBirth ?? (object) DBNull.Value
, phonePresent ?? (object) DBNull.Value
, userdefId ?? (object) DBNull.Value
, registered
, registeredAssociateId
, updated
, updatedAssociateId
, personNumber ?? (object) DBNull.Value
, kanalname ?? (object) DBNull.Value
, kanafname ?? (object) DBNull.Value
, post1 ?? (object) DBNull.Value
, post2 ?? (object) DBNull.Value
, post3 ?? (object) DBNull.Value
, usepersonaddress ?? (object) DBNull.Value
, middleName ?? (object) DBNull.Value
, source ?? (object) DBNull.Value
, nomailing ?? (object) DBNull.Value
, countryId
, userdef2Id ?? (object) DBNull.Value
, retired ?? (object) DBNull.Value
, activeInterests ?? (object) DBNull.Value
, updatedCount
, associateId ?? (object) DBNull.Value
, groupId ?? (object) DBNull.Value
, salutation ?? (object) DBNull.Value
, department ?? (object) DBNull.Value
, initials ?? (object) DBNull.Value
, gender ?? (object) DBNull.Value
, businessIdx
, categoryIdx
, tzLocationId ?? (object) DBNull.Value
, sentInfo ?? (object) DBNull.Value
, showContactTickets ?? (object) DBNull.Value
, ticketPriorityId ?? (object) DBNull.Value
, supportLanguageId ?? (object) DBNull.Value
, supportAssociateId ?? (object) DBNull.Value
, dbiAgentId ?? (object) DBNull.Value
, dbiKey ?? (object) DBNull.Value
, dbiLastSyncronized ?? (object) DBNull.Value
, dbiLastModified ?? (object) DBNull.Value
, blockEmarketing ?? (object) DBNull.Value
, activeErpLinks ?? (object) DBNull.Value
, deletedDate ?? (object) DBNull.Value
, timeZoneId ?? (object) DBNull.Value
};
        }

        /// <summary>
        /// Reads values[0] to values[54] into the fields in order; a shorter array throws
        /// IndexOutOfRangeException partway, leaving the fields before the failing index already
        /// overwritten. The key is not touched, since its getter delegate reads personId directly.
        /// </summary>
        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values) {
            // With a converter, each raw value is handed over with its target type and the result
            // is cast to that type, so the converter must return exactly that boxed type, Int16
            // rather than Int32 for rank, or the cast throws InvalidCastException.
            if (typeConverter != null) {
personId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
contactId = (int)typeConverter.ConvertSetValue(values[1], typeof(int));
rank = (Int16)typeConverter.ConvertSetValue(values[2], typeof(Int16));
lastname = (string)typeConverter.ConvertSetValue(values[3], typeof(string));
firstname = (string)typeConverter.ConvertSetValue(values[4], typeof(string));
mrmrs = (string)typeConverter.ConvertSetValue(values[5], typeof(string));
title = (string)typeConverter.ConvertSetValue(values[6], typeof(string));
// The Int32? cast accepts a null result from the converter, whereas the (int) casts above throw
// NullReferenceException when the converter returns null.
textId = (Int32?)typeConverter.ConvertSetValue(values[7], typeof(Int32?));
positionIdx = (Int32?)typeConverter.ConvertSetValue(values[8], typeof(Int32?));
yearOfBirth = (Int16?)typeConverter.ConvertSetValue(values[9], typeof(Int16?));
monthOfBirth = (Int16?)typeConverter.ConvertSetValue(values[10], typeof(Int16?));
dayOfBirth = (Int16?)typeConverter.ConvertSetValue(values[11], typeof(Int16?));
phonePresent = (Int16?)typeConverter.ConvertSetValue(values[12], typeof(Int16?));
userdefId = (Int32?)typeConverter.ConvertSetValue(values[13], typeof(Int32?));
registered = (int)typeConverter.ConvertSetValue(values[14], typeof(int));
registeredAssociateId = (int)typeConverter.ConvertSetValue(values[15], typeof(int));
updated = (int)typeConverter.ConvertSetValue(values[16], typeof(int));
updatedAssociateId = (int)typeConverter.ConvertSetValue(values[17], typeof(int));
personNumber = (string)typeConverter.ConvertSetValue(values[18], typeof(string));
kanalname = (string)typeConverter.ConvertSetValue(values[19], typeof(string));
kanafname = (string)typeConverter.ConvertSetValue(values[20], typeof(string));
post1 = (string)typeConverter.ConvertSetValue(values[21], typeof(string));
post2 = (string)typeConverter.ConvertSetValue(values[22], typeof(string));
post3 = (string)typeConverter.ConvertSetValue(values[23], typeof(string));
usepersonaddress = (Int16?)typeConverter.ConvertSetValue(values[24], typeof(Int16?));
middleName = (string)typeConverter.ConvertSetValue(values[25], typeof(string));
source = (Int16?)typeConverter.ConvertSetValue(values[26], typeof(Int16?));
nomailing = (Int16?)typeConverter.ConvertSetValue(values[27], typeof(Int16?));
countryId = (int)typeConverter.ConvertSetValue(values[28], typeof(int));
userdef2Id = (Int32?)typeConverter.ConvertSetValue(values[29], typeof(Int32?));
retired = (Int16?)typeConverter.ConvertSetValue(values[30], typeof(Int16?));
activeInterests = (Int16?)typeConverter.ConvertSetValue(values[31], typeof(Int16?));
updatedCount = (Int16)typeConverter.ConvertSetValue(values[32], typeof(Int16));
associateId = (Int32?)typeConverter.ConvertSetValue(values[33], typeof(Int32?));
groupId = (Int32?)typeConverter.ConvertSetValue(values[34], typeof(Int32?));
salutation = (string)typeConverter.ConvertSetValue(values[35], typeof(string));
department = (string)typeConverter.ConvertSetValue(values[36], typeof(string));
initials = (string)typeConverter.ConvertSetValue(values[37], typeof(string));
gender = (Int16?)typeConverter.ConvertSetValue(values[38], typeof(Int16?));
businessIdx = (int)typeConverter.ConvertSetValue(values[39], typeof(int));
categoryIdx = (int)typeConverter.ConvertSetValue(values[40], typeof(int));
tzLocationId = (Int32?)typeConverter.ConvertSetValue(values[41], typeof(Int32?));
sentInfo = (Int16?)typeConverter.ConvertSetValue(values[42], typeof(Int16?));
showContactTickets = (Int16?)typeConverter.ConvertSetValue(values[43], typeof(Int16?));
ticketPriorityId = (Int32?)typeConverter.ConvertSetValue(values[44], typeof(Int32?));
supportLanguageId = (Int32?)typeConverter.ConvertSetValue(values[45], typeof(Int32?));
supportAssociateId = (Int32?)typeConverter.ConvertSetValue(values[46], typeof(Int32?));
dbiAgentId = (Int32?)typeConverter.ConvertSetValue(values[47], typeof(Int32?));
dbiKey = (string)typeConverter.ConvertSetValue(values[48], typeof(string));
dbiLastSyncronized = (Int32?)typeConverter.ConvertSetValue(values[49], typeof(Int32?));
dbiLastModified = (Int32?)typeConverter.ConvertSetValue(values[50], typeof(Int32?));
blockEmarketing = (Int16?)typeConverter.ConvertSetValue(values[51], typeof(Int16?));
activeErpLinks = (Int32?)typeConverter.ConvertSetValue(values[52], typeof(Int32?));
deletedDate = (Int32?)typeConverter.ConvertSetValue(values[53], typeof(Int32?));
timeZoneId = (Int32?)typeConverter.ConvertSetValue(values[54], typeof(Int32?));
            } else {
// Without a converter the array must already hold the exact CLR types: (int) unboxing throws
// InvalidCastException for a boxed long or short and for DBNull.Value, so these non-nullable int
// columns can never arrive as NULL on this path.
personId = (int)values[0];
contactId = (int)values[1];
// rank goes through Convert.ToInt16 instead of unboxing, so any numeric type is accepted: a boxed
// Int32 3 becomes 3, while 40000 throws OverflowException and DBNull.Value throws
// InvalidCastException.
rank = Convert.ToInt16(values[2]);
// DBNull.Value is a singleton, so this reference comparison detects it; any other value is cast to
// string, and a non-string throws InvalidCastException.
lastname = (string)(values[3] == DBNull.Value ? null : values[3]);
firstname = (string)(values[4] == DBNull.Value ? null : values[4]);
mrmrs = (string)(values[5] == DBNull.Value ? null : values[5]);
title = (string)(values[6] == DBNull.Value ? null : values[6]);
// Unboxing to Int32? needs a boxed Int32 or null; a boxed Int16 7, for example, throws
// InvalidCastException instead of becoming 7.
textId = (Int32?)(values[7] == DBNull.Value ? null : values[7]);
positionIdx = (Int32?)(values[8] == DBNull.Value ? null : values[8]);
// The Int16? fields need the value boxed as Int16: a boxed Int32 here throws, even though rank at
// index 2 would accept it through Convert.
yearOfBirth = (Int16?)(values[9] == DBNull.Value ? null : values[9]);
monthOfBirth = (Int16?)(values[10] == DBNull.Value ? null : values[10]);
dayOfBirth = (Int16?)(values[11] == DBNull.Value ? null : values[11]);
phonePresent = (Int16?)(values[12] == DBNull.Value ? null : values[12]);
userdefId = (Int32?)(values[13] == DBNull.Value ? null : values[13]);
registered = (int)values[14];
registeredAssociateId = (int)values[15];
updated = (int)values[16];
updatedAssociateId = (int)values[17];
personNumber = (string)(values[18] == DBNull.Value ? null : values[18]);
kanalname = (string)(values[19] == DBNull.Value ? null : values[19]);
kanafname = (string)(values[20] == DBNull.Value ? null : values[20]);
post1 = (string)(values[21] == DBNull.Value ? null : values[21]);
post2 = (string)(values[22] == DBNull.Value ? null : values[22]);
post3 = (string)(values[23] == DBNull.Value ? null : values[23]);
usepersonaddress = (Int16?)(values[24] == DBNull.Value ? null : values[24]);
middleName = (string)(values[25] == DBNull.Value ? null : values[25]);
source = (Int16?)(values[26] == DBNull.Value ? null : values[26]);
nomailing = (Int16?)(values[27] == DBNull.Value ? null : values[27]);
countryId = (int)values[28];
userdef2Id = (Int32?)(values[29] == DBNull.Value ? null : values[29]);
retired = (Int16?)(values[30] == DBNull.Value ? null : values[30]);
activeInterests = (Int16?)(values[31] == DBNull.Value ? null : values[31]);
// Like rank, updatedCount is converted rather than unboxed; these two are the only fields read
// through Convert.ToInt16.
updatedCount = Convert.ToInt16(values[32]);
associateId = (Int32?)(values[33] == DBNull.Value ? null : values[33]);
groupId = (Int32?)(values[34] == DBNull.Value ? null : values[34]);
salutation = (string)(values[35] == DBNull.Value ? null : values[35]);
department = (string)(values[36] == DBNull.Value ? null : values[36]);
initials = (string)(values[37] == DBNull.Value ? null : values[37]);
gender = (Int16?)(values[38] == DBNull.Value ? null : values[38]);
businessIdx = (int)values[39];
categoryIdx = (int)values[40];
tzLocationId = (Int32?)(values[41] == DBNull.Value ? null : values[41]);
sentInfo = (Int16?)(values[42] == DBNull.Value ? null : values[42]);
showContactTickets = (Int16?)(values[43] == DBNull.Value ? null : values[43]);
ticketPriorityId = (Int32?)(values[44] == DBNull.Value ? null : values[44]);
supportLanguageId = (Int32?)(values[45] == DBNull.Value ? null : values[45]);
supportAssociateId = (Int32?)(values[46] == DBNull.Value ? null : values[46]);
dbiAgentId = (Int32?)(values[47] == DBNull.Value ? null : values[47]);
dbiKey = (string)(values[48] == DBNull.Value ? null : values[48]);
dbiLastSyncronized = (Int32?)(values[49] == DBNull.Value ? null : values[49]);
dbiLastModified = (Int32?)(values[50] == DBNull.Value ? null : values[50]);
blockEmarketing = (Int16?)(values[51] == DBNull.Value ? null : values[51]);
activeErpLinks = (Int32?)(values[52] == DBNull.Value ? null : values[52]);
deletedDate = (Int32?)(values[53] == DBNull.Value ? null : values[53]);
// Index 54 is the last one read; any further items in values are ignored.
timeZoneId = (Int32?)(values[54] == DBNull.Value ? null : values[54]);
            } 
        }
    }
}
