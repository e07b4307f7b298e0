/*
 * Moves three nullable ids, contactId, personId and associateId, between fields and a three-slot
 * object array. DBNull.Value stands for null in both directions. The class has no key columns: the
 * constructor creates an empty PrimaryKey, and SetID swaps in whatever key the caller passes.
 */
using System;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    public class SyncsoappContactsTransferObject : ITransferObject, IPrimaryKeyAccessor
    {

        protected PrimaryKey _primaryKey;

        /// <summary>Attribute mapping for contactId column</summary>
        protected System.Nullable<int> contactId;

        /// <summary>Attribute mapping for personId column</summary>
        protected System.Nullable<int> personId;

        /// <summary>Attribute mapping for associateId column</summary>
        protected System.Nullable<int> associateId;

        public SyncsoappContactsTransferObject()
        {

            // The key has no parts and no delegates, so nothing in it is tied to these fields.
            _primaryKey = new PrimaryKey();
        }

        PrimaryKey IPrimaryKeyAccessor.GetID()
        {
            return _primaryKey;
        }

        void IPrimaryKeyAccessor.SetID(PrimaryKey key)
        {
            // Replaces the reference instead of copying values, so the caller's key object becomes
            // this object's key. Passing null makes GetID return null.
            _primaryKey = key;
        }

        object[] ITransferObject.GetObject()
        {
            // Indexes are contactId 0, personId 1 and associateId 2, the same order SetObject
            // reads.
            return new object[] {
                this.contactId == null ? (object)DBNull.Value : this.contactId.Value,
                this.personId == null ? (object)DBNull.Value : this.personId.Value,
                this.associateId == null ? (object)DBNull.Value : this.associateId.Value,
            };
        }

        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
        {
            // The direct path needs a boxed int or DBNull.Value at each of indexes 0 to 2. A boxed
            // long throws InvalidCastException.
            if (typeConverter == null)
            {
                this.contactId = (System.Nullable<int>)(values[0] == DBNull.Value ? null : values[0]);
                this.personId = (System.Nullable<int>)(values[1] == DBNull.Value ? null : values[1]);
                this.associateId = (System.Nullable<int>)(values[2] == DBNull.Value ? null : values[2]);
            }
            else
            {
                // A null returned by the converter leaves the field empty, which GetObject writes
                // as DBNull.Value.
                this.contactId = (System.Nullable<int>)typeConverter.ConvertSetValue(values[0], typeof(System.Nullable<int>));
                this.personId = (System.Nullable<int>)typeConverter.ConvertSetValue(values[1], typeof(System.Nullable<int>));
                this.associateId = (System.Nullable<int>)typeConverter.ConvertSetValue(values[2], typeof(System.Nullable<int>));
            }

        }
    }
}
