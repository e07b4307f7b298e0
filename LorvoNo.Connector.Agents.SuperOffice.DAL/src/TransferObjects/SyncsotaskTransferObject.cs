/*
 * Maps one fifteen-column row between an object array and typed fields. The order is the id, five
 * nullable ids, doBy, two external strings, the hi and lo pair, recurring, updateddate and two
 * hash strings, and GetObject and SetObject must keep it identical. The id also backs a PrimaryKey
 * through delegates built in the constructor, and SetID copies key values into that same
 * PrimaryKey.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

public class SyncsotaskTransferObject : ITransferObject,IPrimaryKeyAccessor
{
    protected PrimaryKey _primaryKey;

    /// <summary>
    /// The key column: non-nullable and written at index 0 as a boxed int. Both SetObject and the
    /// key's setter delegate unbox it with (int).
    /// </summary>
    protected int syncsotaskId;

	protected Nullable<int> associateId;

	protected Nullable<int> soAssociateId;

	protected Nullable<int> appointmentId;

	protected Nullable<int> contactId;

	protected Nullable<int> personId;

	protected Nullable<int> doBy;

	protected String externalId;

	protected String externalInstanceId;

	protected Nullable<int> lastModificationTimeHi;

	protected Nullable<int> lastModificationTimeLo;

	protected Nullable<int> recurring;

	protected Nullable<int> updateddate;

	protected String externalHash;

	protected String internalHash;

    public SyncsotaskTransferObject() 
    {
        // Binds key position 0, of type int, to syncsotaskId. GetID returns this same instance,
        // whose delegates read and write the field directly.
        _primaryKey = new PrimaryKey(
        new PrimaryKeyValue(0,typeof(int),delegate{ return this.syncsotaskId; },delegate(object value){this.syncsotaskId = (int)value; }));
    }

    PrimaryKey IPrimaryKeyAccessor.GetID()
    {
        return _primaryKey;
    }
	
	void IPrimaryKeyAccessor.SetID(PrimaryKey key)
    {
        // Copies Values rather than storing the caller's PrimaryKey, unlike the key-less row types
        // that replace their key outright.
        _primaryKey.Values = key.Values;
    }

    object[] ITransferObject.GetObject()
    {
        // Each entry is boxed, then ?? swaps null for DBNull.Value. For example, doBy null puts
        // DBNull.Value at index 6, and recurring 1 puts a boxed 1 at index 11.
        return new object[]{
            (object)this.syncsotaskId,
            (object)this.associateId ?? DBNull.Value,
            (object)this.soAssociateId ?? DBNull.Value,
            (object)this.appointmentId ?? DBNull.Value,
            (object)this.contactId ?? DBNull.Value,
            (object)this.personId ?? DBNull.Value,
            (object)this.doBy ?? DBNull.Value,
            (object)this.externalId ?? DBNull.Value,
            (object)this.externalInstanceId ?? DBNull.Value,
            (object)this.lastModificationTimeHi ?? DBNull.Value,
            (object)this.lastModificationTimeLo ?? DBNull.Value,
            (object)this.recurring ?? DBNull.Value,
            (object)this.updateddate ?? DBNull.Value,
            (object)this.externalHash ?? DBNull.Value,
            (object)this.internalHash ?? DBNull.Value
        };
    }
	
    void ITransferObject.SetObject(IFactoryTypeConverter typeConverter,object[] values)
    {
        // Converter-free path: values must hold at least fifteen entries of the exact field types.
        // A boxed long in an id column, or a non-string in a string column, throws
        // InvalidCastException.
        if (typeConverter == null)
        {
            this.syncsotaskId = (int)values[0];
            this.associateId = (Nullable<int>)(values[1] == DBNull.Value ? null : values[1]);
            this.soAssociateId = (Nullable<int>)(values[2] == DBNull.Value ? null : values[2]);
            this.appointmentId = (Nullable<int>)(values[3] == DBNull.Value ? null : values[3]);
            this.contactId = (Nullable<int>)(values[4] == DBNull.Value ? null : values[4]);
            this.personId = (Nullable<int>)(values[5] == DBNull.Value ? null : values[5]);
            this.doBy = (Nullable<int>)(values[6] == DBNull.Value ? null : values[6]);
            this.externalId = (String)(values[7] == DBNull.Value ? null : values[7]);
            this.externalInstanceId = (String)(values[8] == DBNull.Value ? null : values[8]);
            this.lastModificationTimeHi = (Nullable<int>)(values[9] == DBNull.Value ? null : values[9]);
            this.lastModificationTimeLo = (Nullable<int>)(values[10] == DBNull.Value ? null : values[10]);
            this.recurring = (Nullable<int>)(values[11] == DBNull.Value ? null : values[11]);
            this.updateddate = (Nullable<int>)(values[12] == DBNull.Value ? null : values[12]);
            this.externalHash = (String)(values[13] == DBNull.Value ? null : values[13]);
            this.internalHash = (String)(values[14] == DBNull.Value ? null : values[14]);
            // Returning here stops the converter path below from calling ConvertSetValue on a null
            // converter.
            return;
        }
        
        // Converter path: each value goes to ConvertSetValue with its target type, and the cast
        // then needs a result of that type. A null returned for the id throws
        // NullReferenceException on unboxing.
        this.syncsotaskId = (int)typeConverter.ConvertSetValue(values[0],typeof(int));
            
        this.associateId = (Nullable<int>)typeConverter.ConvertSetValue(values[1],typeof(Nullable<int>));
            
        this.soAssociateId = (Nullable<int>)typeConverter.ConvertSetValue(values[2],typeof(Nullable<int>));
            
        this.appointmentId = (Nullable<int>)typeConverter.ConvertSetValue(values[3],typeof(Nullable<int>));
            
        this.contactId = (Nullable<int>)typeConverter.ConvertSetValue(values[4],typeof(Nullable<int>));
            
        this.personId = (Nullable<int>)typeConverter.ConvertSetValue(values[5],typeof(Nullable<int>));
            
        this.doBy = (Nullable<int>)typeConverter.ConvertSetValue(values[6],typeof(Nullable<int>));
            
        this.externalId = (String)typeConverter.ConvertSetValue(values[7],typeof(String));
            
        this.externalInstanceId = (String)typeConverter.ConvertSetValue(values[8],typeof(String));
            
        this.lastModificationTimeHi = (Nullable<int>)typeConverter.ConvertSetValue(values[9],typeof(Nullable<int>));
            
        this.lastModificationTimeLo = (Nullable<int>)typeConverter.ConvertSetValue(values[10],typeof(Nullable<int>));
            
        this.recurring = (Nullable<int>)typeConverter.ConvertSetValue(values[11],typeof(Nullable<int>));
            
        this.updateddate = (Nullable<int>)typeConverter.ConvertSetValue(values[12],typeof(Nullable<int>));
            
        this.externalHash = (String)typeConverter.ConvertSetValue(values[13],typeof(String));
            
        this.internalHash = (String)typeConverter.ConvertSetValue(values[14],typeof(String));
    }
}
}
