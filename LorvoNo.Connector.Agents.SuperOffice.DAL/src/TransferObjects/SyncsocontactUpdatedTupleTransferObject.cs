/*
 * Reads and writes a two-column row of contact and person ids, using DBNull.Value for null on the
 * way out. Its PrimaryKey starts empty and SetID replaces it outright.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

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
    /// This type converts each non-null value to int, so any numeric id type returned
    /// by the provider is accepted.
    /// </summary>
    void ITransferObject.SetObject(IFactoryTypeConverter typeConverter,object[] values)
    {
        // The typeConverter argument is not used. C# null and DBNull.Value both give null, and
        // other values go through Convert.ToInt32. A boxed long 42 becomes 42, and one above
        // int.MaxValue throws OverflowException.
        this.contactId = (values[0] == null || values[0] == DBNull.Value) ? (Nullable<int>)null : Convert.ToInt32(values[0]);
        this.personId = (values[1] == null || values[1] == DBNull.Value) ? (Nullable<int>)null : Convert.ToInt32(values[1]);
    }
}
}
