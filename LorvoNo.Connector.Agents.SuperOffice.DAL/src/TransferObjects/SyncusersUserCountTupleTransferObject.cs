/*
 * Converts a one-column integer row to and from an object array for the data layer, with a primary
 * key that holds no values and so is tied to no field.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
  public class SyncusersUserCountTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
  {
    protected PrimaryKey _primaryKey;
    protected int userCount; 
    public SyncusersUserCountTupleTransferObject() {
      _primaryKey = new PrimaryKey(
      );
    }
    PrimaryKey IPrimaryKeyAccessor.GetID() {
      return _primaryKey;
    }
    void IPrimaryKeyAccessor.SetID(PrimaryKey key) {
      _primaryKey.Values = key.Values;
    }
    object[] ITransferObject.GetObject() {
      return new object[] {
        userCount
      };
    }
    void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values) {
      if (typeConverter == null) {
        // Without a converter the value must already be a boxed Int32, otherwise the unboxing cast
        // throws InvalidCastException.
        userCount = (Int32)values[0];
        return;
      }
      userCount = (Int32)typeConverter.ConvertSetValue(values[0], typeof(Int32));
    }
  }
}
