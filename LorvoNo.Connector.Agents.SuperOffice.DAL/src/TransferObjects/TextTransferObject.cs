/*
 * Holds one text row in protected fields and moves it between those fields and an 11-slot object
 * array, with the key read from and written to textId through closures. GetObject maps the
 * nullable fields to DBNull.Value, and SetObject reads the same slot order back, either by direct
 * casts or through an IFactoryTypeConverter.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
  /// <summary>
  /// Maps a text row to and from 11 slots; the key is textId in slot 0.
  /// </summary>
  public class TextTransferObject : ITransferObject, IPrimaryKeyAccessor
  {
    protected PrimaryKey _primaryKey;
    protected int textId;
    /// <summary>
    /// type, lcid and seqno are Int16?. On the direct path each must be a boxed Int16 or DBNull; a
    /// boxed Int32 throws InvalidCastException.
    /// </summary>
    protected Int16? type;
    protected int? ownerId;
    /// <summary>
    /// Slots 3 to 6 are plain ints with no null form. GetObject sends 0 for a row that was never
    /// loaded, and SetObject throws on DBNull in these slots.
    /// </summary>
    protected int registered;
    protected int registeredAssociateId;
    protected int updated;
    protected int updatedAssociateId;
    protected Int16 updatedCount;
    /// <summary>
    /// Slot 8. Only a null reference becomes DBNull.Value; an empty string is sent as an empty
    /// string.
    /// </summary>
    protected string textValue;
    protected Int16? lcid;
    protected Int16? seqno;
    public TextTransferObject() {
      _primaryKey = new PrimaryKey(
        new PrimaryKeyValue(0, typeof(Int32),
          delegate() {
            return textId;
          },
          delegate(object value) {
            textId = (Int32)value;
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
    /// The four audit fields and updatedCount are non-nullable and always sent as values; type,
    /// ownerId, textValue, lcid and seqno become DBNull.Value when null.
    /// </summary>
    object[] ITransferObject.GetObject() {
      // For example, ownerId = 7 and lcid = null give a boxed 7 in slot 2 and DBNull.Value in slot
      // 9.
      return new object[] {
        textId,
        (Object)type != null ? (Object)type.Value : System.DBNull.Value,
        (Object)ownerId != null ? (Object)ownerId.Value : System.DBNull.Value,
        registered,
        registeredAssociateId,
        updated,
        updatedAssociateId,
        updatedCount,
        (Object)textValue != null ? (Object)textValue : System.DBNull.Value,
        (Object)lcid != null ? (Object)lcid.Value : System.DBNull.Value,
        (Object)seqno != null ? (Object)seqno.Value : System.DBNull.Value
      };
    }
    void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values) {
      if (typeConverter == null) {
        // The key has no DBNull check, so a DBNull key throws InvalidCastException.
        textId = (Int32)values[0];
        type = values[1] == System.DBNull.Value ? (Int16?)null : (Int16?)values[1];
        ownerId = values[2] == System.DBNull.Value ? (Int32?)null : (Int32?)values[2];
        registered = (Int32)values[3];
        registeredAssociateId = (Int32)values[4];
        updated = (Int32)values[5];
        updatedAssociateId = (Int32)values[6];
        // Converted rather than cast, so any numeric type that fits Int16 is accepted;
        // out-of-range values throw OverflowException.
        updatedCount = Convert.ToInt16(values[7]);
        textValue = values[8] == System.DBNull.Value ? (String)null : (String)values[8];
        lcid = values[9] == System.DBNull.Value ? (Int16?)null : (Int16?)values[9];
        seqno = values[10] == System.DBNull.Value ? (Int16?)null : (Int16?)values[10];
        return;
      }
      // With a converter, DBNull handling for each slot is left to ConvertSetValue.
      textId = (Int32)typeConverter.ConvertSetValue(values[0], typeof(Int32));
      type = (Int16?)typeConverter.ConvertSetValue(values[1], typeof(Int16?));
      ownerId = (Int32?)typeConverter.ConvertSetValue(values[2], typeof(Int32?));
      registered = (Int32)typeConverter.ConvertSetValue(values[3], typeof(Int32));
      registeredAssociateId = (Int32)typeConverter.ConvertSetValue(values[4], typeof(Int32));
      updated = (Int32)typeConverter.ConvertSetValue(values[5], typeof(Int32));
      updatedAssociateId = (Int32)typeConverter.ConvertSetValue(values[6], typeof(Int32));
      // The converter result is unboxed straight to Int16. It must hand back a boxed Int16, not
      // the wider numeric types that Convert.ToInt16 accepts on the direct path.
      updatedCount = (Int16)typeConverter.ConvertSetValue(values[7], typeof(Int16));
      textValue = (String)typeConverter.ConvertSetValue(values[8], typeof(String));
      lcid = (Int16?)typeConverter.ConvertSetValue(values[9], typeof(Int16?));
      // Last slot. An array with fewer than 11 values throws IndexOutOfRangeException after the
      // earlier fields were already assigned.
      seqno = (Int16?)typeConverter.ConvertSetValue(values[10], typeof(Int16?));
    }
  }
}
