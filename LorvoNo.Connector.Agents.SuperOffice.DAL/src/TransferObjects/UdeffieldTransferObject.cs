/*
 * Maps one 36-column row onto typed fields and back for the CalbeNia DAL, which reaches it only
 * through the explicitly implemented ITransferObject and IPrimaryKeyAccessor members. The primary
 * key is uDefFieldId, and getter and setter delegates connect the key to that field. GetObject
 * writes the columns in declaration order and turns each null nullable value or null string into
 * DBNull.Value. SetObject reads the same 36 positions back, with direct casts when no converter is
 * given, or by asking the converter for each field's type. Any change to the column order has to
 * be made in both methods together.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{

    /// <summary>
    /// UdeffieldTransferObject TransferObject
    /// </summary>
    public class UdeffieldTransferObject : CalbeNia.DAL.Interface.ITransferObject, CalbeNia.DAL.Interface.IPrimaryKeyAccessor
    {
        /// <summary>
        /// Holds a single key value bound to uDefFieldId by delegates; SetID reassigns only its
        /// Values, so SetID never replaces this PrimaryKey instance.
        /// </summary>
        protected CalbeNia.DAL.PrimaryKey _primaryKey;

        /// <summary>
        /// Non-nullable columns such as this go out unchanged, never as DBNull.Value, so a freshly
        /// constructed object sends 0 for each int and short.
        /// </summary>
        protected int uDefFieldId;
        protected short ownerTableId;
        protected short tabOrder;
        protected short fieldType;
        /// <summary>
        /// Nullable columns like this go out as DBNull.Value when empty and come back as null when
        /// values holds DBNull.Value at their position.
        /// </summary>
        protected System.Nullable<short> listTableId;
        protected int uDListDefinitionId;
        protected int columnId;
        protected System.Nullable<short> textLength;
        /// <summary>
        /// String columns follow the same rule: null goes out as DBNull.Value, and DBNull.Value
        /// read back becomes null.
        /// </summary>
        protected string fieldDefault;
        protected System.Nullable<short> indexed;
        protected short mandatory;
        protected System.Nullable<short> readOnly_;
        protected string tooltip;
        protected string fieldLabel;
        protected System.Nullable<short> labelLeft;
        protected System.Nullable<short> labelTop;
        protected System.Nullable<short> labelWidth;
        protected System.Nullable<short> labelHeight;
        protected System.Nullable<short> fieldLeft;
        protected System.Nullable<short> fieldTop;
        protected System.Nullable<short> fieldWidth;
        protected System.Nullable<short> fieldHeight;
        protected System.Nullable<short> version;
        protected System.Nullable<int> lastVersionId;
        protected System.Nullable<short> page1LineNo;
        protected int registered;
        protected int registeredAssociateId;
        protected int updated;
        protected int updatedAssociateId;
        protected short updatedCount;
        protected System.Nullable<int> udefIdentity;
        protected System.Nullable<short> hideLabel;
        protected System.Nullable<short> justification;
        protected string progId;
        protected string formatMask;
        protected string shortLabel;

        /// <summary>
        /// Default Constructor for UdeffieldTransferObject
        /// </summary>
        public UdeffieldTransferObject()
        {
            // The getter delegate reads uDefFieldId each time it is invoked, so it returns 0 until
            // SetObject or the setter assigns the field. The setter unboxes its argument to int,
            // so any other boxed type throws InvalidCastException.
            _primaryKey = new CalbeNia.DAL.PrimaryKey(
                new CalbeNia.DAL.PrimaryKeyValue(0, typeof(int),
                    delegate() { return this.uDefFieldId; },
                    delegate(object value) { this.uDefFieldId = (int)value; }
                )
            );
        }

        #region IPrimaryKeyAccessor Members

        CalbeNia.DAL.PrimaryKey CalbeNia.DAL.Interface.IPrimaryKeyAccessor.GetID()
        {
            return _primaryKey;
        }

        /// <summary>
        /// The supplied key's values are written into uDefFieldId through this object's key.
        /// </summary>
        void CalbeNia.DAL.Interface.IPrimaryKeyAccessor.SetID(CalbeNia.DAL.PrimaryKey key)
        {
            // A null key throws NullReferenceException at key.Values before this key is changed.
            _primaryKey.Values = key.Values;
        }

        #endregion

        #region ITransferObject Members

        /// <summary>
        /// Array positions are the contract with SetObject: index 0 is uDefFieldId, 4 is
        /// listTableId and 35 is shortLabel. Both methods must list the same 36 columns in the same
        /// order.
        /// </summary>
        object[] CalbeNia.DAL.Interface.ITransferObject.GetObject()
        {
            // Each nullable is unwrapped through .Value and cast to object, so only the underlying
            // short or int is boxed. That cast also gives the conditional a common type with
            // DBNull.
            return new object[]
            {
                this.uDefFieldId,
                this.ownerTableId,
                this.tabOrder,
                this.fieldType,
                this.listTableId == null ? System.DBNull.Value : (object)this.listTableId.Value,
                this.uDListDefinitionId,
                this.columnId,
                this.textLength == null ? System.DBNull.Value : (object)this.textLength.Value,
                this.fieldDefault != null ? this.fieldDefault : System.DBNull.Value,
                this.indexed == null ? System.DBNull.Value : (object)this.indexed.Value,
                this.mandatory,
                this.readOnly_ == null ? System.DBNull.Value : (object)this.readOnly_.Value,
                this.tooltip != null ? this.tooltip : System.DBNull.Value,
                this.fieldLabel != null ? this.fieldLabel : System.DBNull.Value,
                this.labelLeft == null ? System.DBNull.Value : (object)this.labelLeft.Value,
                this.labelTop == null ? System.DBNull.Value : (object)this.labelTop.Value,
                this.labelWidth == null ? System.DBNull.Value : (object)this.labelWidth.Value,
                this.labelHeight == null ? System.DBNull.Value : (object)this.labelHeight.Value,
                this.fieldLeft == null ? System.DBNull.Value : (object)this.fieldLeft.Value,
                this.fieldTop == null ? System.DBNull.Value : (object)this.fieldTop.Value,
                this.fieldWidth == null ? System.DBNull.Value : (object)this.fieldWidth.Value,
                this.fieldHeight == null ? System.DBNull.Value : (object)this.fieldHeight.Value,
                this.version == null ? System.DBNull.Value : (object)this.version.Value,
                this.lastVersionId == null ? System.DBNull.Value : (object)this.lastVersionId.Value,
                this.page1LineNo == null ? System.DBNull.Value : (object)this.page1LineNo.Value,
                this.registered,
                this.registeredAssociateId,
                this.updated,
                this.updatedAssociateId,
                this.updatedCount,
                this.udefIdentity == null ? System.DBNull.Value : (object)this.udefIdentity.Value,
                this.hideLabel == null ? System.DBNull.Value : (object)this.hideLabel.Value,
                this.justification == null ? System.DBNull.Value : (object)this.justification.Value,
                this.progId != null ? this.progId : System.DBNull.Value,
                this.formatMask != null ? this.formatMask : System.DBNull.Value,
                this.shortLabel != null ? this.shortLabel : System.DBNull.Value,
            };
        }

        /// <summary>
        /// Expects at least 36 entries in GetObject's order. A shorter array throws
        /// IndexOutOfRangeException at the first missing index, after the earlier fields have
        /// already been overwritten.
        /// </summary>
        void CalbeNia.DAL.Interface.ITransferObject.SetObject(CalbeNia.DAL.Interface.IFactoryTypeConverter typeConverter, object[] values)
        {
            // A null converter selects raw casts, which need the boxed types in values to match
            // exactly. Otherwise each column goes through ConvertSetValue with the field's
            // declared type.
            if (typeConverter == null)
            {
                // Direct unboxing: values[0] must be a boxed int; DBNull.Value or a boxed long
                // throws InvalidCastException.
                this.uDefFieldId = ((int)values[0]);
                // Convert.ToInt16 accepts any integer type or numeric string, so a boxed int 12
                // becomes (short)12. A value above 32767 throws OverflowException, and
                // DBNull.Value throws InvalidCastException.
                this.ownerTableId = System.Convert.ToInt16(values[1]);
                this.tabOrder = System.Convert.ToInt16(values[2]);
                this.fieldType = System.Convert.ToInt16(values[3]);
                // Unlike the non-nullable shorts, nullable columns are unboxed directly:
                // DBNull.Value becomes null and a boxed short keeps its value, but a boxed int
                // such as 5 throws InvalidCastException rather than being narrowed.
                this.listTableId = ((System.Nullable<short>)(values[4] == System.DBNull.Value ? null : values[4]));
                this.uDListDefinitionId = ((int)values[5]);
                this.columnId = ((int)values[6]);
                this.textLength = ((System.Nullable<short>)(values[7] == System.DBNull.Value ? null : values[7]));
                // DBNull.Value becomes null, and any other non-string object makes the cast throw
                // InvalidCastException.
                this.fieldDefault = ((string)(values[8] == System.DBNull.Value ? null : values[8]));
                this.indexed = ((System.Nullable<short>)(values[9] == System.DBNull.Value ? null : values[9]));
                this.mandatory = System.Convert.ToInt16(values[10]);
                this.readOnly_ = ((System.Nullable<short>)(values[11] == System.DBNull.Value ? null : values[11]));
                this.tooltip = ((string)(values[12] == System.DBNull.Value ? null : values[12]));
                this.fieldLabel = ((string)(values[13] == System.DBNull.Value ? null : values[13]));
                this.labelLeft = ((System.Nullable<short>)(values[14] == System.DBNull.Value ? null : values[14]));
                this.labelTop = ((System.Nullable<short>)(values[15] == System.DBNull.Value ? null : values[15]));
                this.labelWidth = ((System.Nullable<short>)(values[16] == System.DBNull.Value ? null : values[16]));
                this.labelHeight = ((System.Nullable<short>)(values[17] == System.DBNull.Value ? null : values[17]));
                this.fieldLeft = ((System.Nullable<short>)(values[18] == System.DBNull.Value ? null : values[18]));
                this.fieldTop = ((System.Nullable<short>)(values[19] == System.DBNull.Value ? null : values[19]));
                this.fieldWidth = ((System.Nullable<short>)(values[20] == System.DBNull.Value ? null : values[20]));
                this.fieldHeight = ((System.Nullable<short>)(values[21] == System.DBNull.Value ? null : values[21]));
                this.version = ((System.Nullable<short>)(values[22] == System.DBNull.Value ? null : values[22]));
                // lastVersionId is int?, so values[23] must be a boxed int or DBNull.Value.
                this.lastVersionId = ((System.Nullable<int>)(values[23] == System.DBNull.Value ? null : values[23]));
                this.page1LineNo = ((System.Nullable<short>)(values[24] == System.DBNull.Value ? null : values[24]));
                // The registered and updated columns and their associate ids are plain ints, with
                // no DBNull handling on this path.
                this.registered = ((int)values[25]);
                this.registeredAssociateId = ((int)values[26]);
                this.updated = ((int)values[27]);
                this.updatedAssociateId = ((int)values[28]);
                // updatedCount goes through Convert.ToInt16 like the other non-nullable shorts, so
                // it accepts wider integer types within -32768 to 32767.
                this.updatedCount = System.Convert.ToInt16(values[29]);
                this.udefIdentity = ((System.Nullable<int>)(values[30] == System.DBNull.Value ? null : values[30]));
                this.hideLabel = ((System.Nullable<short>)(values[31] == System.DBNull.Value ? null : values[31]));
                this.justification = ((System.Nullable<short>)(values[32] == System.DBNull.Value ? null : values[32]));
                this.progId = ((string)(values[33] == System.DBNull.Value ? null : values[33]));
                this.formatMask = ((string)(values[34] == System.DBNull.Value ? null : values[34]));
                this.shortLabel = ((string)(values[35] == System.DBNull.Value ? null : values[35]));
            }
            else
            {
                // Each converter result is cast straight to the field type, so the converter must
                // return exactly a boxed int here. A boxed short or long would throw
                // InvalidCastException.
                this.uDefFieldId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
                this.ownerTableId = (short)typeConverter.ConvertSetValue(values[1], typeof(short));
                this.tabOrder = (short)typeConverter.ConvertSetValue(values[2], typeof(short));
                this.fieldType = (short)typeConverter.ConvertSetValue(values[3], typeof(short));
                // For a short? target, the converter must return null or a boxed short. Returning
                // DBNull.Value itself would fail this cast.
                this.listTableId = (System.Nullable<short>)typeConverter.ConvertSetValue(values[4], typeof(System.Nullable<short>));
                this.uDListDefinitionId = (int)typeConverter.ConvertSetValue(values[5], typeof(int));
                this.columnId = (int)typeConverter.ConvertSetValue(values[6], typeof(int));
                this.textLength = (System.Nullable<short>)typeConverter.ConvertSetValue(values[7], typeof(System.Nullable<short>));
                // A string target accepts only null or a string, so the converter has to turn
                // DBNull.Value into null for this cast to succeed.
                this.fieldDefault = (string)typeConverter.ConvertSetValue(values[8], typeof(string));
                this.indexed = (System.Nullable<short>)typeConverter.ConvertSetValue(values[9], typeof(System.Nullable<short>));
                this.mandatory = (short)typeConverter.ConvertSetValue(values[10], typeof(short));
                this.readOnly_ = (System.Nullable<short>)typeConverter.ConvertSetValue(values[11], typeof(System.Nullable<short>));
                this.tooltip = (string)typeConverter.ConvertSetValue(values[12], typeof(string));
                this.fieldLabel = (string)typeConverter.ConvertSetValue(values[13], typeof(string));
                this.labelLeft = (System.Nullable<short>)typeConverter.ConvertSetValue(values[14], typeof(System.Nullable<short>));
                this.labelTop = (System.Nullable<short>)typeConverter.ConvertSetValue(values[15], typeof(System.Nullable<short>));
                this.labelWidth = (System.Nullable<short>)typeConverter.ConvertSetValue(values[16], typeof(System.Nullable<short>));
                this.labelHeight = (System.Nullable<short>)typeConverter.ConvertSetValue(values[17], typeof(System.Nullable<short>));
                this.fieldLeft = (System.Nullable<short>)typeConverter.ConvertSetValue(values[18], typeof(System.Nullable<short>));
                this.fieldTop = (System.Nullable<short>)typeConverter.ConvertSetValue(values[19], typeof(System.Nullable<short>));
                this.fieldWidth = (System.Nullable<short>)typeConverter.ConvertSetValue(values[20], typeof(System.Nullable<short>));
                this.fieldHeight = (System.Nullable<short>)typeConverter.ConvertSetValue(values[21], typeof(System.Nullable<short>));
                this.version = (System.Nullable<short>)typeConverter.ConvertSetValue(values[22], typeof(System.Nullable<short>));
                this.lastVersionId = (System.Nullable<int>)typeConverter.ConvertSetValue(values[23], typeof(System.Nullable<int>));
                this.page1LineNo = (System.Nullable<short>)typeConverter.ConvertSetValue(values[24], typeof(System.Nullable<short>));
                this.registered = (int)typeConverter.ConvertSetValue(values[25], typeof(int));
                this.registeredAssociateId = (int)typeConverter.ConvertSetValue(values[26], typeof(int));
                this.updated = (int)typeConverter.ConvertSetValue(values[27], typeof(int));
                this.updatedAssociateId = (int)typeConverter.ConvertSetValue(values[28], typeof(int));
                this.updatedCount = (short)typeConverter.ConvertSetValue(values[29], typeof(short));
                this.udefIdentity = (System.Nullable<int>)typeConverter.ConvertSetValue(values[30], typeof(System.Nullable<int>));
                this.hideLabel = (System.Nullable<short>)typeConverter.ConvertSetValue(values[31], typeof(System.Nullable<short>));
                this.justification = (System.Nullable<short>)typeConverter.ConvertSetValue(values[32], typeof(System.Nullable<short>));
                this.progId = (string)typeConverter.ConvertSetValue(values[33], typeof(string));
                this.formatMask = (string)typeConverter.ConvertSetValue(values[34], typeof(string));
                this.shortLabel = (string)typeConverter.ConvertSetValue(values[35], typeof(string));
            }
        }

        #endregion
    }
}
