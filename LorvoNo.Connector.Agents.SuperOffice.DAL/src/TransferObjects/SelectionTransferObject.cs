/*
 * Maps one row of a 24-column selection table between typed fields and a positional object array,
 * in both directions. GetObject flattens the fields into an array in column order and turns null
 * nullable fields into DBNull.Value. SetObject reads the same indexes back, either by direct casts
 * or through a supplied converter. The constructor builds a one-part primary key whose delegates
 * read and write selectionId, and GetID and SetID expose that key. The array positions are the
 * contract both directions share, so GetObject and SetObject must change together.
 */
using System;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>
    /// Both interfaces are implemented explicitly, so GetObject, SetObject, GetID and SetID can be
    /// called only through an ITransferObject or IPrimaryKeyAccessor reference, not through a
    /// SelectionTransferObject variable.
    /// </summary>
    public class SelectionTransferObject : ITransferObject, IPrimaryKeyAccessor
    {

        /// <summary>
        /// Created once in the constructor and kept for the object's lifetime. Its key part reads
        /// selectionId through a closure, so it follows later changes to that field.
        /// </summary>
        protected PrimaryKey _primaryKey;

        /// <summary>Attribute mapping for selectionId column</summary>
        protected int selectionId;

        /// <summary>Attribute mapping for associateId column</summary>
        protected int associateId;

        /// <summary>Attribute mapping for groupIdx column</summary>
        protected int groupIdx;

        /// <summary>Attribute mapping for name column</summary>
        protected string name;

        /// <summary>Attribute mapping for textId column</summary>
        protected System.Nullable<int> textId;

        /// <summary>Attribute mapping for postitTextId column</summary>
        protected System.Nullable<int> postitTextId;

        /// <summary>Attribute mapping for visibility column</summary>
        protected System.Nullable<short> visibility;

        /// <summary>Attribute mapping for seltype column</summary>
        protected System.Nullable<short> seltype;

        /// <summary>Attribute mapping for searchCatId column</summary>
        protected System.Nullable<int> searchCatId;

        /// <summary>Attribute mapping for companyUnique column</summary>
        protected System.Nullable<short> companyUnique;

        /// <summary>Attribute mapping for soundEx column</summary>
        protected string soundEx;

        /// <summary>Attribute mapping for source column</summary>
        protected System.Nullable<short> source;

        /// <summary>Attribute mapping for memberCount column</summary>
        protected System.Nullable<int> memberCount;

        /// <summary>Attribute mapping for registered column</summary>
        protected int registered;

        /// <summary>Attribute mapping for registeredAssociateId column</summary>
        protected int registeredAssociateId;

        /// <summary>Attribute mapping for updated column</summary>
        protected int updated;

        /// <summary>Attribute mapping for updatedAssociateId column</summary>
        protected int updatedAssociateId;

        /// <summary>Attribute mapping for updatedCount column</summary>
        protected short updatedCount;

        /// <summary>Attribute mapping for includePerson column</summary>
        protected System.Nullable<int> includePerson;

        /// <summary>Attribute mapping for targetTableNumber column</summary>
        protected short targetTableNumber;

        /// <summary>Attribute mapping for done column</summary>
        protected System.Nullable<short> done;

        /// <summary>Attribute mapping for combinationType column</summary>
        protected System.Nullable<short> combinationType;

        /// <summary>Attribute mapping for leftSelectionId column</summary>
        protected System.Nullable<int> leftSelectionId;

        /// <summary>Attribute mapping for rightSelectionId column</summary>
        protected System.Nullable<int> rightSelectionId;

        /// <summary>
        /// Leaves every field at its default, which is 0 for int and short and null for strings and
        /// nullables. A fresh instance passed to GetObject therefore yields zeros and DBNull.Value
        /// until SetObject fills it.
        /// </summary>
        public SelectionTransferObject()
        {

            // The getter and setter close over this instance. The setter unboxes with (int), so a
            // value boxed as any other type, such as a long 5L, throws InvalidCastException
            // instead of being converted.
            _primaryKey = new PrimaryKey(
                new PrimaryKeyValue(0, typeof(int), delegate () { return this.selectionId; }, delegate (object value) { this.selectionId = (int)value; })
            );
        }

        PrimaryKey IPrimaryKeyAccessor.GetID()
        {
            // Returns the stored instance itself, not a new key, so a caller holding it works on
            // the same object this transfer object uses.
            return _primaryKey;
        }

        /// <summary>
        /// Writes the values of a key passed in here into selectionId through this object's own
        /// key.
        /// </summary>
        void IPrimaryKeyAccessor.SetID(PrimaryKey key)
        {
            // Keeps this object's PrimaryKey instance and takes only the incoming Values. A null
            // key throws NullReferenceException when key.Values is read.
            _primaryKey.Values = key.Values;
        }

        object[] ITransferObject.GetObject()
        {
            // Positions are fixed, from selectionId at index 0 to rightSelectionId at index 23,
            // and match the indexes SetObject reads. For example, a null textId puts DBNull.Value
            // at index 4, while textId 12 puts a boxed 12 there. Non-nullable ints and shorts are
            // boxed as they are, with no DBNull substitution.
            return new object[] {
                this.selectionId,
                this.associateId,
                this.groupIdx,
                this.name,
                this.textId == null ? (object)DBNull.Value : this.textId.Value,
                this.postitTextId == null ? (object)DBNull.Value : this.postitTextId.Value,
                this.visibility == null ? (object)DBNull.Value : this.visibility.Value,
                this.seltype == null ? (object)DBNull.Value : this.seltype.Value,
                this.searchCatId == null ? (object)DBNull.Value : this.searchCatId.Value,
                this.companyUnique == null ? (object)DBNull.Value : this.companyUnique.Value,
                this.soundEx == null ? (object)DBNull.Value : this.soundEx,
                this.source == null ? (object)DBNull.Value : this.source.Value,
                this.memberCount == null ? (object)DBNull.Value : this.memberCount.Value,
                this.registered,
                this.registeredAssociateId,
                this.updated,
                this.updatedAssociateId,
                this.updatedCount,
                this.includePerson == null ? (object)DBNull.Value : this.includePerson.Value,
                this.targetTableNumber,
                this.done == null ? (object)DBNull.Value : this.done.Value,
                this.combinationType == null ? (object)DBNull.Value : this.combinationType.Value,
                this.leftSelectionId == null ? (object)DBNull.Value : this.leftSelectionId.Value,
                this.rightSelectionId == null ? (object)DBNull.Value : this.rightSelectionId.Value,
            };
        }

        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
        {
            // Without a converter, each value must already be boxed as the exact field type,
            // because unboxing neither widens nor narrows. A boxed long at index 0 or a boxed int
            // at index 6 throws InvalidCastException. An array shorter than 24 entries throws
            // IndexOutOfRangeException.
            if (typeConverter == null)
            {
                // DBNull.Value here throws InvalidCastException. On this path the non-nullable
                // columns at indexes 0–2 and 13–16 accept no database null.
                this.selectionId = (int)values[0];
                this.associateId = (int)values[1];
                this.groupIdx = (int)values[2];
                // DBNull.Value becomes null; any other value must be a string.
                this.name = (string)(values[3] == DBNull.Value ? null : values[3]);
                // Each nullable column follows this pattern: DBNull.Value turns into null before
                // the cast, and any other value must match the underlying type. A boxed int 12 at
                // index 4 gives textId 12, while a boxed short 12 throws.
                this.textId = (System.Nullable<int>)(values[4] == DBNull.Value ? null : values[4]);
                this.postitTextId = (System.Nullable<int>)(values[5] == DBNull.Value ? null : values[5]);
                // Short-typed nullable columns need a boxed short, so a boxed int 1 at index 6
                // throws InvalidCastException.
                this.visibility = (System.Nullable<short>)(values[6] == DBNull.Value ? null : values[6]);
                this.seltype = (System.Nullable<short>)(values[7] == DBNull.Value ? null : values[7]);
                this.searchCatId = (System.Nullable<int>)(values[8] == DBNull.Value ? null : values[8]);
                this.companyUnique = (System.Nullable<short>)(values[9] == DBNull.Value ? null : values[9]);
                this.soundEx = (string)(values[10] == DBNull.Value ? null : values[10]);
                this.source = (System.Nullable<short>)(values[11] == DBNull.Value ? null : values[11]);
                this.memberCount = (System.Nullable<int>)(values[12] == DBNull.Value ? null : values[12]);
                this.registered = (int)values[13];
                this.registeredAssociateId = (int)values[14];
                this.updated = (int)values[15];
                this.updatedAssociateId = (int)values[16];
                // Unlike the neighbouring lines, Convert.ToInt16 accepts any numeric type, so a
                // boxed int 3 becomes 3. It throws OverflowException outside -32768..32767, for
                // example for 40000, and InvalidCastException for DBNull.Value.
                this.updatedCount = Convert.ToInt16(values[17]);
                this.includePerson = (System.Nullable<int>)(values[18] == DBNull.Value ? null : values[18]);
                // Uses the same conversion as updatedCount, so targetTableNumber accepts a wider
                // integer type but still rejects a database null.
                this.targetTableNumber = Convert.ToInt16(values[19]);
                this.done = (System.Nullable<short>)(values[20] == DBNull.Value ? null : values[20]);
                this.combinationType = (System.Nullable<short>)(values[21] == DBNull.Value ? null : values[21]);
                this.leftSelectionId = (System.Nullable<int>)(values[22] == DBNull.Value ? null : values[22]);
                this.rightSelectionId = (System.Nullable<int>)(values[23] == DBNull.Value ? null : values[23]);
            }
            else
            {
                // With a converter, each raw value and its target type go to ConvertSetValue, and
                // the result is cast to the field type. The cast still throws if the converter
                // returns a different boxed type, or null for a non-nullable field. How DBNull is
                // treated is left to the converter.
                this.selectionId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
                this.associateId = (int)typeConverter.ConvertSetValue(values[1], typeof(int));
                this.groupIdx = (int)typeConverter.ConvertSetValue(values[2], typeof(int));
                this.name = (string)typeConverter.ConvertSetValue(values[3], typeof(string));
                // For nullable fields the converter is asked for Nullable<int> or Nullable<short>.
                // A null result leaves the field empty, and GetObject later writes it back as
                // DBNull.Value.
                this.textId = (System.Nullable<int>)typeConverter.ConvertSetValue(values[4], typeof(System.Nullable<int>));
                this.postitTextId = (System.Nullable<int>)typeConverter.ConvertSetValue(values[5], typeof(System.Nullable<int>));
                this.visibility = (System.Nullable<short>)typeConverter.ConvertSetValue(values[6], typeof(System.Nullable<short>));
                this.seltype = (System.Nullable<short>)typeConverter.ConvertSetValue(values[7], typeof(System.Nullable<short>));
                this.searchCatId = (System.Nullable<int>)typeConverter.ConvertSetValue(values[8], typeof(System.Nullable<int>));
                this.companyUnique = (System.Nullable<short>)typeConverter.ConvertSetValue(values[9], typeof(System.Nullable<short>));
                this.soundEx = (string)typeConverter.ConvertSetValue(values[10], typeof(string));
                this.source = (System.Nullable<short>)typeConverter.ConvertSetValue(values[11], typeof(System.Nullable<short>));
                this.memberCount = (System.Nullable<int>)typeConverter.ConvertSetValue(values[12], typeof(System.Nullable<int>));
                this.registered = (int)typeConverter.ConvertSetValue(values[13], typeof(int));
                this.registeredAssociateId = (int)typeConverter.ConvertSetValue(values[14], typeof(int));
                this.updated = (int)typeConverter.ConvertSetValue(values[15], typeof(int));
                this.updatedAssociateId = (int)typeConverter.ConvertSetValue(values[16], typeof(int));
                // On this path the short columns go through the converter like the rest, instead
                // of the Convert.ToInt16 used in the direct branch.
                this.updatedCount = (short)typeConverter.ConvertSetValue(values[17], typeof(short));
                this.includePerson = (System.Nullable<int>)typeConverter.ConvertSetValue(values[18], typeof(System.Nullable<int>));
                this.targetTableNumber = (short)typeConverter.ConvertSetValue(values[19], typeof(short));
                this.done = (System.Nullable<short>)typeConverter.ConvertSetValue(values[20], typeof(System.Nullable<short>));
                this.combinationType = (System.Nullable<short>)typeConverter.ConvertSetValue(values[21], typeof(System.Nullable<short>));
                this.leftSelectionId = (System.Nullable<int>)typeConverter.ConvertSetValue(values[22], typeof(System.Nullable<int>));
                // This is the last of the 24 positions. Adding a column needs a new field, an
                // entry at the same index in GetObject, and a line in both branches here.
                this.rightSelectionId = (System.Nullable<int>)typeConverter.ConvertSetValue(values[23], typeof(System.Nullable<int>));
            }

        }
    }
}
