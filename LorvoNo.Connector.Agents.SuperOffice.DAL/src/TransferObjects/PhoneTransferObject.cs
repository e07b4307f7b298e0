/*
 * Maps a 17-column record between a flat object array and typed fields, using a single int key
 * wrapped around phoneId by getter and setter delegates. GetObject emits the columns in a fixed
 * order and SetObject reads them back by the same indices, so a new column needs a field and a
 * matching index in both methods.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects {
    public class PhoneTransferObject : ITransferObject, IPrimaryKeyAccessor {
        protected PrimaryKey _primaryKey;
        protected int phoneId;
        protected int ownerId;
        protected Int16 ptypeIdx;
        protected string phoneValue;
        protected Int16? rank;
        protected string description;
        protected Int32 registered;
        protected Int32 registeredAssociateId;
        protected Int32 updated;
        protected Int32 updatedAssociateId;
        protected Int16 updatedCount;
        protected Int32? validFrom;
        protected Int32? validTo;
        protected string searchPhoneNumber;
        protected int searchPhone;
        protected string phoneNumber;
        protected string strippedPhoneNumber;

        public PhoneTransferObject() {
            this._primaryKey = new PrimaryKey(new PrimaryKeyValue[] {
                    new PrimaryKeyValue(0, typeof(int), () => this.phoneId, delegate (object value) {
                        this.phoneId = (int)value;
                    })
                }
            );
        }

        PrimaryKey IPrimaryKeyAccessor.GetID() {
            return _primaryKey;
        }

        void IPrimaryKeyAccessor.SetID(PrimaryKey key) {
            _primaryKey.Values = key.Values;
        }

        /// <summary>
        /// Of the string and nullable fields, only rank, description, validFrom, validTo and
        /// searchPhoneNumber pass through ?? DBNull.Value; the others are boxed as they are, so a
        /// null in them stays null in the array.
        /// </summary>
        object[] ITransferObject.GetObject() {
            return new object[]{
phoneId
, ownerId
, ptypeIdx
, phoneValue
, rank ?? (object) DBNull.Value
, description ?? (object) DBNull.Value
, registered
, registeredAssociateId
, updated
, updatedAssociateId
, updatedCount
, validFrom ?? (object) DBNull.Value
, validTo ?? (object) DBNull.Value
, searchPhoneNumber ?? (object) DBNull.Value
, searchPhone
, phoneNumber
, strippedPhoneNumber
};
        }

        /// <summary>
        /// Fills the fields from values[0] to values[16] in order; a shorter array throws
        /// IndexOutOfRangeException partway, with the earlier fields already set and the key
        /// untouched.
        /// </summary>
        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values) {
            // The converter result is cast to the requested type, so it must return exactly that
            // boxed type, and may return null only for the Int32?, Int16? and string targets.
            if (typeConverter != null) {
phoneId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
ownerId = (int)typeConverter.ConvertSetValue(values[1], typeof(int));
ptypeIdx = (Int16)typeConverter.ConvertSetValue(values[2], typeof(Int16));
phoneValue = (string)typeConverter.ConvertSetValue(values[3], typeof(string));
rank = (Int16?)typeConverter.ConvertSetValue(values[4], typeof(Int16?));
description = (string)typeConverter.ConvertSetValue(values[5], typeof(string));
registered = (int)typeConverter.ConvertSetValue(values[6], typeof(int));
registeredAssociateId = (int)typeConverter.ConvertSetValue(values[7], typeof(int));
updated = (int)typeConverter.ConvertSetValue(values[8], typeof(int));
updatedAssociateId = (int)typeConverter.ConvertSetValue(values[9], typeof(int));
updatedCount = (Int16)typeConverter.ConvertSetValue(values[10], typeof(Int16));
validFrom = (Int32?)typeConverter.ConvertSetValue(values[11], typeof(Int32?));
validTo = (Int32?)typeConverter.ConvertSetValue(values[12], typeof(Int32?));
searchPhoneNumber = (string)typeConverter.ConvertSetValue(values[13], typeof(string));
searchPhone = (int)typeConverter.ConvertSetValue(values[14], typeof(int));
phoneNumber = (string)typeConverter.ConvertSetValue(values[15], typeof(string));
strippedPhoneNumber = (string)typeConverter.ConvertSetValue(values[16], typeof(string));
            } else {
phoneId = (int)values[0];
ownerId = (int)values[1];
// ptypeIdx and updatedCount are the only fields read through Convert.ToInt16, so they accept any
// boxed numeric type within Int16 range; a boxed Int32 2, for example, gives 2.
ptypeIdx = Convert.ToInt16(values[2]);
// String and nullable columns map DBNull.Value to null by reference comparison with the singleton;
// any other value must already be the exact target type or the cast throws.
phoneValue = (string)(values[3] == DBNull.Value ? null : values[3]);
rank = (Int16?)(values[4] == DBNull.Value ? null : values[4]);
description = (string)(values[5] == DBNull.Value ? null : values[5]);
registered = (int)values[6];
registeredAssociateId = (int)values[7];
updated = (int)values[8];
updatedAssociateId = (int)values[9];
updatedCount = Convert.ToInt16(values[10]);
validFrom = (Int32?)(values[11] == DBNull.Value ? null : values[11]);
validTo = (Int32?)(values[12] == DBNull.Value ? null : values[12]);
searchPhoneNumber = (string)(values[13] == DBNull.Value ? null : values[13]);
// searchPhone is unboxed with (int), so DBNull.Value or a boxed Int16 throws InvalidCastException.
searchPhone = (int)values[14];
phoneNumber = (string)(values[15] == DBNull.Value ? null : values[15]);
strippedPhoneNumber = (string)(values[16] == DBNull.Value ? null : values[16]);
            } 
        }
    }
}
