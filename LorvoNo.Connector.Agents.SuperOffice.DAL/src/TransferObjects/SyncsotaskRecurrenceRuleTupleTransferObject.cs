/*
 * Holds a single nullable recurrence rule id and moves it into and out of a one-element object
 * array, writing null as DBNull.Value. The PrimaryKey starts empty and SetID replaces it.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

public class SyncsotaskRecurrenceRuleTupleTransferObject : ITransferObject,IPrimaryKeyAccessor
{
    protected PrimaryKey _primaryKey;

    protected Nullable<int> recurrenceRuleId;

    public SyncsotaskRecurrenceRuleTupleTransferObject() 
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
            (object)this.recurrenceRuleId ?? DBNull.Value
        };
    }
	
    void ITransferObject.SetObject(IFactoryTypeConverter typeConverter,object[] values)
    {
        if (typeConverter == null)
        {
            // Only index 0 is read. DBNull.Value becomes null, and a value that is not a boxed int
            // throws InvalidCastException.
            this.recurrenceRuleId = (Nullable<int>)(values[0] == DBNull.Value ? null : values[0]);
            return;
        }
        
        this.recurrenceRuleId = (Nullable<int>)typeConverter.ConvertSetValue(values[0],typeof(Nullable<int>));
    }
}
}
