/*
 * Holds a thirteen-column row in fields and moves it between those fields and a positional object
 * array. The primary key has two parts, traveltransactionlogId and appointmentId. SetObject fills
 * values[0] through values[12], either by cast or through the given converter. GetObject returns
 * the fields in that order, using DBNull.Value for a null flags, applicationId, appointmentType or
 * doBy. The key's getters return the two id fields that SetObject fills from indexes 0 and 9.
 */
using System;

using CalbeNia.DAL;
using CalbeNia.DAL.Common;
using CalbeNia.DAL.Exceptions;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    public class TraveltransactionlogNewAppointmentsTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
    {
        protected PrimaryKey _primaryKey;
        protected Int32 traveltransactionlogId;
        protected Int32 ttime;
        protected Int32 prevRecordId;
        protected Int16 traveltransactionlogType;
        protected Int32 traveltransactionlogAssociateId;
        protected Int16 tablenumber;
        protected Int32 recordId;
        protected Int16? flags;
        protected Int32? applicationId;
        /// <summary>
        /// This field is non-nullable and part of the key, so DBNull.Value at index 9 makes the
        /// plain cast in SetObject throw.
        /// </summary>
        protected Int32 appointmentId;
        protected Int16? appointmentType;
        protected Int32 appointmentAssociateId;
        protected Int32? doBy;
    
        public TraveltransactionlogNewAppointmentsTupleTransferObject()
        {
          // The key's parts follow this order, traveltransactionlogId then appointmentId, while in
          // the row arrays they sit at indexes 0 and 9.
          _primaryKey = new PrimaryKey(
              new PrimaryKeyValue(0, typeof(int), () => { return traveltransactionlogId; }, (value) => { traveltransactionlogId = (int)value; }),
              new PrimaryKeyValue(0, typeof(int), () => { return appointmentId; }, (value) => { appointmentId = (int)value; })
          );
        }
        
        PrimaryKey IPrimaryKeyAccessor.GetID()
        {
            return _primaryKey;
        }

        void IPrimaryKeyAccessor.SetID(PrimaryKey key)
        {
            // The given key's values are written into the two fields through this object's key.
            _primaryKey.Values = key.Values;
        }

        object[] ITransferObject.GetObject()
        {
            // Index order must match SetObject. For example, appointmentId 42 with doBy null gives
            // 42 at index 9 and DBNull.Value at index 12.
            return new object[] { 
              traveltransactionlogId,
              ttime,
              prevRecordId,
              traveltransactionlogType,
              traveltransactionlogAssociateId,
              tablenumber,
              recordId,
              flags == null ? DBNull.Value : (object)flags.Value,
              applicationId == null ? DBNull.Value : (object)applicationId.Value,
              appointmentId,
              appointmentType == null ? DBNull.Value : (object)appointmentType.Value,
              appointmentAssociateId,
              doBy == null ? DBNull.Value : (object)doBy.Value
           };
        }

        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
        {
            if(typeConverter == null)
            {
        traveltransactionlogId = (Int32)values[0];
        ttime = (Int32)values[1];
        prevRecordId = (Int32)values[2];
        // Convert.ToInt16 lets type and tablenumber arrive as any convertible number, so a boxed
        // Int32 2 yields 2. Out-of-range input throws OverflowException.
        traveltransactionlogType = Convert.ToInt16(values[3]);
        traveltransactionlogAssociateId = (Int32)values[4];
        tablenumber = Convert.ToInt16(values[5]);
        recordId = (Int32)values[6];
        flags = values[7] == DBNull.Value ? null : (Int16?)values[7];
        applicationId = values[8] == DBNull.Value ? null : (Int32?)values[8];
        appointmentId = (Int32)values[9];
        // DBNull.Value and a C# null both give null. Any other value must already be a boxed Int16
        // for the nullable unbox to work.
        appointmentType = values[10] == DBNull.Value ? null : (Int16?)values[10];
        appointmentAssociateId = (Int32)values[11];
        doBy = values[12] == DBNull.Value ? null : (Int32?)values[12];
            }
            else
            { 
        // Each value is passed with its field's target type, including the nullable types at
        // indexes 7, 8, 10 and 12. The returned object is then cast to that type.
        traveltransactionlogId = (Int32)typeConverter.ConvertSetValue(values[0], typeof(Int32));
        ttime = (Int32)typeConverter.ConvertSetValue(values[1], typeof(Int32));
        prevRecordId = (Int32)typeConverter.ConvertSetValue(values[2], typeof(Int32));
        traveltransactionlogType = (Int16)typeConverter.ConvertSetValue(values[3], typeof(Int16));
        traveltransactionlogAssociateId = (Int32)typeConverter.ConvertSetValue(values[4], typeof(Int32));
        tablenumber = (Int16)typeConverter.ConvertSetValue(values[5], typeof(Int16));
        recordId = (Int32)typeConverter.ConvertSetValue(values[6], typeof(Int32));
        flags = (Int16?)typeConverter.ConvertSetValue(values[7], typeof(Int16?));
        applicationId = (Int32?)typeConverter.ConvertSetValue(values[8], typeof(Int32?));
        appointmentId = (Int32)typeConverter.ConvertSetValue(values[9], typeof(Int32));
        appointmentType = (Int16?)typeConverter.ConvertSetValue(values[10], typeof(Int16?));
        appointmentAssociateId = (Int32)typeConverter.ConvertSetValue(values[11], typeof(Int32));
        doBy = (Int32?)typeConverter.ConvertSetValue(values[12], typeof(Int32?));
            }
        }
    }
}
