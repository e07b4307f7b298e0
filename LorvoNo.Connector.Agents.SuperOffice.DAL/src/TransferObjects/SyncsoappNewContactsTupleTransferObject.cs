/*
 * Carries two nullable ints, contactId and personId, to and from a two-slot object array in that
 * order. Null becomes DBNull.Value on the way out, and DBNull.Value becomes null on the way in.
 * There are no key columns, so the key starts empty and SetID adopts the caller's key object.
 */
using System;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    public class SyncsoappNewContactsTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
    {

        protected PrimaryKey _primaryKey;

        /// <summary>Attribute mapping for contactId column</summary>
        protected System.Nullable<int> contactId;

        /// <summary>Attribute mapping for personId column</summary>
        protected System.Nullable<int> personId;

        public SyncsoappNewContactsTupleTransferObject()
        {

            _primaryKey = new PrimaryKey();
        }

        PrimaryKey IPrimaryKeyAccessor.GetID()
        {
            return _primaryKey;
        }

        void IPrimaryKeyAccessor.SetID(PrimaryKey key)
        {
            // Replaces the reference instead of copying, so later changes the caller makes to key
            // show through GetID.
            _primaryKey = key;
        }

        object[] ITransferObject.GetObject()
        {
            return new object[] {
                this.contactId == null ? (object)DBNull.Value : this.contactId.Value,
                this.personId == null ? (object)DBNull.Value : this.personId.Value,
            };
        }

        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
        {
            if (typeConverter == null)
            {
                // Without a converter, indexes 0 and 1 must hold a boxed int or DBNull.Value. A
                // boxed long throws InvalidCastException.
                this.contactId = (System.Nullable<int>)(values[0] == DBNull.Value ? null : values[0]);
                this.personId = (System.Nullable<int>)(values[1] == DBNull.Value ? null : values[1]);
            }
            else
            {
                // Each converter result is cast to Nullable<int>, so null is accepted and leaves
                // the field empty.
                this.contactId = (System.Nullable<int>)typeConverter.ConvertSetValue(values[0], typeof(System.Nullable<int>));
                this.personId = (System.Nullable<int>)typeConverter.ConvertSetValue(values[1], typeof(System.Nullable<int>));
            }

        }
    }
}
