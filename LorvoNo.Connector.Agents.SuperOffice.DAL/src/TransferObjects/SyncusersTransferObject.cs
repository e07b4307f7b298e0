/*
 * Holds one sync-user row in protected fields and moves it between those fields and a positional
 * object array for the CalbeNia.DAL layer, through the ITransferObject and IPrimaryKeyAccessor
 * interfaces. GetObject packs the fields in a fixed slot order and turns unset fields into
 * DBNull.Value. SetObject unpacks an array in that same order, either by direct casts or through
 * an IFactoryTypeConverter. The primary key shares state with syncusersId through closures, so
 * reading the key, setting it and calling SetObject all act on one field. Array position is the
 * only link between a slot and a field; no column names are used here.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
  /// <summary>
  /// Maps one sync-user row to and from a 27-slot value array; GetObject and SetObject must keep
  /// the same slot order, so adding or moving a column means changing both together.
  /// </summary>
  public class SyncusersTransferObject : ITransferObject, IPrimaryKeyAccessor
  {
    /// <summary>
    /// Built in the constructor from delegates over syncusersId, so reading or writing the key goes
    /// straight to that field.
    /// </summary>
    protected PrimaryKey _primaryKey;
    /// <summary>
    /// Key field in slot 0. Because it is a plain int, it holds 0 until SetObject or SetID writes
    /// it, and GetObject then sends 0 as the key.
    /// </summary>
    protected int syncusersId;
    /// <summary>
    /// Slot 1. This and the other Int32? fields below are sent as their value when set and as
    /// DBNull.Value when null.
    /// </summary>
    protected int? associateId;
    /// <summary>
    /// Slots 2 to 4 hold the only string fields. An empty string is sent as an empty string, since
    /// only a null reference maps to DBNull.Value.
    /// </summary>
    protected string userstoreId;
    protected string userstoreName;
    protected string emailaddress;
    /// <summary>
    /// Slot 5.
    /// </summary>
    protected int? rank;
    /// <summary>
    /// Slots 6 to 23 hold the ls-prefixed fields in declaration order: lsSoAppInsert is at 6,
    /// lsExtAppUpdateHi at 10, lsSoContacts at 18 and lsSoSelPerson at 23.
    /// </summary>
    protected int? lsSoAppInsert;
    protected int? lsSoAppUpdate;
    protected int? lsSoAppMoved;
    protected int? lsSoAppDelete;
    /// <summary>
    /// The Hi and Lo fields take separate slots, here 10 and 11, and are read and written
    /// independently; nothing in this class combines them.
    /// </summary>
    protected int? lsExtAppUpdateHi;
    protected int? lsExtAppUpdateLo;
    protected int? lsSoTaskInsert;
    protected int? lsSoTaskUpdate;
    protected int? lsSoTaskMoved;
    protected int? lsSoTaskDelete;
    protected int? lsExtTaskUpdateHi;
    protected int? lsExtTaskUpdateLo;
    protected int? lsSoContacts;
    protected int? lsExtContactsUpdateHi;
    protected int? lsExtContactsUpdateLo;
    protected int? lsSoPerson;
    protected int? lsSoSelContacts;
    protected int? lsSoSelPerson;
    /// <summary>
    /// Slots 24 to 26, the last three in the array.
    /// </summary>
    protected int? optCalendar;
    protected int? optTask;
    protected int? optContact;
    public SyncusersTransferObject() {
      // A single Int32 key column whose getter and setter close over syncusersId, so the key
      // always reflects the current field value.
      _primaryKey = new PrimaryKey(
        new PrimaryKeyValue(0, typeof(Int32),
          delegate() {
            // Runs each time the key is read, so a value that SetObject later writes to
            // syncusersId shows up in the key with no extra step.
            return syncusersId;
          },
          delegate(object value) {
            // This is an unboxing cast, so the value must be a boxed Int32. A boxed Int64 or Int16
            // throws InvalidCastException.
            syncusersId = (Int32)value;
          })
      );
    }
    /// <summary>
    /// Returns the stored instance itself rather than building a new key.
    /// </summary>
    PrimaryKey IPrimaryKeyAccessor.GetID() {
      return _primaryKey;
    }
    /// <summary>
    /// Writes the given key's values through the delegate-backed key into syncusersId.
    /// </summary>
    void IPrimaryKeyAccessor.SetID(PrimaryKey key) {
      // key must not be null, since key.Values is read before anything is assigned.
      _primaryKey.Values = key.Values;
    }
    /// <summary>
    /// Slot 0 is the key and is sent as is; every other slot turns a null field into DBNull.Value
    /// so the database receives a null.
    /// </summary>
    object[] ITransferObject.GetObject() {
      // Each nullable field is boxed to object before the null test. A nullable with no value
      // boxes to a null reference, so the test matches it, and .Value then boxes the plain Int32.
      // For example, rank = 3 puts a boxed 3 in slot 5, while rank = null puts DBNull.Value there.
      return new object[] {
        syncusersId,
        (Object)associateId != null ? (Object)associateId.Value : System.DBNull.Value,
        (Object)userstoreId != null ? (Object)userstoreId : System.DBNull.Value,
        (Object)userstoreName != null ? (Object)userstoreName : System.DBNull.Value,
        (Object)emailaddress != null ? (Object)emailaddress : System.DBNull.Value,
        (Object)rank != null ? (Object)rank.Value : System.DBNull.Value,
        (Object)lsSoAppInsert != null ? (Object)lsSoAppInsert.Value : System.DBNull.Value,
        (Object)lsSoAppUpdate != null ? (Object)lsSoAppUpdate.Value : System.DBNull.Value,
        (Object)lsSoAppMoved != null ? (Object)lsSoAppMoved.Value : System.DBNull.Value,
        (Object)lsSoAppDelete != null ? (Object)lsSoAppDelete.Value : System.DBNull.Value,
        (Object)lsExtAppUpdateHi != null ? (Object)lsExtAppUpdateHi.Value : System.DBNull.Value,
        (Object)lsExtAppUpdateLo != null ? (Object)lsExtAppUpdateLo.Value : System.DBNull.Value,
        (Object)lsSoTaskInsert != null ? (Object)lsSoTaskInsert.Value : System.DBNull.Value,
        (Object)lsSoTaskUpdate != null ? (Object)lsSoTaskUpdate.Value : System.DBNull.Value,
        (Object)lsSoTaskMoved != null ? (Object)lsSoTaskMoved.Value : System.DBNull.Value,
        (Object)lsSoTaskDelete != null ? (Object)lsSoTaskDelete.Value : System.DBNull.Value,
        (Object)lsExtTaskUpdateHi != null ? (Object)lsExtTaskUpdateHi.Value : System.DBNull.Value,
        (Object)lsExtTaskUpdateLo != null ? (Object)lsExtTaskUpdateLo.Value : System.DBNull.Value,
        (Object)lsSoContacts != null ? (Object)lsSoContacts.Value : System.DBNull.Value,
        (Object)lsExtContactsUpdateHi != null ? (Object)lsExtContactsUpdateHi.Value : System.DBNull.Value,
        (Object)lsExtContactsUpdateLo != null ? (Object)lsExtContactsUpdateLo.Value : System.DBNull.Value,
        (Object)lsSoPerson != null ? (Object)lsSoPerson.Value : System.DBNull.Value,
        (Object)lsSoSelContacts != null ? (Object)lsSoSelContacts.Value : System.DBNull.Value,
        (Object)lsSoSelPerson != null ? (Object)lsSoSelPerson.Value : System.DBNull.Value,
        (Object)optCalendar != null ? (Object)optCalendar.Value : System.DBNull.Value,
        (Object)optTask != null ? (Object)optTask.Value : System.DBNull.Value,
        (Object)optContact != null ? (Object)optContact.Value : System.DBNull.Value
      };
    }
    /// <summary>
    /// A null converter means values already hold the exact CLR types, so direct casts are used and
    /// DBNull becomes null; a wrong type there throws InvalidCastException.
    /// </summary>
    void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values) {
      // The assignments run in slot order. If values has fewer than 27 slots, one of them throws
      // IndexOutOfRangeException partway through, and the fields before that slot have already
      // been overwritten.
      if (typeConverter == null) {
        // The key is cast without a DBNull check, so a null key column throws here.
        syncusersId = (Int32)values[0];
        // The test compares by reference against the DBNull singleton. A plain null reference in a
        // slot fails the test, and the cast then yields null for the Int32? and String fields; for
        // syncusersId above, a null throws instead.
        associateId = values[1] == System.DBNull.Value ? (Int32?)null : (Int32?)values[1];
        // A slot holding a non-string object, such as a number, throws InvalidCastException; no
        // ToString conversion is done.
        userstoreId = values[2] == System.DBNull.Value ? (String)null : (String)values[2];
        userstoreName = values[3] == System.DBNull.Value ? (String)null : (String)values[3];
        emailaddress = values[4] == System.DBNull.Value ? (String)null : (String)values[4];
        rank = values[5] == System.DBNull.Value ? (Int32?)null : (Int32?)values[5];
        lsSoAppInsert = values[6] == System.DBNull.Value ? (Int32?)null : (Int32?)values[6];
        lsSoAppUpdate = values[7] == System.DBNull.Value ? (Int32?)null : (Int32?)values[7];
        lsSoAppMoved = values[8] == System.DBNull.Value ? (Int32?)null : (Int32?)values[8];
        lsSoAppDelete = values[9] == System.DBNull.Value ? (Int32?)null : (Int32?)values[9];
        lsExtAppUpdateHi = values[10] == System.DBNull.Value ? (Int32?)null : (Int32?)values[10];
        lsExtAppUpdateLo = values[11] == System.DBNull.Value ? (Int32?)null : (Int32?)values[11];
        lsSoTaskInsert = values[12] == System.DBNull.Value ? (Int32?)null : (Int32?)values[12];
        lsSoTaskUpdate = values[13] == System.DBNull.Value ? (Int32?)null : (Int32?)values[13];
        lsSoTaskMoved = values[14] == System.DBNull.Value ? (Int32?)null : (Int32?)values[14];
        lsSoTaskDelete = values[15] == System.DBNull.Value ? (Int32?)null : (Int32?)values[15];
        lsExtTaskUpdateHi = values[16] == System.DBNull.Value ? (Int32?)null : (Int32?)values[16];
        lsExtTaskUpdateLo = values[17] == System.DBNull.Value ? (Int32?)null : (Int32?)values[17];
        lsSoContacts = values[18] == System.DBNull.Value ? (Int32?)null : (Int32?)values[18];
        lsExtContactsUpdateHi = values[19] == System.DBNull.Value ? (Int32?)null : (Int32?)values[19];
        lsExtContactsUpdateLo = values[20] == System.DBNull.Value ? (Int32?)null : (Int32?)values[20];
        lsSoPerson = values[21] == System.DBNull.Value ? (Int32?)null : (Int32?)values[21];
        lsSoSelContacts = values[22] == System.DBNull.Value ? (Int32?)null : (Int32?)values[22];
        lsSoSelPerson = values[23] == System.DBNull.Value ? (Int32?)null : (Int32?)values[23];
        optCalendar = values[24] == System.DBNull.Value ? (Int32?)null : (Int32?)values[24];
        optTask = values[25] == System.DBNull.Value ? (Int32?)null : (Int32?)values[25];
        optContact = values[26] == System.DBNull.Value ? (Int32?)null : (Int32?)values[26];
        // Returning here keeps the converter branch below from running over the same array a
        // second time.
        return;
      }
      // With a converter, every slot, including DBNull, is handed to ConvertSetValue with its
      // target type, and the result is cast straight to the field type.
      syncusersId = (Int32)typeConverter.ConvertSetValue(values[0], typeof(Int32));
      // Whatever the converter returns is unboxed to Int32?, so it must be null or a boxed Int32.
      // Any other boxed numeric type throws InvalidCastException.
      associateId = (Int32?)typeConverter.ConvertSetValue(values[1], typeof(Int32?));
      // String slots accept any converter result that is null or a string.
      userstoreId = (String)typeConverter.ConvertSetValue(values[2], typeof(String));
      userstoreName = (String)typeConverter.ConvertSetValue(values[3], typeof(String));
      emailaddress = (String)typeConverter.ConvertSetValue(values[4], typeof(String));
      rank = (Int32?)typeConverter.ConvertSetValue(values[5], typeof(Int32?));
      lsSoAppInsert = (Int32?)typeConverter.ConvertSetValue(values[6], typeof(Int32?));
      lsSoAppUpdate = (Int32?)typeConverter.ConvertSetValue(values[7], typeof(Int32?));
      lsSoAppMoved = (Int32?)typeConverter.ConvertSetValue(values[8], typeof(Int32?));
      lsSoAppDelete = (Int32?)typeConverter.ConvertSetValue(values[9], typeof(Int32?));
      lsExtAppUpdateHi = (Int32?)typeConverter.ConvertSetValue(values[10], typeof(Int32?));
      lsExtAppUpdateLo = (Int32?)typeConverter.ConvertSetValue(values[11], typeof(Int32?));
      lsSoTaskInsert = (Int32?)typeConverter.ConvertSetValue(values[12], typeof(Int32?));
      lsSoTaskUpdate = (Int32?)typeConverter.ConvertSetValue(values[13], typeof(Int32?));
      lsSoTaskMoved = (Int32?)typeConverter.ConvertSetValue(values[14], typeof(Int32?));
      lsSoTaskDelete = (Int32?)typeConverter.ConvertSetValue(values[15], typeof(Int32?));
      lsExtTaskUpdateHi = (Int32?)typeConverter.ConvertSetValue(values[16], typeof(Int32?));
      lsExtTaskUpdateLo = (Int32?)typeConverter.ConvertSetValue(values[17], typeof(Int32?));
      lsSoContacts = (Int32?)typeConverter.ConvertSetValue(values[18], typeof(Int32?));
      lsExtContactsUpdateHi = (Int32?)typeConverter.ConvertSetValue(values[19], typeof(Int32?));
      lsExtContactsUpdateLo = (Int32?)typeConverter.ConvertSetValue(values[20], typeof(Int32?));
      lsSoPerson = (Int32?)typeConverter.ConvertSetValue(values[21], typeof(Int32?));
      lsSoSelContacts = (Int32?)typeConverter.ConvertSetValue(values[22], typeof(Int32?));
      lsSoSelPerson = (Int32?)typeConverter.ConvertSetValue(values[23], typeof(Int32?));
      optCalendar = (Int32?)typeConverter.ConvertSetValue(values[24], typeof(Int32?));
      optTask = (Int32?)typeConverter.ConvertSetValue(values[25], typeof(Int32?));
      // Last slot. The converter branch keeps the same 27-slot layout as the direct-cast branch
      // and GetObject.
      optContact = (Int32?)typeConverter.ConvertSetValue(values[26], typeof(Int32?));
    }
  }
}
