/*
 * Holds one ten-column row as fields and copies it to and from a positional object array, with
 * traveltransactionlogId as the single primary-key column. SetObject fills the fields from
 * values[0] through values[9], either by direct casts or through the given type converter.
 * GetObject returns them in the same order, turning a null flags, applicationId or externalId into
 * DBNull.Value. Before any SetObject call, GetObject yields seven zeros followed by three
 * DBNull.Value entries.
 */
using System;

using CalbeNia.DAL;
using CalbeNia.DAL.Common;
using CalbeNia.DAL.Exceptions;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    public class TraveltransactionlogDeletedAppointmentsTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
    {
        protected PrimaryKey _primaryKey;
        protected Int32 traveltransactionlogId;
        protected Int32 ttime;
        protected Int32 prevRecordId;
        protected Int16 type;
        protected Int32 associateId;
        protected Int16 tablenumber;
        protected Int32 recordId;
        protected Int16? flags;
        protected Int32? applicationId;
        protected string externalId;
    
        public TraveltransactionlogDeletedAppointmentsTupleTransferObject()
        {
          // The lambdas capture this instance, so the key's getter returns the current
          // traveltransactionlogId and its setter assigns that same field.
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
            // The given key's values are written through this object's key, which stays tied to
            // traveltransactionlogId.
            _primaryKey.Values = key.Values;
        }

        object[] ITransferObject.GetObject()
        {
            // Positions here must match the indexes SetObject reads. For example, flags = 3
            // appears as a boxed Int16 at index 7, and flags = null appears as DBNull.Value.
            return new object[] { 
              traveltransactionlogId,
              ttime,
              prevRecordId,
              type,
              associateId,
              tablenumber,
              recordId,
              flags == null ? DBNull.Value : (object)flags.Value,
              applicationId == null ? DBNull.Value : (object)applicationId.Value,
              externalId ?? (object)DBNull.Value
           };
        }

        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
        {
            if(typeConverter == null)
            {
        // Unboxing casts need an exact boxed Int32 here, so a boxed Int64 or a C# null throws. An
        // array with fewer than ten entries throws IndexOutOfRangeException.
        traveltransactionlogId = (Int32)values[0];
        ttime = (Int32)values[1];
        prevRecordId = (Int32)values[2];
        // Convert.ToInt16 accepts other numeric types, so a boxed Int32 5 gives 5, but a value
        // outside -32768 to 32767 throws OverflowException.
        type = Convert.ToInt16(values[3]);
        associateId = (Int32)values[4];
        tablenumber = Convert.ToInt16(values[5]);
        recordId = (Int32)values[6];
        flags = values[7] == DBNull.Value ? null : (Int16?)values[7];
        applicationId = values[8] == DBNull.Value ? null : (Int32?)values[8];
        externalId = values[9] == DBNull.Value ? null : (String)values[9];
            }
            else
            { 
        traveltransactionlogId = (Int32)typeConverter.ConvertSetValue(values[0], typeof(Int32));
        ttime = (Int32)typeConverter.ConvertSetValue(values[1], typeof(Int32));
        prevRecordId = (Int32)typeConverter.ConvertSetValue(values[2], typeof(Int32));
        type = (Int16)typeConverter.ConvertSetValue(values[3], typeof(Int16));
        associateId = (Int32)typeConverter.ConvertSetValue(values[4], typeof(Int32));
        tablenumber = (Int16)typeConverter.ConvertSetValue(values[5], typeof(Int16));
        recordId = (Int32)typeConverter.ConvertSetValue(values[6], typeof(Int32));
        flags = (Int16?)typeConverter.ConvertSetValue(values[7], typeof(Int16?));
        applicationId = (Int32?)typeConverter.ConvertSetValue(values[8], typeof(Int32?));
        externalId = (String)typeConverter.ConvertSetValue(values[9], typeof(String));
            }
        }
    }
}
