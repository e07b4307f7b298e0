namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

/// <summary>
/// Holds a contact and person id pair from a query result; it has no key, so the key starts empty.
/// </summary>
public class SyncsocontactUpdatedTupleTransferObject : ITransferObject,IPrimaryKeyAccessor
{
    protected PrimaryKey _primaryKey;

    protected Nullable<int> contactId;

	protected Nullable<int> personId;

    public SyncsocontactUpdatedTupleTransferObject() 
    {
        _primaryKey = new PrimaryKey();
    }

    PrimaryKey IPrimaryKeyAccessor.GetID()
    {
        return _primaryKey;
    }
	
	void IPrimaryKeyAccessor.SetID(PrimaryKey key)
    {
        _primaryKey = key;
    }

    object[] ITransferObject.GetObject()
    {
        return new object[]{
            (object)this.contactId ?? DBNull.Value,
            (object)this.personId ?? DBNull.Value
        };
    }
	
    /// <summary>
    /// This type ignores typeConverter and always casts directly, so a boxed value that is not
    /// exactly an int throws InvalidCastException, even when a converter is passed.
    /// </summary>
    void ITransferObject.SetObject(IFactoryTypeConverter typeConverter,object[] values)
    {
        this.contactId = (Nullable<int>)(values[0] == DBNull.Value ? null : values[0]);
        this.personId = (Nullable<int>)(values[1] == DBNull.Value ? null : values[1]);
    }
}
}
