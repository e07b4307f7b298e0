/*
 * Transfers a nullable contact id and a nullable person id as a two-element object array in that
 * order, turning null into DBNull.Value and back. The PrimaryKey has no key value, and SetID swaps
 * in the caller's instance.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

public class SyncsotaskNewContactsTupleTransferObject : ITransferObject,IPrimaryKeyAccessor
{
    protected PrimaryKey _primaryKey;

    protected Nullable<int> contactId;

	protected Nullable<int> personId;

    public SyncsotaskNewContactsTupleTransferObject() 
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
	
    void ITransferObject.SetObject(IFactoryTypeConverter typeConverter,object[] values)
    {
        if (typeConverter == null)
        {
            // The values must already be boxed ints, since unboxing any other numeric type into
            // Nullable<int> throws InvalidCastException. The converter path below leaves that
            // conversion to ConvertSetValue.
            this.contactId = (Nullable<int>)(values[0] == DBNull.Value ? null : values[0]);
            this.personId = (Nullable<int>)(values[1] == DBNull.Value ? null : values[1]);
            return;
        }
        
        this.contactId = (Nullable<int>)typeConverter.ConvertSetValue(values[0],typeof(Nullable<int>));
            
        this.personId = (Nullable<int>)typeConverter.ConvertSetValue(values[1],typeof(Nullable<int>));
    }
}
}
