/*
 * Holds a ten-column row in fields and moves it between those fields and a positional object
 * array, keyed on traveltransactionlogId alone. SetObject reads values[0] to values[9], either
 * with direct casts or through the supplied converter. GetObject writes the fields back in that
 * order, using DBNull.Value for a null flags, applicationId or externalId. GetID and SetID expose
 * the key that the constructor builds over that field.
 */
using System;

using CalbeNia.DAL;
using CalbeNia.DAL.Common;
using CalbeNia.DAL.Exceptions;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    public class TraveltransactionlogDeletedTasksTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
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
    
        public TraveltransactionlogDeletedTasksTupleTransferObject()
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
            // The key object itself is kept, and only its Values are taken from the given key, so
            // the getter and setter bound to traveltransactionlogId stay in place.
            _primaryKey.Values = key.Values;
        }

        object[] ITransferObject.GetObject()
        {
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
            // A null converter selects plain casts, which need each value already boxed as its
            // field's type, except at indexes 3 and 5. Otherwise every value goes through
            // ConvertSetValue together with its target type.
            if(typeConverter == null)
            {
        traveltransactionlogId = (Int32)values[0];
        ttime = (Int32)values[1];
        prevRecordId = (Int32)values[2];
        type = Convert.ToInt16(values[3]);
        associateId = (Int32)values[4];
        tablenumber = Convert.ToInt16(values[5]);
        recordId = (Int32)values[6];
        // DBNull.Value becomes null, and a C# null also yields null through the nullable cast. Any
        // other value must be a boxed Int16.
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
