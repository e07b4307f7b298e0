/*
 * Converts one record, an integer key plus 110 nullable values, to and from a flat object array.
 * The constructor wraps the key field in a PrimaryKey whose getter and setter delegates read and
 * write that field directly, and GetID and SetID work through that key. GetObject packs the key
 * and the 60 int?, 40 string and 10 double? fields into 111 slots, turning each null into
 * DBNull.Value. SetObject unpacks the same slot order, either by direct casts when no converter is
 * given or through ConvertSetValue for each slot. Both methods depend on one fixed slot order, so
 * adding, removing or moving a field means changing the array size and every index in both.
 */
using System;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects {
    /// <summary>
    /// The only state shared between GetObject, SetObject and the key's delegates is
    /// udcontactSmallId. Both array methods use it at slot 0, and the key reads and writes it
    /// through its closures.
    /// </summary>
    public class UdcontactsmallTransferObject : ITransferObject, IPrimaryKeyAccessor {
        /// <summary>
        /// Built in the constructor and never null.
        /// </summary>
        protected PrimaryKey _primaryKey;
        /// <summary>
        /// Non-nullable key field. It is 0 on a new object, and GetObject writes it to slot 0 as a
        /// boxed int, so slot 0 never comes out as DBNull.Value.
        /// </summary>
        protected int udcontactSmallId;
        /// <summary>
        /// First of 60 int? fields, long01 to long60, held in slots 1 to 60, so longNN sits at
        /// index NN; for example, long42 is values[42]. Whatever the names suggest, GetObject and
        /// SetObject both handle these fields as 32-bit Int32 values.
        /// </summary>
        protected int? long01;
        protected int? long02;
        protected int? long03;
        protected int? long04;
        protected int? long05;
        protected int? long06;
        protected int? long07;
        protected int? long08;
        protected int? long09;
        protected int? long10;
        protected int? long11;
        protected int? long12;
        protected int? long13;
        protected int? long14;
        protected int? long15;
        protected int? long16;
        protected int? long17;
        protected int? long18;
        protected int? long19;
        protected int? long20;
        protected int? long21;
        protected int? long22;
        protected int? long23;
        protected int? long24;
        protected int? long25;
        protected int? long26;
        protected int? long27;
        protected int? long28;
        protected int? long29;
        protected int? long30;
        protected int? long31;
        protected int? long32;
        protected int? long33;
        protected int? long34;
        protected int? long35;
        protected int? long36;
        protected int? long37;
        protected int? long38;
        protected int? long39;
        protected int? long40;
        protected int? long41;
        protected int? long42;
        protected int? long43;
        protected int? long44;
        protected int? long45;
        protected int? long46;
        protected int? long47;
        protected int? long48;
        protected int? long49;
        protected int? long50;
        protected int? long51;
        protected int? long52;
        protected int? long53;
        protected int? long54;
        protected int? long55;
        protected int? long56;
        protected int? long57;
        protected int? long58;
        protected int? long59;
        protected int? long60;
        /// <summary>
        /// First of 40 string fields, string01 to string40, held in slots 61 to 100, so stringNN
        /// sits at index 60 + NN; for example, string07 is values[67].
        /// </summary>
        protected string string01;
        protected string string02;
        protected string string03;
        protected string string04;
        protected string string05;
        protected string string06;
        protected string string07;
        protected string string08;
        protected string string09;
        protected string string10;
        protected string string11;
        protected string string12;
        protected string string13;
        protected string string14;
        protected string string15;
        protected string string16;
        protected string string17;
        protected string string18;
        protected string string19;
        protected string string20;
        protected string string21;
        protected string string22;
        protected string string23;
        protected string string24;
        protected string string25;
        protected string string26;
        protected string string27;
        protected string string28;
        protected string string29;
        protected string string30;
        protected string string31;
        protected string string32;
        protected string string33;
        protected string string34;
        protected string string35;
        protected string string36;
        protected string string37;
        protected string string38;
        protected string string39;
        protected string string40;
        /// <summary>
        /// First of 10 double? fields, double01 to double10, held in slots 101 to 110, so doubleNN
        /// sits at index 100 + NN; double10 takes the last slot, values[110].
        /// </summary>
        protected double? double01;
        protected double? double02;
        protected double? double03;
        protected double? double04;
        protected double? double05;
        protected double? double06;
        protected double? double07;
        protected double? double08;
        protected double? double09;
        protected double? double10;
    
        /// <summary>
        /// Every instance gets its key here, so the key exists before any GetID or SetID call. The
        /// value fields keep their defaults: null for the int?, string and double? fields and 0 for
        /// the key field.
        /// </summary>
        public UdcontactsmallTransferObject() {
            // Both anonymous delegates capture this instance. The key therefore reads the current
            // udcontactSmallId on each call rather than a value copied at construction, and a
            // write through the key lands in the field. The setter casts with (int)value, so
            // passing it anything other than a boxed int, null included, throws.
            _primaryKey = new PrimaryKey(new PrimaryKeyValue[]{ new PrimaryKeyValue(0, typeof(int), delegate { return udcontactSmallId; }, delegate(object value){ udcontactSmallId = (int)value; }) });
        }
    
        /// <summary>
        /// Returns the key built in the constructor and bound to udcontactSmallId.
        /// </summary>
        PrimaryKey IPrimaryKeyAccessor.GetID() {
            // Returns the field itself, so every call gives back the same PrimaryKey instance, and
            // any change a caller makes to it is seen by this object.
            return _primaryKey;
        }
    
        /// <summary>
        /// Writes the values of the key passed in into udcontactSmallId through this object's key,
        /// so GetObject writes them to slot 0.
        /// </summary>
        void IPrimaryKeyAccessor.SetID(PrimaryKey key) {
            // Only the Values of the incoming key are taken. The _primaryKey instance and its
            // delegates stay in place, so GetID keeps returning the object built in the
            // constructor. A null key throws NullReferenceException when key.Values is read.
            _primaryKey.Values = key.Values;
        }

        /// <summary>
        /// Builds a new array on every call, so a caller can change the array without touching this
        /// object's fields. The slot order used here is the order SetObject reads back.
        /// </summary>
        object[] ITransferObject.GetObject() {
            // 111 slots: one for the key, 60 for the int? fields, 40 for the strings and 10 for
            // the doubles (1 + 60 + 40 + 10 = 111).
            object[] values = new object[111];
            values[0] = udcontactSmallId;
            // The coalesce has type object: an int? with a value is boxed as its int, and an int?
            // without one becomes DBNull.Value. For example, long01 = 5 gives values[1] = 5 as a
            // boxed Int32, and long01 = null gives DBNull.Value. A plain null is never written to
            // any slot of this array.
            values[1] = (long01 ?? (object) DBNull.Value);
            values[2] = (long02 ?? (object) DBNull.Value);
            values[3] = (long03 ?? (object) DBNull.Value);
            values[4] = (long04 ?? (object) DBNull.Value);
            values[5] = (long05 ?? (object) DBNull.Value);
            values[6] = (long06 ?? (object) DBNull.Value);
            values[7] = (long07 ?? (object) DBNull.Value);
            values[8] = (long08 ?? (object) DBNull.Value);
            values[9] = (long09 ?? (object) DBNull.Value);
            values[10] = (long10 ?? (object) DBNull.Value);
            values[11] = (long11 ?? (object) DBNull.Value);
            values[12] = (long12 ?? (object) DBNull.Value);
            values[13] = (long13 ?? (object) DBNull.Value);
            values[14] = (long14 ?? (object) DBNull.Value);
            values[15] = (long15 ?? (object) DBNull.Value);
            values[16] = (long16 ?? (object) DBNull.Value);
            values[17] = (long17 ?? (object) DBNull.Value);
            values[18] = (long18 ?? (object) DBNull.Value);
            values[19] = (long19 ?? (object) DBNull.Value);
            values[20] = (long20 ?? (object) DBNull.Value);
            values[21] = (long21 ?? (object) DBNull.Value);
            values[22] = (long22 ?? (object) DBNull.Value);
            values[23] = (long23 ?? (object) DBNull.Value);
            values[24] = (long24 ?? (object) DBNull.Value);
            values[25] = (long25 ?? (object) DBNull.Value);
            values[26] = (long26 ?? (object) DBNull.Value);
            values[27] = (long27 ?? (object) DBNull.Value);
            values[28] = (long28 ?? (object) DBNull.Value);
            values[29] = (long29 ?? (object) DBNull.Value);
            values[30] = (long30 ?? (object) DBNull.Value);
            values[31] = (long31 ?? (object) DBNull.Value);
            values[32] = (long32 ?? (object) DBNull.Value);
            values[33] = (long33 ?? (object) DBNull.Value);
            values[34] = (long34 ?? (object) DBNull.Value);
            values[35] = (long35 ?? (object) DBNull.Value);
            values[36] = (long36 ?? (object) DBNull.Value);
            values[37] = (long37 ?? (object) DBNull.Value);
            values[38] = (long38 ?? (object) DBNull.Value);
            values[39] = (long39 ?? (object) DBNull.Value);
            values[40] = (long40 ?? (object) DBNull.Value);
            values[41] = (long41 ?? (object) DBNull.Value);
            values[42] = (long42 ?? (object) DBNull.Value);
            values[43] = (long43 ?? (object) DBNull.Value);
            values[44] = (long44 ?? (object) DBNull.Value);
            values[45] = (long45 ?? (object) DBNull.Value);
            values[46] = (long46 ?? (object) DBNull.Value);
            values[47] = (long47 ?? (object) DBNull.Value);
            values[48] = (long48 ?? (object) DBNull.Value);
            values[49] = (long49 ?? (object) DBNull.Value);
            values[50] = (long50 ?? (object) DBNull.Value);
            values[51] = (long51 ?? (object) DBNull.Value);
            values[52] = (long52 ?? (object) DBNull.Value);
            values[53] = (long53 ?? (object) DBNull.Value);
            values[54] = (long54 ?? (object) DBNull.Value);
            values[55] = (long55 ?? (object) DBNull.Value);
            values[56] = (long56 ?? (object) DBNull.Value);
            values[57] = (long57 ?? (object) DBNull.Value);
            values[58] = (long58 ?? (object) DBNull.Value);
            values[59] = (long59 ?? (object) DBNull.Value);
            // Slot 60 ends the int? range. The strings begin at 61, which is why a string's index
            // is the number in its name plus 60.
            values[60] = (long60 ?? (object) DBNull.Value);
            // Strings follow the same rule: null becomes DBNull.Value, and any other string is
            // stored as is. An empty string stays an empty string; it is not turned into
            // DBNull.Value.
            values[61] = (string01 ?? (object) DBNull.Value);
            values[62] = (string02 ?? (object) DBNull.Value);
            values[63] = (string03 ?? (object) DBNull.Value);
            values[64] = (string04 ?? (object) DBNull.Value);
            values[65] = (string05 ?? (object) DBNull.Value);
            values[66] = (string06 ?? (object) DBNull.Value);
            values[67] = (string07 ?? (object) DBNull.Value);
            values[68] = (string08 ?? (object) DBNull.Value);
            values[69] = (string09 ?? (object) DBNull.Value);
            values[70] = (string10 ?? (object) DBNull.Value);
            values[71] = (string11 ?? (object) DBNull.Value);
            values[72] = (string12 ?? (object) DBNull.Value);
            values[73] = (string13 ?? (object) DBNull.Value);
            values[74] = (string14 ?? (object) DBNull.Value);
            values[75] = (string15 ?? (object) DBNull.Value);
            values[76] = (string16 ?? (object) DBNull.Value);
            values[77] = (string17 ?? (object) DBNull.Value);
            values[78] = (string18 ?? (object) DBNull.Value);
            values[79] = (string19 ?? (object) DBNull.Value);
            values[80] = (string20 ?? (object) DBNull.Value);
            values[81] = (string21 ?? (object) DBNull.Value);
            values[82] = (string22 ?? (object) DBNull.Value);
            values[83] = (string23 ?? (object) DBNull.Value);
            values[84] = (string24 ?? (object) DBNull.Value);
            values[85] = (string25 ?? (object) DBNull.Value);
            values[86] = (string26 ?? (object) DBNull.Value);
            values[87] = (string27 ?? (object) DBNull.Value);
            values[88] = (string28 ?? (object) DBNull.Value);
            values[89] = (string29 ?? (object) DBNull.Value);
            values[90] = (string30 ?? (object) DBNull.Value);
            values[91] = (string31 ?? (object) DBNull.Value);
            values[92] = (string32 ?? (object) DBNull.Value);
            values[93] = (string33 ?? (object) DBNull.Value);
            values[94] = (string34 ?? (object) DBNull.Value);
            values[95] = (string35 ?? (object) DBNull.Value);
            values[96] = (string36 ?? (object) DBNull.Value);
            values[97] = (string37 ?? (object) DBNull.Value);
            values[98] = (string38 ?? (object) DBNull.Value);
            values[99] = (string39 ?? (object) DBNull.Value);
            values[100] = (string40 ?? (object) DBNull.Value);
            // A double? with a value is boxed as a Double, so NaN or infinity pass through
            // unchanged. Only a double? without a value becomes DBNull.Value.
            values[101] = (double01 ?? (object) DBNull.Value);
            values[102] = (double02 ?? (object) DBNull.Value);
            values[103] = (double03 ?? (object) DBNull.Value);
            values[104] = (double04 ?? (object) DBNull.Value);
            values[105] = (double05 ?? (object) DBNull.Value);
            values[106] = (double06 ?? (object) DBNull.Value);
            values[107] = (double07 ?? (object) DBNull.Value);
            values[108] = (double08 ?? (object) DBNull.Value);
            values[109] = (double09 ?? (object) DBNull.Value);
            values[110] = (double10 ?? (object) DBNull.Value);
            // Passing this array straight back to SetObject with a null converter restores every
            // field. Each slot holds either DBNull.Value or a boxed value of exactly the type that
            // branch unboxes.
            return values;
        }

        /// <summary>
        /// Fills every field from values in the slot order GetObject uses. The array must be
        /// non-null and hold at least 111 entries, or the first read past its end throws. Fields
        /// are assigned one at a time, so an exception at some slot leaves the earlier fields
        /// updated and the later ones unchanged. Because the key's getter reads udcontactSmallId,
        /// the key seen through GetID changes along with slot 0.
        /// </summary>
        void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values) {
            // Without a converter, the array must already hold the exact CLR type of each field,
            // such as a boxed Int32 for an int? slot. There is no widening, so a boxed Int64 or
            // Int16 in such a slot throws InvalidCastException when unboxed.
            if (typeConverter == null) {
                // Slot 0 has no DBNull check: DBNull.Value here throws InvalidCastException, and
                // null throws NullReferenceException.
                udcontactSmallId = (int)values[0];
                // The == compares references, which works because DBNull.Value is one shared
                // instance. DBNull.Value gives null, and a boxed int such as 7 gives 7. A plain
                // null also gives null, since unboxing null to Int32? yields an empty nullable.
                long01 = (values[1] == DBNull.Value ? (Int32?) null : (Int32?) values[1]);
                long02 = (values[2] == DBNull.Value ? (Int32?) null : (Int32?) values[2]);
                long03 = (values[3] == DBNull.Value ? (Int32?) null : (Int32?) values[3]);
                long04 = (values[4] == DBNull.Value ? (Int32?) null : (Int32?) values[4]);
                long05 = (values[5] == DBNull.Value ? (Int32?) null : (Int32?) values[5]);
                long06 = (values[6] == DBNull.Value ? (Int32?) null : (Int32?) values[6]);
                long07 = (values[7] == DBNull.Value ? (Int32?) null : (Int32?) values[7]);
                long08 = (values[8] == DBNull.Value ? (Int32?) null : (Int32?) values[8]);
                long09 = (values[9] == DBNull.Value ? (Int32?) null : (Int32?) values[9]);
                long10 = (values[10] == DBNull.Value ? (Int32?) null : (Int32?) values[10]);
                long11 = (values[11] == DBNull.Value ? (Int32?) null : (Int32?) values[11]);
                long12 = (values[12] == DBNull.Value ? (Int32?) null : (Int32?) values[12]);
                long13 = (values[13] == DBNull.Value ? (Int32?) null : (Int32?) values[13]);
                long14 = (values[14] == DBNull.Value ? (Int32?) null : (Int32?) values[14]);
                long15 = (values[15] == DBNull.Value ? (Int32?) null : (Int32?) values[15]);
                long16 = (values[16] == DBNull.Value ? (Int32?) null : (Int32?) values[16]);
                long17 = (values[17] == DBNull.Value ? (Int32?) null : (Int32?) values[17]);
                long18 = (values[18] == DBNull.Value ? (Int32?) null : (Int32?) values[18]);
                long19 = (values[19] == DBNull.Value ? (Int32?) null : (Int32?) values[19]);
                long20 = (values[20] == DBNull.Value ? (Int32?) null : (Int32?) values[20]);
                long21 = (values[21] == DBNull.Value ? (Int32?) null : (Int32?) values[21]);
                long22 = (values[22] == DBNull.Value ? (Int32?) null : (Int32?) values[22]);
                long23 = (values[23] == DBNull.Value ? (Int32?) null : (Int32?) values[23]);
                long24 = (values[24] == DBNull.Value ? (Int32?) null : (Int32?) values[24]);
                long25 = (values[25] == DBNull.Value ? (Int32?) null : (Int32?) values[25]);
                long26 = (values[26] == DBNull.Value ? (Int32?) null : (Int32?) values[26]);
                long27 = (values[27] == DBNull.Value ? (Int32?) null : (Int32?) values[27]);
                long28 = (values[28] == DBNull.Value ? (Int32?) null : (Int32?) values[28]);
                long29 = (values[29] == DBNull.Value ? (Int32?) null : (Int32?) values[29]);
                long30 = (values[30] == DBNull.Value ? (Int32?) null : (Int32?) values[30]);
                long31 = (values[31] == DBNull.Value ? (Int32?) null : (Int32?) values[31]);
                long32 = (values[32] == DBNull.Value ? (Int32?) null : (Int32?) values[32]);
                long33 = (values[33] == DBNull.Value ? (Int32?) null : (Int32?) values[33]);
                long34 = (values[34] == DBNull.Value ? (Int32?) null : (Int32?) values[34]);
                long35 = (values[35] == DBNull.Value ? (Int32?) null : (Int32?) values[35]);
                long36 = (values[36] == DBNull.Value ? (Int32?) null : (Int32?) values[36]);
                long37 = (values[37] == DBNull.Value ? (Int32?) null : (Int32?) values[37]);
                long38 = (values[38] == DBNull.Value ? (Int32?) null : (Int32?) values[38]);
                long39 = (values[39] == DBNull.Value ? (Int32?) null : (Int32?) values[39]);
                long40 = (values[40] == DBNull.Value ? (Int32?) null : (Int32?) values[40]);
                long41 = (values[41] == DBNull.Value ? (Int32?) null : (Int32?) values[41]);
                long42 = (values[42] == DBNull.Value ? (Int32?) null : (Int32?) values[42]);
                long43 = (values[43] == DBNull.Value ? (Int32?) null : (Int32?) values[43]);
                long44 = (values[44] == DBNull.Value ? (Int32?) null : (Int32?) values[44]);
                long45 = (values[45] == DBNull.Value ? (Int32?) null : (Int32?) values[45]);
                long46 = (values[46] == DBNull.Value ? (Int32?) null : (Int32?) values[46]);
                long47 = (values[47] == DBNull.Value ? (Int32?) null : (Int32?) values[47]);
                long48 = (values[48] == DBNull.Value ? (Int32?) null : (Int32?) values[48]);
                long49 = (values[49] == DBNull.Value ? (Int32?) null : (Int32?) values[49]);
                long50 = (values[50] == DBNull.Value ? (Int32?) null : (Int32?) values[50]);
                long51 = (values[51] == DBNull.Value ? (Int32?) null : (Int32?) values[51]);
                long52 = (values[52] == DBNull.Value ? (Int32?) null : (Int32?) values[52]);
                long53 = (values[53] == DBNull.Value ? (Int32?) null : (Int32?) values[53]);
                long54 = (values[54] == DBNull.Value ? (Int32?) null : (Int32?) values[54]);
                long55 = (values[55] == DBNull.Value ? (Int32?) null : (Int32?) values[55]);
                long56 = (values[56] == DBNull.Value ? (Int32?) null : (Int32?) values[56]);
                long57 = (values[57] == DBNull.Value ? (Int32?) null : (Int32?) values[57]);
                long58 = (values[58] == DBNull.Value ? (Int32?) null : (Int32?) values[58]);
                long59 = (values[59] == DBNull.Value ? (Int32?) null : (Int32?) values[59]);
                // long60 ends the int? range at slot 60. From 61 on the slots hold strings, so an
                // index shifted by one here would try to unbox a string as Int32? and throw.
                long60 = (values[60] == DBNull.Value ? (Int32?) null : (Int32?) values[60]);
                // A string slot reads DBNull.Value or null as null. Any value that is not a
                // string, such as a boxed number, throws InvalidCastException rather than being
                // turned into text.
                string01 = (values[61] == DBNull.Value ? (string) null : (string) values[61]);
                string02 = (values[62] == DBNull.Value ? (string) null : (string) values[62]);
                string03 = (values[63] == DBNull.Value ? (string) null : (string) values[63]);
                string04 = (values[64] == DBNull.Value ? (string) null : (string) values[64]);
                string05 = (values[65] == DBNull.Value ? (string) null : (string) values[65]);
                string06 = (values[66] == DBNull.Value ? (string) null : (string) values[66]);
                string07 = (values[67] == DBNull.Value ? (string) null : (string) values[67]);
                string08 = (values[68] == DBNull.Value ? (string) null : (string) values[68]);
                string09 = (values[69] == DBNull.Value ? (string) null : (string) values[69]);
                string10 = (values[70] == DBNull.Value ? (string) null : (string) values[70]);
                string11 = (values[71] == DBNull.Value ? (string) null : (string) values[71]);
                string12 = (values[72] == DBNull.Value ? (string) null : (string) values[72]);
                string13 = (values[73] == DBNull.Value ? (string) null : (string) values[73]);
                string14 = (values[74] == DBNull.Value ? (string) null : (string) values[74]);
                string15 = (values[75] == DBNull.Value ? (string) null : (string) values[75]);
                string16 = (values[76] == DBNull.Value ? (string) null : (string) values[76]);
                string17 = (values[77] == DBNull.Value ? (string) null : (string) values[77]);
                string18 = (values[78] == DBNull.Value ? (string) null : (string) values[78]);
                string19 = (values[79] == DBNull.Value ? (string) null : (string) values[79]);
                string20 = (values[80] == DBNull.Value ? (string) null : (string) values[80]);
                string21 = (values[81] == DBNull.Value ? (string) null : (string) values[81]);
                string22 = (values[82] == DBNull.Value ? (string) null : (string) values[82]);
                string23 = (values[83] == DBNull.Value ? (string) null : (string) values[83]);
                string24 = (values[84] == DBNull.Value ? (string) null : (string) values[84]);
                string25 = (values[85] == DBNull.Value ? (string) null : (string) values[85]);
                string26 = (values[86] == DBNull.Value ? (string) null : (string) values[86]);
                string27 = (values[87] == DBNull.Value ? (string) null : (string) values[87]);
                string28 = (values[88] == DBNull.Value ? (string) null : (string) values[88]);
                string29 = (values[89] == DBNull.Value ? (string) null : (string) values[89]);
                string30 = (values[90] == DBNull.Value ? (string) null : (string) values[90]);
                string31 = (values[91] == DBNull.Value ? (string) null : (string) values[91]);
                string32 = (values[92] == DBNull.Value ? (string) null : (string) values[92]);
                string33 = (values[93] == DBNull.Value ? (string) null : (string) values[93]);
                string34 = (values[94] == DBNull.Value ? (string) null : (string) values[94]);
                string35 = (values[95] == DBNull.Value ? (string) null : (string) values[95]);
                string36 = (values[96] == DBNull.Value ? (string) null : (string) values[96]);
                string37 = (values[97] == DBNull.Value ? (string) null : (string) values[97]);
                string38 = (values[98] == DBNull.Value ? (string) null : (string) values[98]);
                string39 = (values[99] == DBNull.Value ? (string) null : (string) values[99]);
                string40 = (values[100] == DBNull.Value ? (string) null : (string) values[100]);
                // A double slot must hold a boxed Double, DBNull.Value or null. A boxed Single,
                // Int32 or Decimal throws InvalidCastException, since unboxing does not convert
                // between numeric types.
                double01 = (values[101] == DBNull.Value ? (double?) null : (double?) values[101]);
                double02 = (values[102] == DBNull.Value ? (double?) null : (double?) values[102]);
                double03 = (values[103] == DBNull.Value ? (double?) null : (double?) values[103]);
                double04 = (values[104] == DBNull.Value ? (double?) null : (double?) values[104]);
                double05 = (values[105] == DBNull.Value ? (double?) null : (double?) values[105]);
                double06 = (values[106] == DBNull.Value ? (double?) null : (double?) values[106]);
                double07 = (values[107] == DBNull.Value ? (double?) null : (double?) values[107]);
                double08 = (values[108] == DBNull.Value ? (double?) null : (double?) values[108]);
                double09 = (values[109] == DBNull.Value ? (double?) null : (double?) values[109]);
                double10 = (values[110] == DBNull.Value ? (double?) null : (double?) values[110]);
                // Returning here keeps the converter path below from running on values this branch
                // has already assigned.
                return;
            }
            // With a converter, each slot is passed along with its field's exact target type: int
            // for the key, and int?, string or double? for the rest. The result is cast with no
            // DBNull check, so handling DBNull and mismatched types is left to ConvertSetValue.
            // The key is cast to non-nullable int, so a null result throws NullReferenceException,
            // while the other casts accept null.
            udcontactSmallId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
            // Asks for typeof(int?) rather than typeof(int), so the converter is told the field is
            // nullable. The cast then accepts null or a boxed int and throws InvalidCastException
            // on any other boxed type.
            long01 = (int?)typeConverter.ConvertSetValue(values[1], typeof(int?));
            long02 = (int?)typeConverter.ConvertSetValue(values[2], typeof(int?));
            long03 = (int?)typeConverter.ConvertSetValue(values[3], typeof(int?));
            long04 = (int?)typeConverter.ConvertSetValue(values[4], typeof(int?));
            long05 = (int?)typeConverter.ConvertSetValue(values[5], typeof(int?));
            long06 = (int?)typeConverter.ConvertSetValue(values[6], typeof(int?));
            long07 = (int?)typeConverter.ConvertSetValue(values[7], typeof(int?));
            long08 = (int?)typeConverter.ConvertSetValue(values[8], typeof(int?));
            long09 = (int?)typeConverter.ConvertSetValue(values[9], typeof(int?));
            long10 = (int?)typeConverter.ConvertSetValue(values[10], typeof(int?));
            long11 = (int?)typeConverter.ConvertSetValue(values[11], typeof(int?));
            long12 = (int?)typeConverter.ConvertSetValue(values[12], typeof(int?));
            long13 = (int?)typeConverter.ConvertSetValue(values[13], typeof(int?));
            long14 = (int?)typeConverter.ConvertSetValue(values[14], typeof(int?));
            long15 = (int?)typeConverter.ConvertSetValue(values[15], typeof(int?));
            long16 = (int?)typeConverter.ConvertSetValue(values[16], typeof(int?));
            long17 = (int?)typeConverter.ConvertSetValue(values[17], typeof(int?));
            long18 = (int?)typeConverter.ConvertSetValue(values[18], typeof(int?));
            long19 = (int?)typeConverter.ConvertSetValue(values[19], typeof(int?));
            long20 = (int?)typeConverter.ConvertSetValue(values[20], typeof(int?));
            long21 = (int?)typeConverter.ConvertSetValue(values[21], typeof(int?));
            long22 = (int?)typeConverter.ConvertSetValue(values[22], typeof(int?));
            long23 = (int?)typeConverter.ConvertSetValue(values[23], typeof(int?));
            long24 = (int?)typeConverter.ConvertSetValue(values[24], typeof(int?));
            long25 = (int?)typeConverter.ConvertSetValue(values[25], typeof(int?));
            long26 = (int?)typeConverter.ConvertSetValue(values[26], typeof(int?));
            long27 = (int?)typeConverter.ConvertSetValue(values[27], typeof(int?));
            long28 = (int?)typeConverter.ConvertSetValue(values[28], typeof(int?));
            long29 = (int?)typeConverter.ConvertSetValue(values[29], typeof(int?));
            long30 = (int?)typeConverter.ConvertSetValue(values[30], typeof(int?));
            long31 = (int?)typeConverter.ConvertSetValue(values[31], typeof(int?));
            long32 = (int?)typeConverter.ConvertSetValue(values[32], typeof(int?));
            long33 = (int?)typeConverter.ConvertSetValue(values[33], typeof(int?));
            long34 = (int?)typeConverter.ConvertSetValue(values[34], typeof(int?));
            long35 = (int?)typeConverter.ConvertSetValue(values[35], typeof(int?));
            long36 = (int?)typeConverter.ConvertSetValue(values[36], typeof(int?));
            long37 = (int?)typeConverter.ConvertSetValue(values[37], typeof(int?));
            long38 = (int?)typeConverter.ConvertSetValue(values[38], typeof(int?));
            long39 = (int?)typeConverter.ConvertSetValue(values[39], typeof(int?));
            long40 = (int?)typeConverter.ConvertSetValue(values[40], typeof(int?));
            long41 = (int?)typeConverter.ConvertSetValue(values[41], typeof(int?));
            long42 = (int?)typeConverter.ConvertSetValue(values[42], typeof(int?));
            long43 = (int?)typeConverter.ConvertSetValue(values[43], typeof(int?));
            long44 = (int?)typeConverter.ConvertSetValue(values[44], typeof(int?));
            long45 = (int?)typeConverter.ConvertSetValue(values[45], typeof(int?));
            long46 = (int?)typeConverter.ConvertSetValue(values[46], typeof(int?));
            long47 = (int?)typeConverter.ConvertSetValue(values[47], typeof(int?));
            long48 = (int?)typeConverter.ConvertSetValue(values[48], typeof(int?));
            long49 = (int?)typeConverter.ConvertSetValue(values[49], typeof(int?));
            long50 = (int?)typeConverter.ConvertSetValue(values[50], typeof(int?));
            long51 = (int?)typeConverter.ConvertSetValue(values[51], typeof(int?));
            long52 = (int?)typeConverter.ConvertSetValue(values[52], typeof(int?));
            long53 = (int?)typeConverter.ConvertSetValue(values[53], typeof(int?));
            long54 = (int?)typeConverter.ConvertSetValue(values[54], typeof(int?));
            long55 = (int?)typeConverter.ConvertSetValue(values[55], typeof(int?));
            long56 = (int?)typeConverter.ConvertSetValue(values[56], typeof(int?));
            long57 = (int?)typeConverter.ConvertSetValue(values[57], typeof(int?));
            long58 = (int?)typeConverter.ConvertSetValue(values[58], typeof(int?));
            long59 = (int?)typeConverter.ConvertSetValue(values[59], typeof(int?));
            // The slot indexes in this branch must match those in the cast branch above and in
            // GetObject. Here slot 60 is the last int? slot, as it is there.
            long60 = (int?)typeConverter.ConvertSetValue(values[60], typeof(int?));
            // The 40 strings at slots 61 to 100 follow the same pattern. A result that is neither
            // null nor a string throws InvalidCastException at the cast.
            string01 = (string)typeConverter.ConvertSetValue(values[61], typeof(string));
            string02 = (string)typeConverter.ConvertSetValue(values[62], typeof(string));
            string03 = (string)typeConverter.ConvertSetValue(values[63], typeof(string));
            string04 = (string)typeConverter.ConvertSetValue(values[64], typeof(string));
            string05 = (string)typeConverter.ConvertSetValue(values[65], typeof(string));
            string06 = (string)typeConverter.ConvertSetValue(values[66], typeof(string));
            string07 = (string)typeConverter.ConvertSetValue(values[67], typeof(string));
            string08 = (string)typeConverter.ConvertSetValue(values[68], typeof(string));
            string09 = (string)typeConverter.ConvertSetValue(values[69], typeof(string));
            string10 = (string)typeConverter.ConvertSetValue(values[70], typeof(string));
            string11 = (string)typeConverter.ConvertSetValue(values[71], typeof(string));
            string12 = (string)typeConverter.ConvertSetValue(values[72], typeof(string));
            string13 = (string)typeConverter.ConvertSetValue(values[73], typeof(string));
            string14 = (string)typeConverter.ConvertSetValue(values[74], typeof(string));
            string15 = (string)typeConverter.ConvertSetValue(values[75], typeof(string));
            string16 = (string)typeConverter.ConvertSetValue(values[76], typeof(string));
            string17 = (string)typeConverter.ConvertSetValue(values[77], typeof(string));
            string18 = (string)typeConverter.ConvertSetValue(values[78], typeof(string));
            string19 = (string)typeConverter.ConvertSetValue(values[79], typeof(string));
            string20 = (string)typeConverter.ConvertSetValue(values[80], typeof(string));
            string21 = (string)typeConverter.ConvertSetValue(values[81], typeof(string));
            string22 = (string)typeConverter.ConvertSetValue(values[82], typeof(string));
            string23 = (string)typeConverter.ConvertSetValue(values[83], typeof(string));
            string24 = (string)typeConverter.ConvertSetValue(values[84], typeof(string));
            string25 = (string)typeConverter.ConvertSetValue(values[85], typeof(string));
            string26 = (string)typeConverter.ConvertSetValue(values[86], typeof(string));
            string27 = (string)typeConverter.ConvertSetValue(values[87], typeof(string));
            string28 = (string)typeConverter.ConvertSetValue(values[88], typeof(string));
            string29 = (string)typeConverter.ConvertSetValue(values[89], typeof(string));
            string30 = (string)typeConverter.ConvertSetValue(values[90], typeof(string));
            string31 = (string)typeConverter.ConvertSetValue(values[91], typeof(string));
            string32 = (string)typeConverter.ConvertSetValue(values[92], typeof(string));
            string33 = (string)typeConverter.ConvertSetValue(values[93], typeof(string));
            string34 = (string)typeConverter.ConvertSetValue(values[94], typeof(string));
            string35 = (string)typeConverter.ConvertSetValue(values[95], typeof(string));
            string36 = (string)typeConverter.ConvertSetValue(values[96], typeof(string));
            string37 = (string)typeConverter.ConvertSetValue(values[97], typeof(string));
            string38 = (string)typeConverter.ConvertSetValue(values[98], typeof(string));
            string39 = (string)typeConverter.ConvertSetValue(values[99], typeof(string));
            string40 = (string)typeConverter.ConvertSetValue(values[100], typeof(string));
            // The 10 doubles at slots 101 to 110 follow the same pattern with typeof(double?). The
            // cast needs either null or a boxed Double back from the converter.
            double01 = (double?)typeConverter.ConvertSetValue(values[101], typeof(double?));
            double02 = (double?)typeConverter.ConvertSetValue(values[102], typeof(double?));
            double03 = (double?)typeConverter.ConvertSetValue(values[103], typeof(double?));
            double04 = (double?)typeConverter.ConvertSetValue(values[104], typeof(double?));
            double05 = (double?)typeConverter.ConvertSetValue(values[105], typeof(double?));
            double06 = (double?)typeConverter.ConvertSetValue(values[106], typeof(double?));
            double07 = (double?)typeConverter.ConvertSetValue(values[107], typeof(double?));
            double08 = (double?)typeConverter.ConvertSetValue(values[108], typeof(double?));
            double09 = (double?)typeConverter.ConvertSetValue(values[109], typeof(double?));
            // The last slot read is values[110], matching the last slot GetObject writes. A field
            // added after double10 needs a new index here, in the cast branch above, in GetObject,
            // and in the array size there.
            double10 = (double?)typeConverter.ConvertSetValue(values[110], typeof(double?));
        }
    }
}
