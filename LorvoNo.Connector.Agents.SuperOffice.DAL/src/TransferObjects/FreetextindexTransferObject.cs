/*
 * Holds one row of seven non-nullable integer and short columns and moves it between the data
 * layer and object arrays. The constructor binds a one-column integer primary key to
 * freetextindexId through delegates, which GetID and SetID use. GetObject emits the fields in a
 * fixed seven-slot order, and SetObject reads them back in that order by casting or through a type
 * converter.
 */
using System;
using CalbeNia.DAL;
using LorvoNo.Connector.Agents.SuperOffice.SDD;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    public class FreetextindexTransferObject : ITransferObject, IPrimaryKeyAccessor
    {
        protected PrimaryKey _primaryKey;

        protected int freetextindexId;

        protected int freetextwordsId;

        protected System.Int16 tableId;

        protected int recordId;

        protected System.Int16 ownertableId;

        protected int ownerrecordId;

        protected System.Int16 infile;

        public FreetextindexTransferObject()
        {
            this._primaryKey = new PrimaryKey(new PrimaryKeyValue[] { new PrimaryKeyValue(0, typeof(int),
                delegate() { return this.freetextindexId; },
                delegate(object value) { this.freetextindexId = (int)value; }) });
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
            // No field here is nullable, so no DBNull mapping is done and each value is boxed as
            // is.
            return new object[]
            {
                this.freetextindexId,
                this.freetextwordsId,
                this.tableId,
                this.recordId,
                this.ownertableId,
                this.ownerrecordId,
                this.infile,
            };
        }

        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
        {
            // Without a converter, the int slots must hold boxed ints exactly. The three short
            // slots go through Convert.ToInt16, which accepts any convertible number within Int16
            // range. A DBNull in any slot throws InvalidCastException.
            if (typeConverter == null)
            {
                this.freetextindexId = (int)values[0];
                this.freetextwordsId = (int)values[1];
                this.tableId = Convert.ToInt16(values[2]);
                this.recordId = (int)values[3];
                this.ownertableId = Convert.ToInt16(values[4]);
                this.ownerrecordId = (int)values[5];
                this.infile = Convert.ToInt16(values[6]);
            }
            else
            {
                // Each slot is passed to ConvertSetValue with its field type, and the result is
                // unboxed. An array shorter than seven slots throws IndexOutOfRangeException.
                this.freetextindexId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
                this.freetextwordsId = (int)typeConverter.ConvertSetValue(values[1], typeof(int));
                this.tableId = (System.Int16)typeConverter.ConvertSetValue(values[2], typeof(System.Int16));
                this.recordId = (int)typeConverter.ConvertSetValue(values[3], typeof(int));
                this.ownertableId = (System.Int16)typeConverter.ConvertSetValue(values[4], typeof(System.Int16));
                this.ownerrecordId = (int)typeConverter.ConvertSetValue(values[5], typeof(int));
                this.infile = (System.Int16)typeConverter.ConvertSetValue(values[6], typeof(System.Int16));
            }
        }
    }
}
