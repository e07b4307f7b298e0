/*
 * Maps five columns to and from a positional object array: syncsoappId, two nullable associate
 * ids, appointmentAssociateId and appointmentId. The key is composite: the constructor binds one
 * part to syncsoappId and a second to appointmentId. GetObject and SetObject share indexes 0–4.
 * Only indexes 1 and 2 may hold DBNull.Value on the direct path.
 */
using System;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    public class SyncsoappMovedTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
    {

        protected PrimaryKey _primaryKey;

        /// <summary>Attribute mapping for syncsoappId column</summary>
        protected int syncsoappId;

        /// <summary>Attribute mapping for syncsoappAssociateId column</summary>
        protected System.Nullable<int> syncsoappAssociateId;

        /// <summary>Attribute mapping for soAssociateId column</summary>
        protected System.Nullable<int> soAssociateId;

        /// <summary>Attribute mapping for appointmentAssociateId column</summary>
        protected int appointmentAssociateId;

        /// <summary>Attribute mapping for appointmentId column</summary>
        protected int appointmentId;

        public SyncsoappMovedTupleTransferObject()
        {

            // The key parts are ordered syncsoappId first and appointmentId second. This differs
            // from the column order, where appointmentId is at index 4. Each setter unboxes with
            // (int), so both parts need boxed ints.
            _primaryKey = new PrimaryKey(
                new PrimaryKeyValue(0, typeof(int), delegate () { return this.syncsoappId; }, delegate (object value) { this.syncsoappId = (int)value; }) ,
                new PrimaryKeyValue(0, typeof(int), delegate () { return this.appointmentId; }, delegate (object value) { this.appointmentId = (int)value; })
            );
        }

        PrimaryKey IPrimaryKeyAccessor.GetID()
        {
            return _primaryKey;
        }

        void IPrimaryKeyAccessor.SetID(PrimaryKey key)
        {
            // Keeps the composite key instance bound to this object's fields and takes only its
            // Values. A null key throws NullReferenceException.
            _primaryKey.Values = key.Values;
        }

        object[] ITransferObject.GetObject()
        {
            // appointmentAssociateId and appointmentId are non-nullable, so a new instance writes
            // 0 for them rather than DBNull.Value.
            return new object[] {
                this.syncsoappId,
                this.syncsoappAssociateId == null ? (object)DBNull.Value : this.syncsoappAssociateId.Value,
                this.soAssociateId == null ? (object)DBNull.Value : this.soAssociateId.Value,
                this.appointmentAssociateId,
                this.appointmentId,
            };
        }

        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
        {
            if (typeConverter == null)
            {
                this.syncsoappId = (int)values[0];
                // DBNull.Value becomes null here and at index 2; otherwise a boxed int is
                // required.
                this.syncsoappAssociateId = (System.Nullable<int>)(values[1] == DBNull.Value ? null : values[1]);
                this.soAssociateId = (System.Nullable<int>)(values[2] == DBNull.Value ? null : values[2]);
                // Indexes 0, 3 and 4 must hold boxed ints. DBNull.Value at any of them throws
                // InvalidCastException.
                this.appointmentAssociateId = (int)values[3];
                this.appointmentId = (int)values[4];
            }
            else
            {
                // On the converter path each result is cast to int or Nullable<int>. A null
                // returned for index 0, 3 or 4 throws NullReferenceException.
                this.syncsoappId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
                this.syncsoappAssociateId = (System.Nullable<int>)typeConverter.ConvertSetValue(values[1], typeof(System.Nullable<int>));
                this.soAssociateId = (System.Nullable<int>)typeConverter.ConvertSetValue(values[2], typeof(System.Nullable<int>));
                this.appointmentAssociateId = (int)typeConverter.ConvertSetValue(values[3], typeof(int));
                this.appointmentId = (int)typeConverter.ConvertSetValue(values[4], typeof(int));
            }

        }
    }
}
