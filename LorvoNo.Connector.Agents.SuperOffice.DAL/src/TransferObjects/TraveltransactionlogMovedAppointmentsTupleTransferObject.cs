/*
 * Holds an eleven-column row in fields and moves it between those fields and a positional object
 * array, keyed on traveltransactionlogId alone. Two Int32 associate ids travel at different
 * positions: traveltransactionlogAssociateId at index 4 and appointmentAssociateId at index 10.
 * The array must therefore be read and built in exactly that order. SetObject fills the fields by
 * cast or through the given converter. GetObject returns them, with DBNull.Value standing for a
 * null flags, applicationId or externalId.
 */
using System;

using CalbeNia.DAL;
using CalbeNia.DAL.Common;
using CalbeNia.DAL.Exceptions;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    public class TraveltransactionlogMovedAppointmentsTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
    {
        protected PrimaryKey _primaryKey;
        protected Int32 traveltransactionlogId;
        protected Int32 ttime;
        protected Int32 prevRecordId;
        protected Int16 type;
        protected Int32 traveltransactionlogAssociateId;
        protected Int16 tablenumber;
        protected Int32 recordId;
        protected Int16? flags;
        protected Int32? applicationId;
        protected string externalId;
        /// <summary>
        /// This field comes after externalId, so it is the last array entry in both GetObject and
        /// SetObject. It is non-nullable and is not part of the key.
        /// </summary>
        protected Int32 appointmentAssociateId;
    
        public TraveltransactionlogMovedAppointmentsTupleTransferObject()
        {
          _primaryKey = new PrimaryKey(
              new PrimaryKeyValue(0, typeof(int), () => { return traveltransactionlogId; }, (value) => { traveltransactionlogId = (int)value; })
          );
        }
        
        PrimaryKey IPrimaryKeyAccessor.GetID()
        {
            return _primaryKey;
        }

        void IPrimaryKeyAccessor.SetID(PrimaryKey key)
        {
            _primaryKey.Values = key.Values;
        }

        object[] ITransferObject.GetObject()
        {
            // With all nullables null and the rest zero, the result is eight zeros at indexes 0 to
            // 6 and 10, and DBNull.Value at indexes 7, 8 and 9.
            return new object[] { 
              traveltransactionlogId,
              ttime,
              prevRecordId,
              type,
              traveltransactionlogAssociateId,
              tablenumber,
              recordId,
              flags == null ? DBNull.Value : (object)flags.Value,
              applicationId == null ? DBNull.Value : (object)applicationId.Value,
              externalId ?? (object)DBNull.Value,
              appointmentAssociateId
           };
        }

        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
        {
            if(typeConverter == null)
            {
        traveltransactionlogId = (Int32)values[0];
        ttime = (Int32)values[1];
        prevRecordId = (Int32)values[2];
        // Convert.ToInt16 widens the accepted input for type and tablenumber. A boxed Int32 7
        // becomes 7, but 70000 throws OverflowException.
        type = Convert.ToInt16(values[3]);
        traveltransactionlogAssociateId = (Int32)values[4];
        tablenumber = Convert.ToInt16(values[5]);
        recordId = (Int32)values[6];
        flags = values[7] == DBNull.Value ? null : (Int16?)values[7];
        applicationId = values[8] == DBNull.Value ? null : (Int32?)values[8];
        externalId = values[9] == DBNull.Value ? null : (String)values[9];
        // This is a plain unbox, so the array must have eleven entries and index 10 must hold a
        // boxed Int32, not DBNull.Value.
        appointmentAssociateId = (Int32)values[10];
            }
            else
            { 
        traveltransactionlogId = (Int32)typeConverter.ConvertSetValue(values[0], typeof(Int32));
        ttime = (Int32)typeConverter.ConvertSetValue(values[1], typeof(Int32));
        prevRecordId = (Int32)typeConverter.ConvertSetValue(values[2], typeof(Int32));
        type = (Int16)typeConverter.ConvertSetValue(values[3], typeof(Int16));
        traveltransactionlogAssociateId = (Int32)typeConverter.ConvertSetValue(values[4], typeof(Int32));
        tablenumber = (Int16)typeConverter.ConvertSetValue(values[5], typeof(Int16));
        recordId = (Int32)typeConverter.ConvertSetValue(values[6], typeof(Int32));
        flags = (Int16?)typeConverter.ConvertSetValue(values[7], typeof(Int16?));
        applicationId = (Int32?)typeConverter.ConvertSetValue(values[8], typeof(Int32?));
        externalId = (String)typeConverter.ConvertSetValue(values[9], typeof(String));
        appointmentAssociateId = (Int32)typeConverter.ConvertSetValue(values[10], typeof(Int32));
            }
        }
    }
}
