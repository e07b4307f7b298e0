/*
 * Moves a single integer task id between an object array and a field. The same field backs the
 * primary key, so the key and the row always show one value. SetObject fills from index 0, and
 * GetObject returns that value at index 0.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
  public class TaskIdTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
  {
    protected PrimaryKey _primaryKey;
    protected int taskId;

    public TaskIdTupleTransferObject() {
      // The getter and setter delegates read and write taskId directly, so setting the key changes
      // the value GetObject returns.
      _primaryKey = new PrimaryKey(
        new PrimaryKeyValue(0, typeof(Int32),
          delegate() {
            return taskId;
          },
          delegate(object value) {
            taskId = (Int32)value;
          })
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
        taskId
      };
    }
    void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values) {
      if (typeConverter == null) {
        // Without a converter, values[0] must be a boxed Int32; a boxed Int64 or DBNull throws
        // InvalidCastException.
        taskId = (Int32)values[0];
        return;
      }
      taskId = (Int32)typeConverter.ConvertSetValue(values[0], typeof(Int32));
    }
  }
}
