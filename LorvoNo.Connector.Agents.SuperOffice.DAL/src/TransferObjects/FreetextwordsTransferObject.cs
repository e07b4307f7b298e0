/*
 * Holds one row of an integer id and a word string for the data layer. The id is the single-column
 * primary key, bound to freetextwordsId through getter and setter delegates. GetObject and
 * SetObject share a two-slot order: the id at 0 and the word at 1.
 */
using System;
using CalbeNia.DAL;
using LorvoNo.Connector.Agents.SuperOffice.SDD;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    public class FreetextwordsTransferObject : ITransferObject, IPrimaryKeyAccessor
    {
        protected PrimaryKey _primaryKey;

        protected int freetextwordsId;

        protected string word;

        public FreetextwordsTransferObject()
        {
            this._primaryKey = new PrimaryKey(new PrimaryKeyValue[] { new PrimaryKeyValue(0, typeof(int),
                delegate() { return this.freetextwordsId; },
                delegate(object value) { this.freetextwordsId = (int)value; }) });
        }

        PrimaryKey IPrimaryKeyAccessor.GetID()
        {
            return this._primaryKey;
        }

        void IPrimaryKeyAccessor.SetID(PrimaryKey key)
        {
            this._primaryKey.Values = key.Values;
        }

        object[] ITransferObject.GetObject()
        {
            // No null mapping is done here, so a null word stays null in the array instead of
            // becoming DBNull.Value.
            return new object[] { this.freetextwordsId, this.word };
        }

        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
        {
            if (typeConverter == null)
            {
                this.freetextwordsId = (int)values[0];
                // Only the word slot is checked for DBNull. The id slot is unboxed directly and
                // throws if it holds DBNull or a non-int.
                this.word = (values[1] == System.DBNull.Value ? null : (string)values[1]);
            }
            else
            {
                // With a converter, both slots go to ConvertSetValue unchanged, each with its
                // field's type.
                this.freetextwordsId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
                this.word = (string)typeConverter.ConvertSetValue(values[1], typeof(string));
            }
        }
    }
}
