/*
 * Holds a single Int32, traveltransactionlogId, which is both the only column and the primary key.
 * SetObject reads it from values[0], ignoring any further entries, and GetObject returns it as a
 * one-element array.
 */
using System;

using CalbeNia.DAL;
using CalbeNia.DAL.Common;
using CalbeNia.DAL.Exceptions;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    public class TraveltransactionlogMaxTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
    {
        protected PrimaryKey _primaryKey;
        protected Int32 traveltransactionlogId;
    
        public TraveltransactionlogMaxTupleTransferObject()
        {
          // The key's getter and setter wrap the same field that SetObject and GetObject use, so
          // all three work on one value.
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
            return new object[] { 
              traveltransactionlogId
           };
        }

        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
        {
            if(typeConverter == null)
            {
        // values[0] must be a boxed Int32 here, because DBNull.Value throws InvalidCastException
        // and a C# null throws NullReferenceException.
        traveltransactionlogId = (Int32)values[0];
            }
            else
            { 
        traveltransactionlogId = (Int32)typeConverter.ConvertSetValue(values[0], typeof(Int32));
            }
        }
    }
}
