/*
 * Moves one seventeen-column row between an object array and typed fields, in both directions.
 * GetObject packs the fields in a fixed order and SetObject reads the same indices back, so a
 * column that is added or moved must change both lists together. The int id at index 0 is also
 * reachable through a PrimaryKey whose delegates read and write that same field. SetObject either
 * casts the raw values directly or, when a converter is passed, sends each column through it.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

public class SyncsoappTransferObject : ITransferObject,IPrimaryKeyAccessor
{
    protected PrimaryKey _primaryKey;

    /// <summary>
    /// The only non-nullable column. GetObject always writes it as a boxed int. On the
    /// converter-free path a DBNull.Value here throws InvalidCastException instead of becoming a
    /// default.
    /// </summary>
    protected int syncsoappId;

	/// <summary>
	/// Every other field is nullable. GetObject writes null as DBNull.Value and SetObject turns
	/// DBNull.Value back into null, so null survives a round trip.
	/// </summary>
	protected Nullable<int> associateId;

	protected Nullable<int> soAssociateId;

	protected Nullable<int> appointmentId;

	protected Nullable<int> contactId;

	protected Nullable<int> personId;

	protected String externalId;

	protected String externalInstanceId;

	protected Nullable<int> doBy;

	protected Nullable<int> originalDoBy;

	protected Nullable<int> lastModificationTimeHi;

	protected Nullable<int> lastModificationTimeLo;

	protected Nullable<int> type;

	protected Nullable<int> recurring;

	protected Nullable<int> updateddate;

	protected String externalHash;

	protected String internalHash;

    public SyncsoappTransferObject() 
    {
        // Describes a single int key at index 0. The getter boxes syncsoappId and the setter
        // unboxes with (int), so handing the setter a boxed long throws InvalidCastException.
        _primaryKey = new PrimaryKey(
        new PrimaryKeyValue(0,typeof(int),delegate{ return this.syncsoappId; },delegate(object value){this.syncsoappId = (int)value; }));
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
        // The cast binds tighter than ??, so each field is boxed first and a null Nullable<int> or
        // string boxes to null. With personId null, index 5 holds DBNull.Value; with personId 7,
        // it holds a boxed 7.
        return new object[]{
            (object)this.syncsoappId,
            (object)this.associateId ?? DBNull.Value,
            (object)this.soAssociateId ?? DBNull.Value,
            (object)this.appointmentId ?? DBNull.Value,
            (object)this.contactId ?? DBNull.Value,
            (object)this.personId ?? DBNull.Value,
            (object)this.externalId ?? DBNull.Value,
            (object)this.externalInstanceId ?? DBNull.Value,
            (object)this.doBy ?? DBNull.Value,
            (object)this.originalDoBy ?? DBNull.Value,
            (object)this.lastModificationTimeHi ?? DBNull.Value,
            (object)this.lastModificationTimeLo ?? DBNull.Value,
            (object)this.type ?? DBNull.Value,
            (object)this.recurring ?? DBNull.Value,
            (object)this.updateddate ?? DBNull.Value,
            (object)this.externalHash ?? DBNull.Value,
            (object)this.internalHash ?? DBNull.Value
        };
    }
	
    void ITransferObject.SetObject(IFactoryTypeConverter typeConverter,object[] values)
    {
        // Without a converter, each value must already be a boxed int or string of the exact field
        // type. Unboxing a boxed long or short into Nullable<int> throws InvalidCastException.
        if (typeConverter == null)
        {
            this.syncsoappId = (int)values[0];
            this.associateId = (Nullable<int>)(values[1] == DBNull.Value ? null : values[1]);
            this.soAssociateId = (Nullable<int>)(values[2] == DBNull.Value ? null : values[2]);
            this.appointmentId = (Nullable<int>)(values[3] == DBNull.Value ? null : values[3]);
            this.contactId = (Nullable<int>)(values[4] == DBNull.Value ? null : values[4]);
            this.personId = (Nullable<int>)(values[5] == DBNull.Value ? null : values[5]);
            this.externalId = (String)(values[6] == DBNull.Value ? null : values[6]);
            this.externalInstanceId = (String)(values[7] == DBNull.Value ? null : values[7]);
            this.doBy = (Nullable<int>)(values[8] == DBNull.Value ? null : values[8]);
            this.originalDoBy = (Nullable<int>)(values[9] == DBNull.Value ? null : values[9]);
            this.lastModificationTimeHi = (Nullable<int>)(values[10] == DBNull.Value ? null : values[10]);
            this.lastModificationTimeLo = (Nullable<int>)(values[11] == DBNull.Value ? null : values[11]);
            this.type = (Nullable<int>)(values[12] == DBNull.Value ? null : values[12]);
            this.recurring = (Nullable<int>)(values[13] == DBNull.Value ? null : values[13]);
            this.updateddate = (Nullable<int>)(values[14] == DBNull.Value ? null : values[14]);
            this.externalHash = (String)(values[15] == DBNull.Value ? null : values[15]);
            this.internalHash = (String)(values[16] == DBNull.Value ? null : values[16]);
            return;
        }
        
        // With a converter, DBNull handling and type changes are left to ConvertSetValue. The cast
        // here then needs it to return that exact type, or null for nullable and string columns. A
        // null returned for the id throws NullReferenceException on unboxing.
        this.syncsoappId = (int)typeConverter.ConvertSetValue(values[0],typeof(int));
            
        this.associateId = (Nullable<int>)typeConverter.ConvertSetValue(values[1],typeof(Nullable<int>));
            
        this.soAssociateId = (Nullable<int>)typeConverter.ConvertSetValue(values[2],typeof(Nullable<int>));
            
        this.appointmentId = (Nullable<int>)typeConverter.ConvertSetValue(values[3],typeof(Nullable<int>));
            
        this.contactId = (Nullable<int>)typeConverter.ConvertSetValue(values[4],typeof(Nullable<int>));
            
        this.personId = (Nullable<int>)typeConverter.ConvertSetValue(values[5],typeof(Nullable<int>));
            
        this.externalId = (String)typeConverter.ConvertSetValue(values[6],typeof(String));
            
        this.externalInstanceId = (String)typeConverter.ConvertSetValue(values[7],typeof(String));
            
        this.doBy = (Nullable<int>)typeConverter.ConvertSetValue(values[8],typeof(Nullable<int>));
            
        this.originalDoBy = (Nullable<int>)typeConverter.ConvertSetValue(values[9],typeof(Nullable<int>));
            
        this.lastModificationTimeHi = (Nullable<int>)typeConverter.ConvertSetValue(values[10],typeof(Nullable<int>));
            
        this.lastModificationTimeLo = (Nullable<int>)typeConverter.ConvertSetValue(values[11],typeof(Nullable<int>));
            
        this.type = (Nullable<int>)typeConverter.ConvertSetValue(values[12],typeof(Nullable<int>));
            
        this.recurring = (Nullable<int>)typeConverter.ConvertSetValue(values[13],typeof(Nullable<int>));
            
        this.updateddate = (Nullable<int>)typeConverter.ConvertSetValue(values[14],typeof(Nullable<int>));
            
        this.externalHash = (String)typeConverter.ConvertSetValue(values[15],typeof(String));
            
        this.internalHash = (String)typeConverter.ConvertSetValue(values[16],typeof(String));
    }
}
}
