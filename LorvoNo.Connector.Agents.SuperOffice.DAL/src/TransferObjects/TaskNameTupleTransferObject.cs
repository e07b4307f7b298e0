/*
 * Maps a two-column row, an integer task id and a name, to and from an object array. The id also
 * backs the primary key through delegates, so key and row share one field. SetObject reads and
 * GetObject writes in the same order: index 0 is the id, index 1 the name.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
  public class TaskNameTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
  {
    protected PrimaryKey _primaryKey;
    protected int taskId;
    protected string name; 
    public TaskNameTupleTransferObject() {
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
        taskId,
        name
      };
    }
    void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values) {
      if (typeConverter == null) {
        taskId = (Int32)values[0];
        // DBNull becomes a null name here, but GetObject later returns that null as-is, not as
        // DBNull.
        name = values[1] == System.DBNull.Value ? (String)null : (String)values[1];
        return;
      }
      taskId = (Int32)typeConverter.ConvertSetValue(values[0], typeof(Int32));
      // With a converter, null handling for the name is left to ConvertSetValue.
      name = (String)typeConverter.ConvertSetValue(values[1], typeof(String));
    }
  }
}
