/*
 * Maps one twelve-column row between an object array and typed fields. The int id comes first,
 * then the two external strings, the nullable ids and counters, the hi and lo pair and the two
 * hash strings. GetObject and both SetObject paths use this same index order. The id field is also
 * bound to a PrimaryKey through getter and setter delegates, so key handling and row loading share
 * one storage place.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

public class SyncsocontactTransferObject : ITransferObject,IPrimaryKeyAccessor
{
    protected PrimaryKey _primaryKey;

    /// <summary>
    /// Never null: written as a boxed int at index 0 and read back with (int). On the
    /// converter-free path that cast throws InvalidCastException if the column holds DBNull.Value.
    /// </summary>
    protected int syncsocontactId;

	protected String externalId;

	protected String externalInstanceId;

	protected Nullable<int> contactId;

	protected Nullable<int> personId;

	protected Nullable<int> associateId;

	protected Nullable<int> contactUpdatedCount;

	protected Nullable<int> personUpdatedCount;

	protected Nullable<int> lastModificationTimeHi;

	protected Nullable<int> lastModificationTimeLo;

	protected String externalHash;

	protected String internalHash;

    public SyncsocontactTransferObject() 
    {
        _primaryKey = new PrimaryKey(
        new PrimaryKeyValue(0,typeof(int),delegate{ return this.syncsocontactId; },delegate(object value){this.syncsocontactId = (int)value; }));
    }

    PrimaryKey IPrimaryKeyAccessor.GetID()
    {
        return _primaryKey;
    }
	
	void IPrimaryKeyAccessor.SetID(PrimaryKey key)
    {
        // Assigns the incoming key's Values into the existing PrimaryKey built in the constructor,
        // rather than storing the caller's instance.
        _primaryKey.Values = key.Values;
    }

    object[] ITransferObject.GetObject()
    {
        // Nullable fields are boxed before ?? runs, so null becomes DBNull.Value. With externalId
        // null and contactId 12, index 1 holds DBNull.Value and index 3 holds 12.
        return new object[]{
            (object)this.syncsocontactId,
            (object)this.externalId ?? DBNull.Value,
            (object)this.externalInstanceId ?? DBNull.Value,
            (object)this.contactId ?? DBNull.Value,
            (object)this.personId ?? DBNull.Value,
            (object)this.associateId ?? DBNull.Value,
            (object)this.contactUpdatedCount ?? DBNull.Value,
            (object)this.personUpdatedCount ?? DBNull.Value,
            (object)this.lastModificationTimeHi ?? DBNull.Value,
            (object)this.lastModificationTimeLo ?? DBNull.Value,
            (object)this.externalHash ?? DBNull.Value,
            (object)this.internalHash ?? DBNull.Value
        };
    }
	
    void ITransferObject.SetObject(IFactoryTypeConverter typeConverter,object[] values)
    {
        if (typeConverter == null)
        {
            this.syncsocontactId = (int)values[0];
            // A (String) cast on a value of another type, such as a number, throws
            // InvalidCastException. Null and DBNull.Value both end up as null.
            this.externalId = (String)(values[1] == DBNull.Value ? null : values[1]);
            this.externalInstanceId = (String)(values[2] == DBNull.Value ? null : values[2]);
            this.contactId = (Nullable<int>)(values[3] == DBNull.Value ? null : values[3]);
            this.personId = (Nullable<int>)(values[4] == DBNull.Value ? null : values[4]);
            this.associateId = (Nullable<int>)(values[5] == DBNull.Value ? null : values[5]);
            this.contactUpdatedCount = (Nullable<int>)(values[6] == DBNull.Value ? null : values[6]);
            this.personUpdatedCount = (Nullable<int>)(values[7] == DBNull.Value ? null : values[7]);
            this.lastModificationTimeHi = (Nullable<int>)(values[8] == DBNull.Value ? null : values[8]);
            this.lastModificationTimeLo = (Nullable<int>)(values[9] == DBNull.Value ? null : values[9]);
            this.externalHash = (String)(values[10] == DBNull.Value ? null : values[10]);
            this.internalHash = (String)(values[11] == DBNull.Value ? null : values[11]);
            // Stops here so the converter path never runs with a null converter. The values array
            // must hold at least twelve entries, or indexing throws IndexOutOfRangeException.
            return;
        }
        
        // Each column is passed to ConvertSetValue with its field type, and the cast then requires
        // the result to match that type.
        this.syncsocontactId = (int)typeConverter.ConvertSetValue(values[0],typeof(int));
            
        this.externalId = (String)typeConverter.ConvertSetValue(values[1],typeof(String));
            
        this.externalInstanceId = (String)typeConverter.ConvertSetValue(values[2],typeof(String));
            
        this.contactId = (Nullable<int>)typeConverter.ConvertSetValue(values[3],typeof(Nullable<int>));
            
        this.personId = (Nullable<int>)typeConverter.ConvertSetValue(values[4],typeof(Nullable<int>));
            
        this.associateId = (Nullable<int>)typeConverter.ConvertSetValue(values[5],typeof(Nullable<int>));
            
        this.contactUpdatedCount = (Nullable<int>)typeConverter.ConvertSetValue(values[6],typeof(Nullable<int>));
            
        this.personUpdatedCount = (Nullable<int>)typeConverter.ConvertSetValue(values[7],typeof(Nullable<int>));
            
        this.lastModificationTimeHi = (Nullable<int>)typeConverter.ConvertSetValue(values[8],typeof(Nullable<int>));
            
        this.lastModificationTimeLo = (Nullable<int>)typeConverter.ConvertSetValue(values[9],typeof(Nullable<int>));
            
        this.externalHash = (String)typeConverter.ConvertSetValue(values[10],typeof(String));
            
        this.internalHash = (String)typeConverter.ConvertSetValue(values[11],typeof(String));
    }
}
}
