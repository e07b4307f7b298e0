using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Structure;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>
    /// Transferobject which contains row data for the database table TraveltransactionlogUpdatedTasksTuple.
    /// </summary>
    public class TraveltransactionlogUpdatedTasksTupleTransferObject: ITransferObject, IPrimaryKeyAccessor
    {
        #region PrimaryKeys
        /// <summary>
        /// Primairy Key for the Transferobjects. The PrimaryKeyValue objects contains getter and setter delegates.
        /// This is used for inserting and updating rows.
        /// </summary>
        protected PrimaryKey _primaryKey;
        #endregion

        #region Properties
        /// <summary>
        /// This property, maps the column 'TRAVELTRANSACTIONLOGID' in the database table. The column has the following properties: not null.
        /// </summary>
        protected int traveltransactionlogId;
        /// <summary>
        /// This property, maps the column 'TTIME' in the database table. The column has the following properties: not null.
        /// </summary>
        protected int ttime;
        /// <summary>
        /// This property, maps the column 'PREV_RECORD_ID' in the database table. The column has the following properties: not null.
        /// </summary>
        protected int prevRecordId;
        /// <summary>
        /// This property, maps the column 'TRAVELTRANSACTIONLOGTYPE' in the database table. The column has the following properties: not null.
        /// </summary>
        protected short traveltransactionlogType;
        /// <summary>
        /// This property, maps the column 'TRAVELTRANSACTIONLOG_ASSOCIATEID' in the database table. The column has the following properties: not null.
        /// </summary>
        protected int traveltransactionlogAssociateId;
        /// <summary>
        /// This property, maps the column 'TABLENUMBER' in the database table. The column has the following properties: not null.
        /// </summary>
        protected short tablenumber;
        /// <summary>
        /// This property, maps the column 'RECORDID' in the database table. The column has the following properties: not null.
        /// </summary>
        protected int recordId;
        /// <summary>
        /// This property, maps the column 'FLAGS' in the database table. The column has the following properties: default value = (0), not null.
        /// </summary>
        protected Nullable<short> flags;
        /// <summary>
        /// This property, maps the column 'APPLICATIONID' in the database table. The column has the following properties: not null.
        /// </summary>
        protected Nullable<int> applicationId;
        /// <summary>
        /// This property, maps the column 'APPOINTMENTID' in the database table. The column has the following properties: not null.
        /// </summary>
        protected int appointmentId;
        /// <summary>
        /// This property, maps the column 'APPOINTMENTTYPE' in the database table. The column has the following properties: not null.
        /// </summary>
        protected Nullable<short> appointmentType;
        /// <summary>
        /// This property, maps the column 'APPOINTMENT_ASSOCIATEID' in the database table. The column has the following properties: not null.
        /// </summary>
        protected int appointmentAssociateId;
        /// <summary>
        /// This property, maps the column 'DO_BY_ASSOCIATEID' in the database table. The column has the following properties: not null.
        /// </summary>
        protected Nullable<int> doBy;
        #endregion

        /// <summary>
        /// Create a new Transferobject, and initialize the primairy key.
        /// </summary>
        public TraveltransactionlogUpdatedTasksTupleTransferObject()
        {
            // The key is composite: two int parts, read and written through these delegates, so
            // the key always reflects the current field values rather than a copy taken here.
            _primaryKey = new PrimaryKey(new PrimaryKeyValue[] { new PrimaryKeyValue(0, typeof(int), delegate() { return traveltransactionlogId; }, delegate(object value) { traveltransactionlogId = (int)value; }),
                                                                 new PrimaryKeyValue(0, typeof(int), delegate() { return appointmentId; }, delegate(object value) { appointmentId = (int)value; }) });
        }

        #region IPrimaryKeyAccessor Members

        /// <summary>
        /// Returns the same PrimaryKey instance built in the constructor.
        /// </summary>
        PrimaryKey IPrimaryKeyAccessor.GetID()
        {
            return _primaryKey;
        }

        /// <summary>
        /// The given key's values are written through the delegates bound to this object's fields,
        /// traveltransactionlogId and appointmentId.
        /// </summary>
        void IPrimaryKeyAccessor.SetID(PrimaryKey key)
        {
            _primaryKey.Values = key.Values;
        }

        #endregion

        #region ITransferObject Members

        /// <summary>
        /// the method will return all the objects in an array of objects.
        /// </summary>
        /// <returns>object[] contains the objects off the TransferObject.</returns>
        object[] ITransferObject.GetObject()
        {
            // The array order is the column order the SetObject indexes expect: 13 values, 0 to
            // 12. Nullable fields are sent as DBNull.Value when they have no value, so the writer
            // never sees a null Nullable.
            return new object[] { traveltransactionlogId, ttime, prevRecordId, traveltransactionlogType, traveltransactionlogAssociateId, tablenumber, recordId, (flags == null ? DBNull.Value : (object)flags.Value), (applicationId == null ? DBNull.Value : (object)applicationId.Value), appointmentId, (appointmentType == null ? DBNull.Value : (object)appointmentType.Value), appointmentAssociateId, (doBy == null ? DBNull.Value : (object)doBy.Value) };
        }

        /// <summary>
        /// The method will set the object from the database values.
        /// </summary>
        /// <param name="typeConverter">Interface reference which have the option to convert.(if it is not null)</param>
        /// <param name="values">The array of objects from the database.</param>
        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
        {
            // Without a converter, values must already have the exact CLR types: unboxing an int
            // column that arrives as a long or decimal throws InvalidCastException.
            if(typeConverter == null)
            {
                traveltransactionlogId = (int)values[0];
                ttime = (int)values[1];
                prevRecordId = (int)values[2];
                // Convert.ToInt16 accepts any numeric box, e.g. an int 3 becomes short 3, but
                // throws OverflowException beyond -32768 to 32767.
                traveltransactionlogType = Convert.ToInt16(values[3]);
                traveltransactionlogAssociateId = (int)values[4];
                tablenumber = Convert.ToInt16(values[5]);
                recordId = (int)values[6];
                // An unboxing cast to Nullable<short> needs a boxed short; a boxed int here throws
                // even though the value would fit.
                flags = (values[7] == DBNull.Value ? null : (Nullable<short>)values[7]);
                applicationId = (values[8] == DBNull.Value ? null : (Nullable<int>)values[8]);
                appointmentId = (int)values[9];
                appointmentType = (values[10] == DBNull.Value ? null : (Nullable<short>)values[10]);
                appointmentAssociateId = (int)values[11];
                // DBNull maps to null here; every non-nullable field above throws on DBNull
                // instead.
                doBy = (values[12] == DBNull.Value ? null : (Nullable<int>)values[12]);
            }
            else
            {
                // With a converter, each value is handed over with its target type, and DBNull
                // handling is left to the converter.
                this.traveltransactionlogId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
                this.ttime = (int)typeConverter.ConvertSetValue(values[1], typeof(int));
                this.prevRecordId = (int)typeConverter.ConvertSetValue(values[2], typeof(int));
                this.traveltransactionlogType = (short)typeConverter.ConvertSetValue(values[3], typeof(short));
                this.traveltransactionlogAssociateId = (int)typeConverter.ConvertSetValue(values[4], typeof(int));
                this.tablenumber = (short)typeConverter.ConvertSetValue(values[5], typeof(short));
                this.recordId = (int)typeConverter.ConvertSetValue(values[6], typeof(int));
                this.flags = (Nullable<short>)typeConverter.ConvertSetValue(values[7], typeof(Nullable<short>));
                this.applicationId = (Nullable<int>)typeConverter.ConvertSetValue(values[8], typeof(Nullable<int>));
                this.appointmentId = (int)typeConverter.ConvertSetValue(values[9], typeof(int));
                this.appointmentType = (Nullable<short>)typeConverter.ConvertSetValue(values[10], typeof(Nullable<short>));
                this.appointmentAssociateId = (int)typeConverter.ConvertSetValue(values[11], typeof(int));
                this.doBy = (Nullable<int>)typeConverter.ConvertSetValue(values[12], typeof(Nullable<int>));
            }
        }
        #endregion
    }
}
