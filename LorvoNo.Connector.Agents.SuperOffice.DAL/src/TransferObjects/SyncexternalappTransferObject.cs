using System;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>
    /// Carries one calendar-sync row of 21 columns. The times and lastModificationTime are kept as
    /// strings, and startdate, enddate and updateddate as ints, exactly as the array supplies them.
    /// </summary>
    public class SyncexternalappTransferObject : ITransferObject, IPrimaryKeyAccessor
    {

        /// <summary>
        /// Bound in the constructor to the syncexternalappId field through delegates.
        /// </summary>
        protected PrimaryKey _primaryKey;

        /// <summary>Attribute mapping for syncexternalappId column</summary>
        protected int syncexternalappId;

        /// <summary>Attribute mapping for associateId column</summary>
        protected System.Nullable<int> associateId;

        /// <summary>Attribute mapping for appointmentId column</summary>
        protected System.Nullable<int> appointmentId;

        /// <summary>Attribute mapping for contactId column</summary>
        protected System.Nullable<int> contactId;

        /// <summary>Attribute mapping for personId column</summary>
        protected System.Nullable<int> personId;

        /// <summary>Attribute mapping for doBy column</summary>
        protected System.Nullable<int> doBy;

        /// <summary>Attribute mapping for externalId column</summary>
        protected string externalId;

        /// <summary>Attribute mapping for subject column</summary>
        protected string subject;

        /// <summary>Attribute mapping for location column</summary>
        protected string location;

        /// <summary>Attribute mapping for startTime column</summary>
        protected string startTime;

        /// <summary>Attribute mapping for endTime column</summary>
        protected string endTime;

        /// <summary>Attribute mapping for sensitivity column</summary>
        protected System.Nullable<int> sensitivity;

        /// <summary>Attribute mapping for reminderSet column</summary>
        protected System.Nullable<int> reminderSet;

        /// <summary>Attribute mapping for lastModificationTime column</summary>
        protected string lastModificationTime;

        /// <summary>Attribute mapping for type column</summary>
        protected System.Nullable<int> type;

        /// <summary>Attribute mapping for allday column</summary>
        protected System.Nullable<int> allday;

        /// <summary>Attribute mapping for recurring column</summary>
        protected System.Nullable<int> recurring;

        /// <summary>Attribute mapping for startdate column</summary>
        protected System.Nullable<int> startdate;

        /// <summary>Attribute mapping for enddate column</summary>
        protected System.Nullable<int> enddate;

        /// <summary>Attribute mapping for busystatus column</summary>
        protected System.Nullable<int> busystatus;

        /// <summary>Attribute mapping for updateddate column</summary>
        protected System.Nullable<int> updateddate;

        /// <summary>
        /// Single int key part at position 0, which reads and writes syncexternalappId live.
        /// </summary>
        public SyncexternalappTransferObject()
        {

            _primaryKey = new PrimaryKey(
                new PrimaryKeyValue(0, typeof(int), delegate () { return this.syncexternalappId; }, delegate (object value) { this.syncexternalappId = (int)value; })
            );
        }

        PrimaryKey IPrimaryKeyAccessor.GetID()
        {
            return _primaryKey;
        }

        /// <summary>
        /// Writes the values of a key passed in into syncexternalappId through this object's key.
        /// </summary>
        void IPrimaryKeyAccessor.SetID(PrimaryKey key)
        {
            _primaryKey.Values = key.Values;
        }

        /// <summary>
        /// Only syncexternalappId is written as-is. Every other null field, string or int, becomes
        /// DBNull.Value at its index, from 1 to 20.
        /// </summary>
        object[] ITransferObject.GetObject()
        {
            return new object[] {
                this.syncexternalappId,
                this.associateId == null ? (object)DBNull.Value : this.associateId.Value,
                this.appointmentId == null ? (object)DBNull.Value : this.appointmentId.Value,
                this.contactId == null ? (object)DBNull.Value : this.contactId.Value,
                this.personId == null ? (object)DBNull.Value : this.personId.Value,
                this.doBy == null ? (object)DBNull.Value : this.doBy.Value,
                this.externalId == null ? (object)DBNull.Value : this.externalId,
                this.subject == null ? (object)DBNull.Value : this.subject,
                this.location == null ? (object)DBNull.Value : this.location,
                this.startTime == null ? (object)DBNull.Value : this.startTime,
                this.endTime == null ? (object)DBNull.Value : this.endTime,
                this.sensitivity == null ? (object)DBNull.Value : this.sensitivity.Value,
                this.reminderSet == null ? (object)DBNull.Value : this.reminderSet.Value,
                this.lastModificationTime == null ? (object)DBNull.Value : this.lastModificationTime,
                this.type == null ? (object)DBNull.Value : this.type.Value,
                this.allday == null ? (object)DBNull.Value : this.allday.Value,
                this.recurring == null ? (object)DBNull.Value : this.recurring.Value,
                this.startdate == null ? (object)DBNull.Value : this.startdate.Value,
                this.enddate == null ? (object)DBNull.Value : this.enddate.Value,
                this.busystatus == null ? (object)DBNull.Value : this.busystatus.Value,
                this.updateddate == null ? (object)DBNull.Value : this.updateddate.Value,
            };
        }

        /// <summary>
        /// This method converts numeric columns with Convert.ToInt32 and casts string columns
        /// directly, whatever is passed as typeConverter. DBNull is accepted for the nullable ones.
        /// </summary>
        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
        {
                // The key column must be numeric. DBNull throws
                // InvalidCastException.
                this.syncexternalappId = Convert.ToInt32(values[0]);
                this.associateId = values[1] == DBNull.Value ? (System.Nullable<int>)null : Convert.ToInt32(values[1]);
                this.appointmentId = values[2] == DBNull.Value ? (System.Nullable<int>)null : Convert.ToInt32(values[2]);
                this.contactId = values[3] == DBNull.Value ? (System.Nullable<int>)null : Convert.ToInt32(values[3]);
                this.personId = values[4] == DBNull.Value ? (System.Nullable<int>)null : Convert.ToInt32(values[4]);
                this.doBy = values[5] == DBNull.Value ? (System.Nullable<int>)null : Convert.ToInt32(values[5]);
                this.externalId = (string)(values[6] == DBNull.Value ? null : values[6]);
                this.subject = (string)(values[7] == DBNull.Value ? null : values[7]);
                this.location = (string)(values[8] == DBNull.Value ? null : values[8]);
                this.startTime = (string)(values[9] == DBNull.Value ? null : values[9]);
                this.endTime = (string)(values[10] == DBNull.Value ? null : values[10]);
                this.sensitivity = values[11] == DBNull.Value ? (System.Nullable<int>)null : Convert.ToInt32(values[11]);
                this.reminderSet = values[12] == DBNull.Value ? (System.Nullable<int>)null : Convert.ToInt32(values[12]);
                this.lastModificationTime = (string)(values[13] == DBNull.Value ? null : values[13]);
                this.type = values[14] == DBNull.Value ? (System.Nullable<int>)null : Convert.ToInt32(values[14]);
                this.allday = values[15] == DBNull.Value ? (System.Nullable<int>)null : Convert.ToInt32(values[15]);
                this.recurring = values[16] == DBNull.Value ? (System.Nullable<int>)null : Convert.ToInt32(values[16]);
                this.startdate = values[17] == DBNull.Value ? (System.Nullable<int>)null : Convert.ToInt32(values[17]);
                this.enddate = values[18] == DBNull.Value ? (System.Nullable<int>)null : Convert.ToInt32(values[18]);
                this.busystatus = values[19] == DBNull.Value ? (System.Nullable<int>)null : Convert.ToInt32(values[19]);
                this.updateddate = values[20] == DBNull.Value ? (System.Nullable<int>)null : Convert.ToInt32(values[20]);
        }
    }
}
