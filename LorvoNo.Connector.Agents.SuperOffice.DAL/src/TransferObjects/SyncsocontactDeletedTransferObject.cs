/*
 * Carries the three nullable ids of one row into an object array and back, in the order
 * associateId, contactId, personId, with null stored as DBNull.Value. Its PrimaryKey starts with
 * no key value and holds no delegates, so no field is tied to it.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

public class SyncsocontactDeletedTransferObject : ITransferObject,IPrimaryKeyAccessor
{
    protected PrimaryKey _primaryKey;

    protected Nullable<int> associateId;

	protected Nullable<int> contactId;

	protected Nullable<int> personId;

    public SyncsocontactDeletedTransferObject() 
    {
        _primaryKey = new PrimaryKey();
    }

    PrimaryKey IPrimaryKeyAccessor.GetID()
    {
        return _primaryKey;
    }
	
	void IPrimaryKeyAccessor.SetID(PrimaryKey key)
    {
        // Replaces the held key with the caller's instance instead of copying its values, so later
        // changes to that object show through GetID.
        _primaryKey = key;
    }

    object[] ITransferObject.GetObject()
    {
        return new object[]{
            (object)this.associateId ?? DBNull.Value,
            (object)this.contactId ?? DBNull.Value,
            (object)this.personId ?? DBNull.Value
        };
    }
	
    void ITransferObject.SetObject(IFactoryTypeConverter typeConverter,object[] values)
    {
        if (typeConverter == null)
        {
            this.associateId = (Nullable<int>)(values[0] == DBNull.Value ? null : values[0]);
            this.contactId = (Nullable<int>)(values[1] == DBNull.Value ? null : values[1]);
            this.personId = (Nullable<int>)(values[2] == DBNull.Value ? null : values[2]);
            return;
        }
        
        this.associateId = (Nullable<int>)typeConverter.ConvertSetValue(values[0],typeof(Nullable<int>));
            
        this.contactId = (Nullable<int>)typeConverter.ConvertSetValue(values[1],typeof(Nullable<int>));
            
        this.personId = (Nullable<int>)typeConverter.ConvertSetValue(values[2],typeof(Nullable<int>));
    }
}
}
