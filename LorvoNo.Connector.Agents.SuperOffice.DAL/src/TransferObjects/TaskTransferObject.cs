/*
 * Holds one task row in protected fields and moves it between those fields and a 17-slot object
 * array, with the primary key bound to taskId through closures. GetObject writes the slots in
 * field declaration order and maps only the nullable fields to DBNull.Value. SetObject reads the
 * slots back in that order, either by direct casts or through an IFactoryTypeConverter. On the
 * direct path, nullable Int16 columns are unboxed, while the non-nullable ones are converted with
 * Convert.ToInt16, so the two kinds accept different boxed types.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
  /// <summary>
  /// Maps a task row to and from 17 slots; GetObject and both SetObject branches must keep the same
  /// column order.
  /// </summary>
  public class TaskTransferObject : ITransferObject, IPrimaryKeyAccessor
  {
    protected PrimaryKey _primaryKey;
    protected int taskId;
    /// <summary>
    /// Slot 1. A null name is placed in the array as a plain null reference, not DBNull.Value,
    /// while SetObject still maps DBNull back to null.
    /// </summary>
    protected string name;
    /// <summary>
    /// rank, deleted, direction, colorIndex and the three default fields are Int16?. On the direct
    /// path each must arrive as a boxed Int16 or DBNull; a boxed Int32 throws InvalidCastException.
    /// </summary>
    protected Int16? rank;
    protected string tooltip;
    protected Int16? deleted;
    /// <summary>
    /// Slot 5.
    /// </summary>
    protected Int16 recordType;
    protected Int16? direction;
    protected Int16? colorIndex;
    /// <summary>
    /// Slots 8 to 11 are plain Int32 casts with no DBNull check, so a null in any of them throws on
    /// the direct path.
    /// </summary>
    protected int registered;
    protected int registeredAssociateId;
    protected int updated;
    protected int updatedAssociateId;
    protected Int16 updatedCount;
    protected Int16? defaultAlldayEvent;
    protected Int16? defaultFreeBusy;
    protected Int16? defaultPublishType;
    /// <summary>
    /// Slot 16, the last one, and the only Int32? field.
    /// </summary>
    protected int? intentId;
    public TaskTransferObject() {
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
    /// <summary>
    /// Non-nullable fields (name, recordType, registered and updated stamps, updatedCount) go out
    /// as they are; only nullable ones become DBNull.Value.
    /// </summary>
    object[] ITransferObject.GetObject() {
      // For example, deleted = null and recordType = 2 give DBNull.Value in slot 4 and a boxed
      // Int16 of 2 in slot 5.
      return new object[] {
        taskId,
        name,
        (Object)rank != null ? (Object)rank.Value : System.DBNull.Value,
        (Object)tooltip != null ? (Object)tooltip : System.DBNull.Value,
        (Object)deleted != null ? (Object)deleted.Value : System.DBNull.Value,
        recordType,
        (Object)direction != null ? (Object)direction.Value : System.DBNull.Value,
        (Object)colorIndex != null ? (Object)colorIndex.Value : System.DBNull.Value,
        registered,
        registeredAssociateId,
        updated,
        updatedAssociateId,
        updatedCount,
        (Object)defaultAlldayEvent != null ? (Object)defaultAlldayEvent.Value : System.DBNull.Value,
        (Object)defaultFreeBusy != null ? (Object)defaultFreeBusy.Value : System.DBNull.Value,
        (Object)defaultPublishType != null ? (Object)defaultPublishType.Value : System.DBNull.Value,
        (Object)intentId != null ? (Object)intentId.Value : System.DBNull.Value
      };
    }
    void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values) {
      if (typeConverter == null) {
        // The key has no DBNull check, so a DBNull key throws InvalidCastException.
        taskId = (Int32)values[0];
        name = values[1] == System.DBNull.Value ? (String)null : (String)values[1];
        rank = values[2] == System.DBNull.Value ? (Int16?)null : (Int16?)values[2];
        tooltip = values[3] == System.DBNull.Value ? (String)null : (String)values[3];
        deleted = values[4] == System.DBNull.Value ? (Int16?)null : (Int16?)values[4];
        // Convert.ToInt16 rather than a cast, so a boxed int or other numeric type is accepted; a
        // value outside -32768..32767 throws OverflowException, and DBNull throws
        // InvalidCastException.
        recordType = Convert.ToInt16(values[5]);
        direction = values[6] == System.DBNull.Value ? (Int16?)null : (Int16?)values[6];
        colorIndex = values[7] == System.DBNull.Value ? (Int16?)null : (Int16?)values[7];
        registered = (Int32)values[8];
        registeredAssociateId = (Int32)values[9];
        updated = (Int32)values[10];
        updatedAssociateId = (Int32)values[11];
        // Same widening conversion as recordType; for example a boxed Int32 of 5 becomes Int16 5.
        updatedCount = Convert.ToInt16(values[12]);
        defaultAlldayEvent = values[13] == System.DBNull.Value ? (Int16?)null : (Int16?)values[13];
        defaultFreeBusy = values[14] == System.DBNull.Value ? (Int16?)null : (Int16?)values[14];
        defaultPublishType = values[15] == System.DBNull.Value ? (Int16?)null : (Int16?)values[15];
        // An array shorter than 17 slots throws IndexOutOfRangeException partway through, and the
        // earlier fields have already been overwritten by then.
        intentId = values[16] == System.DBNull.Value ? (Int32?)null : (Int32?)values[16];
        return;
      }
      // Converter path: each slot goes through ConvertSetValue with its target type, including
      // Int16 for recordType and updatedCount.
      taskId = (Int32)typeConverter.ConvertSetValue(values[0], typeof(Int32));
      name = (String)typeConverter.ConvertSetValue(values[1], typeof(String));
      rank = (Int16?)typeConverter.ConvertSetValue(values[2], typeof(Int16?));
      tooltip = (String)typeConverter.ConvertSetValue(values[3], typeof(String));
      deleted = (Int16?)typeConverter.ConvertSetValue(values[4], typeof(Int16?));
      // Unlike the direct path, the converter's result is unboxed straight to Int16, so it must
      // return a boxed Int16 exactly.
      recordType = (Int16)typeConverter.ConvertSetValue(values[5], typeof(Int16));
      direction = (Int16?)typeConverter.ConvertSetValue(values[6], typeof(Int16?));
      colorIndex = (Int16?)typeConverter.ConvertSetValue(values[7], typeof(Int16?));
      registered = (Int32)typeConverter.ConvertSetValue(values[8], typeof(Int32));
      registeredAssociateId = (Int32)typeConverter.ConvertSetValue(values[9], typeof(Int32));
      updated = (Int32)typeConverter.ConvertSetValue(values[10], typeof(Int32));
      updatedAssociateId = (Int32)typeConverter.ConvertSetValue(values[11], typeof(Int32));
      updatedCount = (Int16)typeConverter.ConvertSetValue(values[12], typeof(Int16));
      defaultAlldayEvent = (Int16?)typeConverter.ConvertSetValue(values[13], typeof(Int16?));
      defaultFreeBusy = (Int16?)typeConverter.ConvertSetValue(values[14], typeof(Int16?));
      defaultPublishType = (Int16?)typeConverter.ConvertSetValue(values[15], typeof(Int16?));
      intentId = (Int32?)typeConverter.ConvertSetValue(values[16], typeof(Int32?));
    }
  }
}
