/*
 * Maps a two-column record, an int key and a string, between a flat object array and fields, with
 * projectId as the single key column held through getter and setter delegates. GetObject turns a
 * null name into DBNull.Value, and SetObject reads indices 0 and 1 back.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects {
    public class ProjectNameTupleTransferObject : ITransferObject, IPrimaryKeyAccessor {
        protected PrimaryKey _primaryKey;
        protected int projectId;
        protected string name;

        public ProjectNameTupleTransferObject() {
            this._primaryKey = new PrimaryKey(new PrimaryKeyValue[] {
                    new PrimaryKeyValue(0, typeof(int), () => this.projectId, delegate (object value) {
                        this.projectId = (int)value;
                    })
                }
            );
        }

        PrimaryKey IPrimaryKeyAccessor.GetID() {
            return _primaryKey;
        }

        void IPrimaryKeyAccessor.SetID(PrimaryKey key) {
            _primaryKey.Values = key.Values;
        }

        object[] ITransferObject.GetObject() {
            return new object[]{
projectId
, name ?? (object) DBNull.Value
};
        }

        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values) {
            if (typeConverter != null) {
projectId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
name = (string)typeConverter.ConvertSetValue(values[1], typeof(string));
            } else {
// Unboxing with (int) means index 0 must hold a boxed Int32; DBNull.Value or a boxed long throws
// InvalidCastException.
projectId = (int)values[0];
name = (string)(values[1] == DBNull.Value ? null : values[1]);
            } 
        }
    }
}
