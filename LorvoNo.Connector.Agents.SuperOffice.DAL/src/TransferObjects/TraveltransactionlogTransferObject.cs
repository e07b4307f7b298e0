/*
 * Holds a nine-column row in fields and moves it between those fields and a positional object
 * array, keyed on traveltransactionlogId alone. SetObject fills the fields from values[0] to
 * values[8]. It uses direct casts when no converter is given and ConvertSetValue otherwise.
 * GetObject returns the fields in that same order. A null flags or applicationId is written out as
 * DBNull.Value, and reading DBNull.Value back into either gives null again.
 */
using System;

using CalbeNia.DAL;
using CalbeNia.DAL.Common;
using CalbeNia.DAL.Exceptions;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    public class TraveltransactionlogTransferObject : ITransferObject, IPrimaryKeyAccessor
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
    
        public TraveltransactionlogTransferObject()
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
            // Only the Values of the stored key are assigned, so _primaryKey keeps its own getter
            // and setter over traveltransactionlogId.
            _primaryKey.Values = key.Values;
        }

        object[] ITransferObject.GetObject()
        {
            // For a fresh object this returns seven zeros followed by two DBNull.Value entries,
            // since flags and applicationId default to null.
            return new object[] { 
              traveltransactionlogId,
              ttime,
              prevRecordId,
              type,
              associateId,
              tablenumber,
              recordId,
              flags == null ? DBNull.Value : (object)flags.Value,
              applicationId == null ? DBNull.Value : (object)applicationId.Value
           };
        }

        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
        {
            if(typeConverter == null)
            {
        // Direct casts need at least nine entries and a boxed Int32 here. DBNull.Value in any
        // non-nullable position throws InvalidCastException.
        traveltransactionlogId = (Int32)values[0];
        ttime = (Int32)values[1];
        prevRecordId = (Int32)values[2];
        type = Convert.ToInt16(values[3]);
        associateId = (Int32)values[4];
        tablenumber = Convert.ToInt16(values[5]);
        recordId = (Int32)values[6];
        flags = values[7] == DBNull.Value ? null : (Int16?)values[7];
        applicationId = values[8] == DBNull.Value ? null : (Int32?)values[8];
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
            }
        }
    }
}
