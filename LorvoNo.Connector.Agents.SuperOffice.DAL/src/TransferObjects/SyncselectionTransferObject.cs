/*
 * Converts one row of a ten-column table, made of an int key, five nullable int ids and four
 * strings, to and from a positional object array. GetObject writes the fields in column order and
 * uses DBNull.Value for null ones. SetObject reads indexes 0–9 back, either by direct casts or
 * through a converter. The key has one part, syncselectionId, which is read and written through
 * delegates bound to this instance.
 */
using System;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    public class SyncselectionTransferObject : ITransferObject, IPrimaryKeyAccessor
    {

        protected PrimaryKey _primaryKey;

        /// <summary>Attribute mapping for syncselectionId column</summary>
        protected int syncselectionId;

        /// <summary>Attribute mapping for selectionmemberId column</summary>
        protected System.Nullable<int> selectionmemberId;

        /// <summary>Attribute mapping for selectionId column</summary>
        protected System.Nullable<int> selectionId;

        /// <summary>Attribute mapping for contactId column</summary>
        protected System.Nullable<int> contactId;

        /// <summary>Attribute mapping for personId column</summary>
        protected System.Nullable<int> personId;

        /// <summary>Attribute mapping for associateId column</summary>
        protected System.Nullable<int> associateId;

        /// <summary>Attribute mapping for externalId column</summary>
        protected string externalId;

        /// <summary>Attribute mapping for externalInstanceId column</summary>
        protected string externalInstanceId;

        /// <summary>Attribute mapping for externalHash column</summary>
        protected string externalHash;

        /// <summary>Attribute mapping for internalHash column</summary>
        protected string internalHash;

        public SyncselectionTransferObject()
        {

            // The setter unboxes with (int), so the key accepts only a boxed int.
            _primaryKey = new PrimaryKey(
                new PrimaryKeyValue(0, typeof(int), delegate () { return this.syncselectionId; }, delegate (object value) { this.syncselectionId = (int)value; })
            );
        }

        PrimaryKey IPrimaryKeyAccessor.GetID()
        {
            // Returns the live key object, whose getter reflects the current syncselectionId.
            return _primaryKey;
        }

        void IPrimaryKeyAccessor.SetID(PrimaryKey key)
        {
            // Copies Values into the existing key instead of replacing it, so the delegates stay
            // bound to this instance. A null key throws NullReferenceException.
            _primaryKey.Values = key.Values;
        }

        object[] ITransferObject.GetObject()
        {
            // Index 0 is always a boxed int, even 0 on a new instance. Indexes 1 to 9 become
            // DBNull.Value whenever their field is null.
            return new object[] {
                this.syncselectionId,
                this.selectionmemberId == null ? (object)DBNull.Value : this.selectionmemberId.Value,
                this.selectionId == null ? (object)DBNull.Value : this.selectionId.Value,
                this.contactId == null ? (object)DBNull.Value : this.contactId.Value,
                this.personId == null ? (object)DBNull.Value : this.personId.Value,
                this.associateId == null ? (object)DBNull.Value : this.associateId.Value,
                this.externalId == null ? (object)DBNull.Value : this.externalId,
                this.externalInstanceId == null ? (object)DBNull.Value : this.externalInstanceId,
                this.externalHash == null ? (object)DBNull.Value : this.externalHash,
                this.internalHash == null ? (object)DBNull.Value : this.internalHash,
            };
        }

        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
        {
            // On the direct path every column except syncselectionId is nullable, so only index 0
            // rejects DBNull.Value. All other values must be boxed as exactly int or string.
            if (typeConverter == null)
            {
                // Throws InvalidCastException for DBNull.Value or for any boxed type other than
                // int, such as a long 7L.
                this.syncselectionId = (int)values[0];
                // A boxed int 5 gives selectionmemberId 5, and DBNull.Value gives null. The same
                // holds for indexes 2 to 5.
                this.selectionmemberId = (System.Nullable<int>)(values[1] == DBNull.Value ? null : values[1]);
                this.selectionId = (System.Nullable<int>)(values[2] == DBNull.Value ? null : values[2]);
                this.contactId = (System.Nullable<int>)(values[3] == DBNull.Value ? null : values[3]);
                this.personId = (System.Nullable<int>)(values[4] == DBNull.Value ? null : values[4]);
                this.associateId = (System.Nullable<int>)(values[5] == DBNull.Value ? null : values[5]);
                // Strings at indexes 6 to 9 come back as null from DBNull.Value and go out again
                // as DBNull.Value, so a database null survives a round trip.
                this.externalId = (string)(values[6] == DBNull.Value ? null : values[6]);
                this.externalInstanceId = (string)(values[7] == DBNull.Value ? null : values[7]);
                this.externalHash = (string)(values[8] == DBNull.Value ? null : values[8]);
                this.internalHash = (string)(values[9] == DBNull.Value ? null : values[9]);
            }
            else
            {
                // The converter decides how each raw value becomes int, Nullable<int> or string,
                // and only the casts after it are checked here. A null returned for index 0 throws
                // NullReferenceException on the unboxing cast.
                this.syncselectionId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
                this.selectionmemberId = (System.Nullable<int>)typeConverter.ConvertSetValue(values[1], typeof(System.Nullable<int>));
                this.selectionId = (System.Nullable<int>)typeConverter.ConvertSetValue(values[2], typeof(System.Nullable<int>));
                this.contactId = (System.Nullable<int>)typeConverter.ConvertSetValue(values[3], typeof(System.Nullable<int>));
                this.personId = (System.Nullable<int>)typeConverter.ConvertSetValue(values[4], typeof(System.Nullable<int>));
                this.associateId = (System.Nullable<int>)typeConverter.ConvertSetValue(values[5], typeof(System.Nullable<int>));
                this.externalId = (string)typeConverter.ConvertSetValue(values[6], typeof(string));
                this.externalInstanceId = (string)typeConverter.ConvertSetValue(values[7], typeof(string));
                this.externalHash = (string)typeConverter.ConvertSetValue(values[8], typeof(string));
                this.internalHash = (string)typeConverter.ConvertSetValue(values[9], typeof(string));
            }

        }
    }
}
