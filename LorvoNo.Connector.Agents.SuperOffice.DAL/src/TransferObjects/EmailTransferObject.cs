/*
 * Holds one email row as plain fields and moves it between the data layer and object arrays. The
 * constructor ties a single integer primary key to emailId through getter and setter delegates,
 * which GetID and SetID then use. GetObject flattens the fields into a 20-slot array. SetObject
 * fills the fields back from an array in the same slot order, either by direct casts or through a
 * supplied type converter.
 */
using System;
using CalbeNia.DAL;
using LorvoNo.Connector.Agents.SuperOffice.SDD;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    public class EmailTransferObject : ITransferObject, IPrimaryKeyAccessor
    {
        /// <summary>
        /// Built once in the constructor, and GetID returns this same instance on every call. It
        /// holds delegates rather than a stored value, so reading it reports whatever emailId holds
        /// at that moment.
        /// </summary>
        protected PrimaryKey _primaryKey;

        protected int emailId;

        /// <summary>
        /// Columns that may be NULL are held as Nullable&lt;int&gt; so a database NULL survives a
        /// round trip. GetObject turns null into DBNull.Value, and the direct path of SetObject
        /// turns DBNull.Value back into null.
        /// </summary>
        protected Nullable<int> contactId;

        protected Nullable<int> personId;

        protected Nullable<int> projectId;

        protected Nullable<int> reservedId1;

        protected Nullable<int> reservedId2;

        protected string protocol;

        /// <summary>
        /// On the direct path, SetObject reads non-null short columns with Convert.ToInt16, so a
        /// boxed int or other number is accepted. For example, a boxed int 5 becomes 5, while a
        /// value outside -32768 to 32767 throws OverflowException.
        /// </summary>
        protected System.Int16 type;

        protected string description;

        protected string emailAddress;

        protected System.Int16 rank;

        protected int registered;

        protected int registeredAssociateId;

        protected int updated;

        protected int updatedAssociateId;

        protected System.Int16 updatedCount;

        protected Nullable<System.Int16> bounceCount;

        protected Nullable<int> lastBounce;

        protected Nullable<int> lastSent;

        protected Nullable<int> dbiAgentId;

        public EmailTransferObject()
        {
            // The key has one column, at position 0, of type int. The two lambdas capture this
            // instance, so the key never keeps its own copy of the id; the getter reads emailId
            // each time it is asked.
            this._primaryKey = new PrimaryKey(new PrimaryKeyValue[] { new PrimaryKeyValue(0, typeof(int),
                delegate() { return this.emailId; },
                delegate(object value) { this.emailId = (int)value; }) });
        }

        PrimaryKey IPrimaryKeyAccessor.GetID()
        {
            return this._primaryKey;
        }

        void IPrimaryKeyAccessor.SetID(PrimaryKey key)
        {
            // The given key's values are written through the delegate-backed key into emailId.
            this._primaryKey.Values = key.Values;
        }

        object[] ITransferObject.GetObject()
        {
            // The slot order here is the contract with SetObject. Index 0 is emailId, 1 to 5 are
            // the nullable ids, 6 is protocol, 7 is type, 8 and 9 are the two strings, 10 to 15
            // are rank and the audit fields, and 16 to 19 are the bounce, send and agent fields.
            // Adding or moving a field means changing both methods in step.
            return new object[]
            {
                this.emailId,
                this.contactId==null ? System.DBNull.Value : (object)this.contactId.Value,
                this.personId==null ? System.DBNull.Value : (object)this.personId.Value,
                this.projectId==null ? System.DBNull.Value : (object)this.projectId.Value,
                this.reservedId1==null ? System.DBNull.Value : (object)this.reservedId1.Value,
                this.reservedId2==null ? System.DBNull.Value : (object)this.reservedId2.Value,
                this.protocol==null ? System.DBNull.Value : (object)this.protocol,
                this.type,
                this.description,
                this.emailAddress,
                this.rank,
                this.registered,
                this.registeredAssociateId,
                this.updated,
                this.updatedAssociateId,
                this.updatedCount,
                this.bounceCount==null ? System.DBNull.Value : (object)this.bounceCount.Value,
                this.lastBounce==null ? System.DBNull.Value : (object)this.lastBounce.Value,
                this.lastSent==null ? System.DBNull.Value : (object)this.lastSent.Value,
                this.dbiAgentId==null ? System.DBNull.Value : (object)this.dbiAgentId.Value,
            };
        }

        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
        {
            // Without a converter, each slot is unboxed straight to its field type, so the boxed
            // runtime type must match. For example, a boxed long in an int slot throws
            // InvalidCastException. The array must hold at least 20 slots.
            if (typeConverter == null)
            {
                this.emailId = (int)values[0];
                this.contactId = (values[1] == System.DBNull.Value ? null : (Nullable<int>)values[1]);
                this.personId = (values[2] == System.DBNull.Value ? null : (Nullable<int>)values[2]);
                this.projectId = (values[3] == System.DBNull.Value ? null : (Nullable<int>)values[3]);
                this.reservedId1 = (values[4] == System.DBNull.Value ? null : (Nullable<int>)values[4]);
                this.reservedId2 = (values[5] == System.DBNull.Value ? null : (Nullable<int>)values[5]);
                this.protocol = (values[6] == System.DBNull.Value ? null : (string)values[6]);
                this.type = Convert.ToInt16(values[7]);
                this.description = (values[8] == System.DBNull.Value ? null : (string)values[8]);
                this.emailAddress = (values[9] == System.DBNull.Value ? null : (string)values[9]);
                this.rank = Convert.ToInt16(values[10]);
                this.registered = (int)values[11];
                this.registeredAssociateId = (int)values[12];
                this.updated = (int)values[13];
                this.updatedAssociateId = (int)values[14];
                this.updatedCount = Convert.ToInt16(values[15]);
                // Unlike the non-null short fields, bounceCount is unboxed directly as a nullable
                // short rather than passed through Convert.ToInt16, so a non-null value here must
                // already be a boxed short.
                this.bounceCount = (values[16] == System.DBNull.Value ? null : (Nullable<short>)values[16]);
                this.lastBounce = (values[17] == System.DBNull.Value ? null : (Nullable<int>)values[17]);
                this.lastSent = (values[18] == System.DBNull.Value ? null : (Nullable<int>)values[18]);
                this.dbiAgentId = (values[19] == System.DBNull.Value ? null : (Nullable<int>)values[19]);
            }
            else
            {
                // With a converter, no DBNull test is made here. Each slot goes to ConvertSetValue
                // unchanged, together with its field's type, and the result is cast to that type.
                this.emailId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
                this.contactId = (Nullable<int>)typeConverter.ConvertSetValue(values[1], typeof(Nullable<int>));
                this.personId = (Nullable<int>)typeConverter.ConvertSetValue(values[2], typeof(Nullable<int>));
                this.projectId = (Nullable<int>)typeConverter.ConvertSetValue(values[3], typeof(Nullable<int>));
                this.reservedId1 = (Nullable<int>)typeConverter.ConvertSetValue(values[4], typeof(Nullable<int>));
                this.reservedId2 = (Nullable<int>)typeConverter.ConvertSetValue(values[5], typeof(Nullable<int>));
                this.protocol = (string)typeConverter.ConvertSetValue(values[6], typeof(string));
                this.type = (System.Int16)typeConverter.ConvertSetValue(values[7], typeof(System.Int16));
                this.description = (string)typeConverter.ConvertSetValue(values[8], typeof(string));
                this.emailAddress = (string)typeConverter.ConvertSetValue(values[9], typeof(string));
                this.rank = (System.Int16)typeConverter.ConvertSetValue(values[10], typeof(System.Int16));
                this.registered = (int)typeConverter.ConvertSetValue(values[11], typeof(int));
                this.registeredAssociateId = (int)typeConverter.ConvertSetValue(values[12], typeof(int));
                this.updated = (int)typeConverter.ConvertSetValue(values[13], typeof(int));
                this.updatedAssociateId = (int)typeConverter.ConvertSetValue(values[14], typeof(int));
                this.updatedCount = (System.Int16)typeConverter.ConvertSetValue(values[15], typeof(System.Int16));
                this.bounceCount = (Nullable<System.Int16>)typeConverter.ConvertSetValue(values[16], typeof(Nullable<System.Int16>));
                this.lastBounce = (Nullable<int>)typeConverter.ConvertSetValue(values[17], typeof(Nullable<int>));
                this.lastSent = (Nullable<int>)typeConverter.ConvertSetValue(values[18], typeof(Nullable<int>));
                this.dbiAgentId = (Nullable<int>)typeConverter.ConvertSetValue(values[19], typeof(Nullable<int>));
            }
        }
    }
}
