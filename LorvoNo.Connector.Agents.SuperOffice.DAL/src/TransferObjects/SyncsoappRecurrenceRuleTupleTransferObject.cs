/*
 * Wraps a single nullable recurrenceRuleId as a one-element object array. It writes DBNull.Value
 * when the id is null and reads DBNull.Value back as null. With no key columns, the key is an
 * empty PrimaryKey that SetID replaces outright with the caller's object.
 */
using System;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    public class SyncsoappRecurrenceRuleTupleTransferObject : ITransferObject, IPrimaryKeyAccessor
    {

        protected PrimaryKey _primaryKey;

        /// <summary>Attribute mapping for recurrenceRuleId column</summary>
        protected System.Nullable<int> recurrenceRuleId;

        public SyncsoappRecurrenceRuleTupleTransferObject()
        {

            _primaryKey = new PrimaryKey();
        }

        PrimaryKey IPrimaryKeyAccessor.GetID()
        {
            return _primaryKey;
        }

        void IPrimaryKeyAccessor.SetID(PrimaryKey key)
        {
            // Adopts the caller's object as the key; a null key makes GetID return null.
            _primaryKey = key;
        }

        object[] ITransferObject.GetObject()
        {
            return new object[] {
                this.recurrenceRuleId == null ? (object)DBNull.Value : this.recurrenceRuleId.Value,
            };
        }

        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
        {
            if (typeConverter == null)
            {
                // A boxed int 9 gives recurrenceRuleId 9, and any other boxed type throws
                // InvalidCastException.
                this.recurrenceRuleId = (System.Nullable<int>)(values[0] == DBNull.Value ? null : values[0]);
            }
            else
            {
                this.recurrenceRuleId = (System.Nullable<int>)typeConverter.ConvertSetValue(values[0], typeof(System.Nullable<int>));
            }

        }
    }
}
