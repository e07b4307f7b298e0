/*
 * Maps an eleven-column row to and from an object array by fixed position. traveltransactionlogId
 * and appointmentId together form a two-part primary key. Each key part reads and writes its field
 * through delegates, so key changes and row values stay in step. GetObject and SetObject use the
 * same index order, so adding or moving a column means changing both in step.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
  public class TraveltransactionlogBuggedGroupAppointmentsTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
  {
    protected PrimaryKey _primaryKey;
    protected int traveltransactionlogId;
    protected int ttime;
    protected int prevRecordId;
    protected Int16 type;
    protected int traveltransactionlogAssociateId;
    protected Int16 tablenumber;
    protected int recordId;
    protected Int16? flags;
    protected int? applicationId;
    protected int appointmentId;
    protected int appointmentAssociateId;
    public TraveltransactionlogBuggedGroupAppointmentsTupleTransferObject() {
      // Key parts are in this order: traveltransactionlogId first, appointmentId second; a
      // caller's PrimaryKey passed to SetID is expected in the same order.
      _primaryKey = new PrimaryKey(
        new PrimaryKeyValue(0, typeof(Int32),
          delegate() {
            return traveltransactionlogId;
          },
          delegate(object value) {
            traveltransactionlogId = (Int32)value;
          }),
        new PrimaryKeyValue(0, typeof(Int32),
          delegate() {
            return appointmentId;
          },
          delegate(object value) {
            appointmentId = (Int32)value;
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
        traveltransactionlogId,
        ttime,
        prevRecordId,
        type,
        traveltransactionlogAssociateId,
        tablenumber,
        recordId,
        (Object)flags != null ? (Object)flags.Value : System.DBNull.Value,
        (Object)applicationId != null ? (Object)applicationId.Value : System.DBNull.Value,
        appointmentId,
        appointmentAssociateId
      };
    }
    void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values) {
      if (typeConverter == null) {
        traveltransactionlogId = (Int32)values[0];
        ttime = (Int32)values[1];
        prevRecordId = (Int32)values[2];
        // Convert.ToInt16 accepts any convertible numeric, so a boxed Int32 5 becomes 5, while
        // 40000 throws OverflowException. The other Int32 fields use strict unboxing instead.
        type = Convert.ToInt16(values[3]);
        traveltransactionlogAssociateId = (Int32)values[4];
        tablenumber = Convert.ToInt16(values[5]);
        recordId = (Int32)values[6];
        // Unlike type and tablenumber, flags uses a direct cast: a non-DBNull value must be a
        // boxed Int16, or InvalidCastException is thrown.
        flags = values[7] == System.DBNull.Value ? (Int16?)null : (Int16?)values[7];
        applicationId = values[8] == System.DBNull.Value ? (Int32?)null : (Int32?)values[8];
        appointmentId = (Int32)values[9];
        appointmentAssociateId = (Int32)values[10];
        return;
      }
      traveltransactionlogId = (Int32)typeConverter.ConvertSetValue(values[0], typeof(Int32));
      ttime = (Int32)typeConverter.ConvertSetValue(values[1], typeof(Int32));
      prevRecordId = (Int32)typeConverter.ConvertSetValue(values[2], typeof(Int32));
      type = (Int16)typeConverter.ConvertSetValue(values[3], typeof(Int16));
      traveltransactionlogAssociateId = (Int32)typeConverter.ConvertSetValue(values[4], typeof(Int32));
      tablenumber = (Int16)typeConverter.ConvertSetValue(values[5], typeof(Int16));
      recordId = (Int32)typeConverter.ConvertSetValue(values[6], typeof(Int32));
      // The nullable target types let the converter return null for database nulls in flags and
      // applicationId.
      flags = (Int16?)typeConverter.ConvertSetValue(values[7], typeof(Int16?));
      applicationId = (Int32?)typeConverter.ConvertSetValue(values[8], typeof(Int32?));
      appointmentId = (Int32)typeConverter.ConvertSetValue(values[9], typeof(Int32));
      appointmentAssociateId = (Int32)typeConverter.ConvertSetValue(values[10], typeof(Int32));
    }
  }
}
