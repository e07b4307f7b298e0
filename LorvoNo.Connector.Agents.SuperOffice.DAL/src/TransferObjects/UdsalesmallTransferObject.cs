/*
 * Moves one record of 111 values between an object array and typed fields. The record holds an int
 * key, sixty nullable int fields, forty string fields and ten nullable double fields. GetObject
 * flattens the fields into a new array in a fixed slot order, writing DBNull.Value for null.
 * SetObject reads an array in that same order back into the fields, either by direct casts or
 * through a supplied type converter. The constructor builds a one-value primary key whose
 * delegates read and write udsalesmallId, and GetID and SetID expose that key. Slot positions are
 * the only contract between the two directions, so any field change must be made in both methods.
 */
using System;
using CalbeNia.DAL;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>
    /// All data fields are protected and have no properties. Outside derived classes, the values
    /// are reached through the interface members below. Those members are implemented explicitly,
    /// so they can be called only through an ITransferObject or IPrimaryKeyAccessor reference, not
    /// through a UdsalesmallTransferObject variable.
    /// </summary>
    public class UdsalesmallTransferObject : CalbeNia.DAL.Interface.ITransferObject, CalbeNia.DAL.Interface.IPrimaryKeyAccessor
    {
        #region Constructor
        /// <summary>
        /// The primary key is the only thing initialised here. The data fields keep their defaults,
        /// udsalesmallId 0 and every nullable or string field null, until SetObject or the key's
        /// setter assigns them. So GetObject on a fresh instance returns 0 followed by 110
        /// DBNull.Value entries.
        /// </summary>
        public UdsalesmallTransferObject ()
        {
            // The key holds one int-typed PrimaryKeyValue. Its getter and setter are anonymous
            // delegates that capture this, so the key keeps no number of its own. Reading through
            // the getter yields whatever udsalesmallId holds at that moment, and invoking the
            // setter overwrites the field.
            _primaryKey = new PrimaryKey(new PrimaryKeyValue[] { new PrimaryKeyValue(0, typeof(int), delegate() {
                // The getter boxes udsalesmallId afresh on each call, so a key read after
                // SetObject sees the newly loaded id.
                return this.udsalesmallId; }, delegate(object value) {
                       // The setter unboxes with (int), so it accepts only a boxed int. A boxed
                       // long or short throws InvalidCastException, and null throws
                       // NullReferenceException.
                       this.udsalesmallId = (int)value; }) });
        }
        #endregion Constructor
        
        #region TransferObject
        /// <summary>
        /// Builds a new array on every call, so the caller can keep or change it without touching
        /// this object's fields. Int and double values are boxed, which copies them. Strings are
        /// placed by reference, which cannot change the field because strings are immutable.
        /// </summary>
        object[] CalbeNia.DAL.Interface.ITransferObject.GetObject()
        {
            // 111 slots = 1 key + 60 int fields + 40 string fields + 10 double fields. The highest
            // slot written, 110, must stay below this length, and SetObject reads the same 111
            // positions.
            object [] ret = new object[111];
            // The key is a non-nullable int and is written unconditionally, so slot 0 is never
            // DBNull. A key that was never set appears as 0.
            ret[0] = udsalesmallId;
            // Slots 1 to 60 hold long01..long60 at the index equal to the name's number, e.g.
            // long05 at ret[5]. A null field becomes DBNull.Value, otherwise .Value unwraps the
            // int?. Each of these slots therefore holds either a boxed int or DBNull, never a
            // plain null.
            ret[1] =  (long01==null)? (object)System.DBNull.Value: (object)long01.Value;
            ret[2] =  (long02==null)? (object)System.DBNull.Value: (object)long02.Value;
            ret[3] =  (long03==null)? (object)System.DBNull.Value: (object)long03.Value;
            ret[4] =  (long04==null)? (object)System.DBNull.Value: (object)long04.Value;
            ret[5] =  (long05==null)? (object)System.DBNull.Value: (object)long05.Value;
            ret[6] =  (long06==null)? (object)System.DBNull.Value: (object)long06.Value;
            ret[7] =  (long07==null)? (object)System.DBNull.Value: (object)long07.Value;
            ret[8] =  (long08==null)? (object)System.DBNull.Value: (object)long08.Value;
            ret[9] =  (long09==null)? (object)System.DBNull.Value: (object)long09.Value;
            ret[10] =  (long10==null)? (object)System.DBNull.Value: (object)long10.Value;
            ret[11] =  (long11==null)? (object)System.DBNull.Value: (object)long11.Value;
            ret[12] =  (long12==null)? (object)System.DBNull.Value: (object)long12.Value;
            ret[13] =  (long13==null)? (object)System.DBNull.Value: (object)long13.Value;
            ret[14] =  (long14==null)? (object)System.DBNull.Value: (object)long14.Value;
            ret[15] =  (long15==null)? (object)System.DBNull.Value: (object)long15.Value;
            ret[16] =  (long16==null)? (object)System.DBNull.Value: (object)long16.Value;
            ret[17] =  (long17==null)? (object)System.DBNull.Value: (object)long17.Value;
            ret[18] =  (long18==null)? (object)System.DBNull.Value: (object)long18.Value;
            ret[19] =  (long19==null)? (object)System.DBNull.Value: (object)long19.Value;
            ret[20] =  (long20==null)? (object)System.DBNull.Value: (object)long20.Value;
            ret[21] =  (long21==null)? (object)System.DBNull.Value: (object)long21.Value;
            ret[22] =  (long22==null)? (object)System.DBNull.Value: (object)long22.Value;
            ret[23] =  (long23==null)? (object)System.DBNull.Value: (object)long23.Value;
            ret[24] =  (long24==null)? (object)System.DBNull.Value: (object)long24.Value;
            ret[25] =  (long25==null)? (object)System.DBNull.Value: (object)long25.Value;
            ret[26] =  (long26==null)? (object)System.DBNull.Value: (object)long26.Value;
            ret[27] =  (long27==null)? (object)System.DBNull.Value: (object)long27.Value;
            ret[28] =  (long28==null)? (object)System.DBNull.Value: (object)long28.Value;
            ret[29] =  (long29==null)? (object)System.DBNull.Value: (object)long29.Value;
            ret[30] =  (long30==null)? (object)System.DBNull.Value: (object)long30.Value;
            ret[31] =  (long31==null)? (object)System.DBNull.Value: (object)long31.Value;
            ret[32] =  (long32==null)? (object)System.DBNull.Value: (object)long32.Value;
            ret[33] =  (long33==null)? (object)System.DBNull.Value: (object)long33.Value;
            ret[34] =  (long34==null)? (object)System.DBNull.Value: (object)long34.Value;
            ret[35] =  (long35==null)? (object)System.DBNull.Value: (object)long35.Value;
            ret[36] =  (long36==null)? (object)System.DBNull.Value: (object)long36.Value;
            ret[37] =  (long37==null)? (object)System.DBNull.Value: (object)long37.Value;
            ret[38] =  (long38==null)? (object)System.DBNull.Value: (object)long38.Value;
            ret[39] =  (long39==null)? (object)System.DBNull.Value: (object)long39.Value;
            ret[40] =  (long40==null)? (object)System.DBNull.Value: (object)long40.Value;
            ret[41] =  (long41==null)? (object)System.DBNull.Value: (object)long41.Value;
            ret[42] =  (long42==null)? (object)System.DBNull.Value: (object)long42.Value;
            ret[43] =  (long43==null)? (object)System.DBNull.Value: (object)long43.Value;
            ret[44] =  (long44==null)? (object)System.DBNull.Value: (object)long44.Value;
            ret[45] =  (long45==null)? (object)System.DBNull.Value: (object)long45.Value;
            ret[46] =  (long46==null)? (object)System.DBNull.Value: (object)long46.Value;
            ret[47] =  (long47==null)? (object)System.DBNull.Value: (object)long47.Value;
            ret[48] =  (long48==null)? (object)System.DBNull.Value: (object)long48.Value;
            ret[49] =  (long49==null)? (object)System.DBNull.Value: (object)long49.Value;
            ret[50] =  (long50==null)? (object)System.DBNull.Value: (object)long50.Value;
            ret[51] =  (long51==null)? (object)System.DBNull.Value: (object)long51.Value;
            ret[52] =  (long52==null)? (object)System.DBNull.Value: (object)long52.Value;
            ret[53] =  (long53==null)? (object)System.DBNull.Value: (object)long53.Value;
            ret[54] =  (long54==null)? (object)System.DBNull.Value: (object)long54.Value;
            ret[55] =  (long55==null)? (object)System.DBNull.Value: (object)long55.Value;
            ret[56] =  (long56==null)? (object)System.DBNull.Value: (object)long56.Value;
            ret[57] =  (long57==null)? (object)System.DBNull.Value: (object)long57.Value;
            ret[58] =  (long58==null)? (object)System.DBNull.Value: (object)long58.Value;
            ret[59] =  (long59==null)? (object)System.DBNull.Value: (object)long59.Value;
            // long60 fills slot 60, the last int slot; slot 61 starts the strings.
            ret[60] =  (long60==null)? (object)System.DBNull.Value: (object)long60.Value;
            // String slots run from 61 to 100, at index 60 plus the name's number: string01 goes
            // to 61 and string40 to 100. Only a null reference is mapped to DBNull.Value; every
            // other string is passed on unchanged.
            ret[61] =  (string01==null)? (object)System.DBNull.Value: (object)string01;
            ret[62] =  (string02==null)? (object)System.DBNull.Value: (object)string02;
            ret[63] =  (string03==null)? (object)System.DBNull.Value: (object)string03;
            ret[64] =  (string04==null)? (object)System.DBNull.Value: (object)string04;
            ret[65] =  (string05==null)? (object)System.DBNull.Value: (object)string05;
            ret[66] =  (string06==null)? (object)System.DBNull.Value: (object)string06;
            ret[67] =  (string07==null)? (object)System.DBNull.Value: (object)string07;
            ret[68] =  (string08==null)? (object)System.DBNull.Value: (object)string08;
            ret[69] =  (string09==null)? (object)System.DBNull.Value: (object)string09;
            ret[70] =  (string10==null)? (object)System.DBNull.Value: (object)string10;
            ret[71] =  (string11==null)? (object)System.DBNull.Value: (object)string11;
            ret[72] =  (string12==null)? (object)System.DBNull.Value: (object)string12;
            ret[73] =  (string13==null)? (object)System.DBNull.Value: (object)string13;
            ret[74] =  (string14==null)? (object)System.DBNull.Value: (object)string14;
            ret[75] =  (string15==null)? (object)System.DBNull.Value: (object)string15;
            ret[76] =  (string16==null)? (object)System.DBNull.Value: (object)string16;
            ret[77] =  (string17==null)? (object)System.DBNull.Value: (object)string17;
            ret[78] =  (string18==null)? (object)System.DBNull.Value: (object)string18;
            ret[79] =  (string19==null)? (object)System.DBNull.Value: (object)string19;
            ret[80] =  (string20==null)? (object)System.DBNull.Value: (object)string20;
            ret[81] =  (string21==null)? (object)System.DBNull.Value: (object)string21;
            ret[82] =  (string22==null)? (object)System.DBNull.Value: (object)string22;
            ret[83] =  (string23==null)? (object)System.DBNull.Value: (object)string23;
            ret[84] =  (string24==null)? (object)System.DBNull.Value: (object)string24;
            ret[85] =  (string25==null)? (object)System.DBNull.Value: (object)string25;
            ret[86] =  (string26==null)? (object)System.DBNull.Value: (object)string26;
            ret[87] =  (string27==null)? (object)System.DBNull.Value: (object)string27;
            ret[88] =  (string28==null)? (object)System.DBNull.Value: (object)string28;
            ret[89] =  (string29==null)? (object)System.DBNull.Value: (object)string29;
            ret[90] =  (string30==null)? (object)System.DBNull.Value: (object)string30;
            ret[91] =  (string31==null)? (object)System.DBNull.Value: (object)string31;
            ret[92] =  (string32==null)? (object)System.DBNull.Value: (object)string32;
            ret[93] =  (string33==null)? (object)System.DBNull.Value: (object)string33;
            ret[94] =  (string34==null)? (object)System.DBNull.Value: (object)string34;
            ret[95] =  (string35==null)? (object)System.DBNull.Value: (object)string35;
            ret[96] =  (string36==null)? (object)System.DBNull.Value: (object)string36;
            ret[97] =  (string37==null)? (object)System.DBNull.Value: (object)string37;
            ret[98] =  (string38==null)? (object)System.DBNull.Value: (object)string38;
            ret[99] =  (string39==null)? (object)System.DBNull.Value: (object)string39;
            // string40 at slot 100 closes the string block, and the doubles begin at 101.
            ret[100] =  (string40==null)? (object)System.DBNull.Value: (object)string40;
            // Double slots run from 101 to 110, at index 100 plus the name's number: double01 goes
            // to 101 and double10 to 110. Only a null field maps to DBNull.Value. NaN or infinity
            // is boxed and passed on as an ordinary double.
            ret[101] =  (double01==null)? (object)System.DBNull.Value: (object)double01.Value;
            ret[102] =  (double02==null)? (object)System.DBNull.Value: (object)double02.Value;
            ret[103] =  (double03==null)? (object)System.DBNull.Value: (object)double03.Value;
            ret[104] =  (double04==null)? (object)System.DBNull.Value: (object)double04.Value;
            ret[105] =  (double05==null)? (object)System.DBNull.Value: (object)double05.Value;
            ret[106] =  (double06==null)? (object)System.DBNull.Value: (object)double06.Value;
            ret[107] =  (double07==null)? (object)System.DBNull.Value: (object)double07.Value;
            ret[108] =  (double08==null)? (object)System.DBNull.Value: (object)double08.Value;
            ret[109] =  (double09==null)? (object)System.DBNull.Value: (object)double09.Value;
            ret[110] =  (double10==null)? (object)System.DBNull.Value: (object)double10.Value;
            // Round trip: SetObject(null, GetObject()) restores every field, because each slot
            // holds exactly the boxed type the direct casts expect. For example, long05 = 7 gives
            // ret[5] = boxed 7, which (int?) unboxes back to 7, and long05 = null gives
            // DBNull.Value, which reads back as null.
            return ret;
        }
        /// <summary>
        /// Reads values in the slot order GetObject writes. values must have at least 111 elements,
        /// or an IndexOutOfRangeException is thrown; any elements beyond index 110 are ignored, and
        /// a null array throws NullReferenceException. Fields are assigned one after another. If a
        /// cast throws part-way, the fields before it already hold the new values while the rest
        /// keep their old ones.
        /// </summary>
        void CalbeNia.DAL.Interface.ITransferObject.SetObject(CalbeNia.DAL.Interface.IFactoryTypeConverter typeConverter, object[] values)
        {
            // A null converter selects the direct path, which expects each slot to hold the exact
            // CLR type of its field, DBNull.Value, or null. With a non-null converter, every raw
            // value is passed to ConvertSetValue together with the field's type, and the
            // converter's result is cast instead.
            if (typeConverter == null)
            {
            // The key is cast straight to int with no DBNull check, so slot 0 must hold a boxed
            // int. DBNull.Value or a boxed long throws InvalidCastException, and null throws
            // NullReferenceException.
            this.udsalesmallId = (int)values[0];
            // DBNull.Value, compared by reference with the singleton, and a plain null both end up
            // as null. Any other value is unboxed to int?, which succeeds only for a boxed int; a
            // boxed long, short or decimal throws InvalidCastException. E.g. values[1] = boxed 42
            // gives long01 = 42, and values[1] = DBNull.Value gives long01 = null.
            this.long01 = (int?)((values[1]== System.DBNull.Value)? null: values[1]);
            this.long02 = (int?)((values[2]== System.DBNull.Value)? null: values[2]);
            this.long03 = (int?)((values[3]== System.DBNull.Value)? null: values[3]);
            this.long04 = (int?)((values[4]== System.DBNull.Value)? null: values[4]);
            this.long05 = (int?)((values[5]== System.DBNull.Value)? null: values[5]);
            this.long06 = (int?)((values[6]== System.DBNull.Value)? null: values[6]);
            this.long07 = (int?)((values[7]== System.DBNull.Value)? null: values[7]);
            this.long08 = (int?)((values[8]== System.DBNull.Value)? null: values[8]);
            this.long09 = (int?)((values[9]== System.DBNull.Value)? null: values[9]);
            this.long10 = (int?)((values[10]== System.DBNull.Value)? null: values[10]);
            this.long11 = (int?)((values[11]== System.DBNull.Value)? null: values[11]);
            this.long12 = (int?)((values[12]== System.DBNull.Value)? null: values[12]);
            this.long13 = (int?)((values[13]== System.DBNull.Value)? null: values[13]);
            this.long14 = (int?)((values[14]== System.DBNull.Value)? null: values[14]);
            this.long15 = (int?)((values[15]== System.DBNull.Value)? null: values[15]);
            this.long16 = (int?)((values[16]== System.DBNull.Value)? null: values[16]);
            this.long17 = (int?)((values[17]== System.DBNull.Value)? null: values[17]);
            this.long18 = (int?)((values[18]== System.DBNull.Value)? null: values[18]);
            this.long19 = (int?)((values[19]== System.DBNull.Value)? null: values[19]);
            this.long20 = (int?)((values[20]== System.DBNull.Value)? null: values[20]);
            this.long21 = (int?)((values[21]== System.DBNull.Value)? null: values[21]);
            this.long22 = (int?)((values[22]== System.DBNull.Value)? null: values[22]);
            this.long23 = (int?)((values[23]== System.DBNull.Value)? null: values[23]);
            this.long24 = (int?)((values[24]== System.DBNull.Value)? null: values[24]);
            this.long25 = (int?)((values[25]== System.DBNull.Value)? null: values[25]);
            this.long26 = (int?)((values[26]== System.DBNull.Value)? null: values[26]);
            this.long27 = (int?)((values[27]== System.DBNull.Value)? null: values[27]);
            this.long28 = (int?)((values[28]== System.DBNull.Value)? null: values[28]);
            this.long29 = (int?)((values[29]== System.DBNull.Value)? null: values[29]);
            this.long30 = (int?)((values[30]== System.DBNull.Value)? null: values[30]);
            this.long31 = (int?)((values[31]== System.DBNull.Value)? null: values[31]);
            this.long32 = (int?)((values[32]== System.DBNull.Value)? null: values[32]);
            this.long33 = (int?)((values[33]== System.DBNull.Value)? null: values[33]);
            this.long34 = (int?)((values[34]== System.DBNull.Value)? null: values[34]);
            this.long35 = (int?)((values[35]== System.DBNull.Value)? null: values[35]);
            this.long36 = (int?)((values[36]== System.DBNull.Value)? null: values[36]);
            this.long37 = (int?)((values[37]== System.DBNull.Value)? null: values[37]);
            this.long38 = (int?)((values[38]== System.DBNull.Value)? null: values[38]);
            this.long39 = (int?)((values[39]== System.DBNull.Value)? null: values[39]);
            this.long40 = (int?)((values[40]== System.DBNull.Value)? null: values[40]);
            this.long41 = (int?)((values[41]== System.DBNull.Value)? null: values[41]);
            this.long42 = (int?)((values[42]== System.DBNull.Value)? null: values[42]);
            this.long43 = (int?)((values[43]== System.DBNull.Value)? null: values[43]);
            this.long44 = (int?)((values[44]== System.DBNull.Value)? null: values[44]);
            this.long45 = (int?)((values[45]== System.DBNull.Value)? null: values[45]);
            this.long46 = (int?)((values[46]== System.DBNull.Value)? null: values[46]);
            this.long47 = (int?)((values[47]== System.DBNull.Value)? null: values[47]);
            this.long48 = (int?)((values[48]== System.DBNull.Value)? null: values[48]);
            this.long49 = (int?)((values[49]== System.DBNull.Value)? null: values[49]);
            this.long50 = (int?)((values[50]== System.DBNull.Value)? null: values[50]);
            this.long51 = (int?)((values[51]== System.DBNull.Value)? null: values[51]);
            this.long52 = (int?)((values[52]== System.DBNull.Value)? null: values[52]);
            this.long53 = (int?)((values[53]== System.DBNull.Value)? null: values[53]);
            this.long54 = (int?)((values[54]== System.DBNull.Value)? null: values[54]);
            this.long55 = (int?)((values[55]== System.DBNull.Value)? null: values[55]);
            this.long56 = (int?)((values[56]== System.DBNull.Value)? null: values[56]);
            this.long57 = (int?)((values[57]== System.DBNull.Value)? null: values[57]);
            this.long58 = (int?)((values[58]== System.DBNull.Value)? null: values[58]);
            this.long59 = (int?)((values[59]== System.DBNull.Value)? null: values[59]);
            // long60 from slot 60 is the last int field; the string slots follow at 61.
            this.long60 = (int?)((values[60]== System.DBNull.Value)? null: values[60]);
            // Slots 61 to 100 fill string01..string40. The string cast accepts only a string or
            // null. A number or any other object in these slots throws InvalidCastException rather
            // than being turned into text.
            this.string01 = (string)((values[61]== System.DBNull.Value)? null: values[61]);
            this.string02 = (string)((values[62]== System.DBNull.Value)? null: values[62]);
            this.string03 = (string)((values[63]== System.DBNull.Value)? null: values[63]);
            this.string04 = (string)((values[64]== System.DBNull.Value)? null: values[64]);
            this.string05 = (string)((values[65]== System.DBNull.Value)? null: values[65]);
            this.string06 = (string)((values[66]== System.DBNull.Value)? null: values[66]);
            this.string07 = (string)((values[67]== System.DBNull.Value)? null: values[67]);
            this.string08 = (string)((values[68]== System.DBNull.Value)? null: values[68]);
            this.string09 = (string)((values[69]== System.DBNull.Value)? null: values[69]);
            this.string10 = (string)((values[70]== System.DBNull.Value)? null: values[70]);
            this.string11 = (string)((values[71]== System.DBNull.Value)? null: values[71]);
            this.string12 = (string)((values[72]== System.DBNull.Value)? null: values[72]);
            this.string13 = (string)((values[73]== System.DBNull.Value)? null: values[73]);
            this.string14 = (string)((values[74]== System.DBNull.Value)? null: values[74]);
            this.string15 = (string)((values[75]== System.DBNull.Value)? null: values[75]);
            this.string16 = (string)((values[76]== System.DBNull.Value)? null: values[76]);
            this.string17 = (string)((values[77]== System.DBNull.Value)? null: values[77]);
            this.string18 = (string)((values[78]== System.DBNull.Value)? null: values[78]);
            this.string19 = (string)((values[79]== System.DBNull.Value)? null: values[79]);
            this.string20 = (string)((values[80]== System.DBNull.Value)? null: values[80]);
            this.string21 = (string)((values[81]== System.DBNull.Value)? null: values[81]);
            this.string22 = (string)((values[82]== System.DBNull.Value)? null: values[82]);
            this.string23 = (string)((values[83]== System.DBNull.Value)? null: values[83]);
            this.string24 = (string)((values[84]== System.DBNull.Value)? null: values[84]);
            this.string25 = (string)((values[85]== System.DBNull.Value)? null: values[85]);
            this.string26 = (string)((values[86]== System.DBNull.Value)? null: values[86]);
            this.string27 = (string)((values[87]== System.DBNull.Value)? null: values[87]);
            this.string28 = (string)((values[88]== System.DBNull.Value)? null: values[88]);
            this.string29 = (string)((values[89]== System.DBNull.Value)? null: values[89]);
            this.string30 = (string)((values[90]== System.DBNull.Value)? null: values[90]);
            this.string31 = (string)((values[91]== System.DBNull.Value)? null: values[91]);
            this.string32 = (string)((values[92]== System.DBNull.Value)? null: values[92]);
            this.string33 = (string)((values[93]== System.DBNull.Value)? null: values[93]);
            this.string34 = (string)((values[94]== System.DBNull.Value)? null: values[94]);
            this.string35 = (string)((values[95]== System.DBNull.Value)? null: values[95]);
            this.string36 = (string)((values[96]== System.DBNull.Value)? null: values[96]);
            this.string37 = (string)((values[97]== System.DBNull.Value)? null: values[97]);
            this.string38 = (string)((values[98]== System.DBNull.Value)? null: values[98]);
            this.string39 = (string)((values[99]== System.DBNull.Value)? null: values[99]);
            this.string40 = (string)((values[100]== System.DBNull.Value)? null: values[100]);
            // Slots 101 to 110 fill double01..double10. Unboxing to double? needs a boxed double;
            // a boxed float, decimal or int throws InvalidCastException. So a value of 3 must
            // arrive as 3.0 (double), not as 3 (int).
            this.double01 = (double?)((values[101]== System.DBNull.Value)? null: values[101]);
            this.double02 = (double?)((values[102]== System.DBNull.Value)? null: values[102]);
            this.double03 = (double?)((values[103]== System.DBNull.Value)? null: values[103]);
            this.double04 = (double?)((values[104]== System.DBNull.Value)? null: values[104]);
            this.double05 = (double?)((values[105]== System.DBNull.Value)? null: values[105]);
            this.double06 = (double?)((values[106]== System.DBNull.Value)? null: values[106]);
            this.double07 = (double?)((values[107]== System.DBNull.Value)? null: values[107]);
            this.double08 = (double?)((values[108]== System.DBNull.Value)? null: values[108]);
            this.double09 = (double?)((values[109]== System.DBNull.Value)? null: values[109]);
            // values[110] is the highest index read, which is why at least 111 elements are
            // required.
            this.double10 = (double?)((values[110]== System.DBNull.Value)? null: values[110]);
            }
            else
            {
            // On the converter path, each raw slot is passed with its field's type and the result
            // is cast to that same type. ConvertSetValue must therefore return a boxed value of
            // exactly that type, or null for the nullable and string targets. The key asks for the
            // non-nullable int, so a null result here throws NullReferenceException on unboxing.
            this.udsalesmallId = (int)typeConverter.ConvertSetValue(values[0], typeof(int));
            // The type requested is typeof(int?), the same type the result is cast to. A boxed int
            // or null both unbox to int?, while any other boxed type throws InvalidCastException.
            this.long01 = (int?)typeConverter.ConvertSetValue(values[1], typeof(int?));
            this.long02 = (int?)typeConverter.ConvertSetValue(values[2], typeof(int?));
            this.long03 = (int?)typeConverter.ConvertSetValue(values[3], typeof(int?));
            this.long04 = (int?)typeConverter.ConvertSetValue(values[4], typeof(int?));
            this.long05 = (int?)typeConverter.ConvertSetValue(values[5], typeof(int?));
            this.long06 = (int?)typeConverter.ConvertSetValue(values[6], typeof(int?));
            this.long07 = (int?)typeConverter.ConvertSetValue(values[7], typeof(int?));
            this.long08 = (int?)typeConverter.ConvertSetValue(values[8], typeof(int?));
            this.long09 = (int?)typeConverter.ConvertSetValue(values[9], typeof(int?));
            this.long10 = (int?)typeConverter.ConvertSetValue(values[10], typeof(int?));
            this.long11 = (int?)typeConverter.ConvertSetValue(values[11], typeof(int?));
            this.long12 = (int?)typeConverter.ConvertSetValue(values[12], typeof(int?));
            this.long13 = (int?)typeConverter.ConvertSetValue(values[13], typeof(int?));
            this.long14 = (int?)typeConverter.ConvertSetValue(values[14], typeof(int?));
            this.long15 = (int?)typeConverter.ConvertSetValue(values[15], typeof(int?));
            this.long16 = (int?)typeConverter.ConvertSetValue(values[16], typeof(int?));
            this.long17 = (int?)typeConverter.ConvertSetValue(values[17], typeof(int?));
            this.long18 = (int?)typeConverter.ConvertSetValue(values[18], typeof(int?));
            this.long19 = (int?)typeConverter.ConvertSetValue(values[19], typeof(int?));
            this.long20 = (int?)typeConverter.ConvertSetValue(values[20], typeof(int?));
            this.long21 = (int?)typeConverter.ConvertSetValue(values[21], typeof(int?));
            this.long22 = (int?)typeConverter.ConvertSetValue(values[22], typeof(int?));
            this.long23 = (int?)typeConverter.ConvertSetValue(values[23], typeof(int?));
            this.long24 = (int?)typeConverter.ConvertSetValue(values[24], typeof(int?));
            this.long25 = (int?)typeConverter.ConvertSetValue(values[25], typeof(int?));
            this.long26 = (int?)typeConverter.ConvertSetValue(values[26], typeof(int?));
            this.long27 = (int?)typeConverter.ConvertSetValue(values[27], typeof(int?));
            this.long28 = (int?)typeConverter.ConvertSetValue(values[28], typeof(int?));
            this.long29 = (int?)typeConverter.ConvertSetValue(values[29], typeof(int?));
            this.long30 = (int?)typeConverter.ConvertSetValue(values[30], typeof(int?));
            this.long31 = (int?)typeConverter.ConvertSetValue(values[31], typeof(int?));
            this.long32 = (int?)typeConverter.ConvertSetValue(values[32], typeof(int?));
            this.long33 = (int?)typeConverter.ConvertSetValue(values[33], typeof(int?));
            this.long34 = (int?)typeConverter.ConvertSetValue(values[34], typeof(int?));
            this.long35 = (int?)typeConverter.ConvertSetValue(values[35], typeof(int?));
            this.long36 = (int?)typeConverter.ConvertSetValue(values[36], typeof(int?));
            this.long37 = (int?)typeConverter.ConvertSetValue(values[37], typeof(int?));
            this.long38 = (int?)typeConverter.ConvertSetValue(values[38], typeof(int?));
            this.long39 = (int?)typeConverter.ConvertSetValue(values[39], typeof(int?));
            this.long40 = (int?)typeConverter.ConvertSetValue(values[40], typeof(int?));
            this.long41 = (int?)typeConverter.ConvertSetValue(values[41], typeof(int?));
            this.long42 = (int?)typeConverter.ConvertSetValue(values[42], typeof(int?));
            this.long43 = (int?)typeConverter.ConvertSetValue(values[43], typeof(int?));
            this.long44 = (int?)typeConverter.ConvertSetValue(values[44], typeof(int?));
            this.long45 = (int?)typeConverter.ConvertSetValue(values[45], typeof(int?));
            this.long46 = (int?)typeConverter.ConvertSetValue(values[46], typeof(int?));
            this.long47 = (int?)typeConverter.ConvertSetValue(values[47], typeof(int?));
            this.long48 = (int?)typeConverter.ConvertSetValue(values[48], typeof(int?));
            this.long49 = (int?)typeConverter.ConvertSetValue(values[49], typeof(int?));
            this.long50 = (int?)typeConverter.ConvertSetValue(values[50], typeof(int?));
            this.long51 = (int?)typeConverter.ConvertSetValue(values[51], typeof(int?));
            this.long52 = (int?)typeConverter.ConvertSetValue(values[52], typeof(int?));
            this.long53 = (int?)typeConverter.ConvertSetValue(values[53], typeof(int?));
            this.long54 = (int?)typeConverter.ConvertSetValue(values[54], typeof(int?));
            this.long55 = (int?)typeConverter.ConvertSetValue(values[55], typeof(int?));
            this.long56 = (int?)typeConverter.ConvertSetValue(values[56], typeof(int?));
            this.long57 = (int?)typeConverter.ConvertSetValue(values[57], typeof(int?));
            this.long58 = (int?)typeConverter.ConvertSetValue(values[58], typeof(int?));
            this.long59 = (int?)typeConverter.ConvertSetValue(values[59], typeof(int?));
            // long60 at slot 60 ends the int block here too, matching the direct path.
            this.long60 = (int?)typeConverter.ConvertSetValue(values[60], typeof(int?));
            // String slots 61 to 100 request typeof(string). The converter's result is
            // reference-cast, so it must be a string or null.
            this.string01 = (string)typeConverter.ConvertSetValue(values[61], typeof(string));
            this.string02 = (string)typeConverter.ConvertSetValue(values[62], typeof(string));
            this.string03 = (string)typeConverter.ConvertSetValue(values[63], typeof(string));
            this.string04 = (string)typeConverter.ConvertSetValue(values[64], typeof(string));
            this.string05 = (string)typeConverter.ConvertSetValue(values[65], typeof(string));
            this.string06 = (string)typeConverter.ConvertSetValue(values[66], typeof(string));
            this.string07 = (string)typeConverter.ConvertSetValue(values[67], typeof(string));
            this.string08 = (string)typeConverter.ConvertSetValue(values[68], typeof(string));
            this.string09 = (string)typeConverter.ConvertSetValue(values[69], typeof(string));
            this.string10 = (string)typeConverter.ConvertSetValue(values[70], typeof(string));
            this.string11 = (string)typeConverter.ConvertSetValue(values[71], typeof(string));
            this.string12 = (string)typeConverter.ConvertSetValue(values[72], typeof(string));
            this.string13 = (string)typeConverter.ConvertSetValue(values[73], typeof(string));
            this.string14 = (string)typeConverter.ConvertSetValue(values[74], typeof(string));
            this.string15 = (string)typeConverter.ConvertSetValue(values[75], typeof(string));
            this.string16 = (string)typeConverter.ConvertSetValue(values[76], typeof(string));
            this.string17 = (string)typeConverter.ConvertSetValue(values[77], typeof(string));
            this.string18 = (string)typeConverter.ConvertSetValue(values[78], typeof(string));
            this.string19 = (string)typeConverter.ConvertSetValue(values[79], typeof(string));
            this.string20 = (string)typeConverter.ConvertSetValue(values[80], typeof(string));
            this.string21 = (string)typeConverter.ConvertSetValue(values[81], typeof(string));
            this.string22 = (string)typeConverter.ConvertSetValue(values[82], typeof(string));
            this.string23 = (string)typeConverter.ConvertSetValue(values[83], typeof(string));
            this.string24 = (string)typeConverter.ConvertSetValue(values[84], typeof(string));
            this.string25 = (string)typeConverter.ConvertSetValue(values[85], typeof(string));
            this.string26 = (string)typeConverter.ConvertSetValue(values[86], typeof(string));
            this.string27 = (string)typeConverter.ConvertSetValue(values[87], typeof(string));
            this.string28 = (string)typeConverter.ConvertSetValue(values[88], typeof(string));
            this.string29 = (string)typeConverter.ConvertSetValue(values[89], typeof(string));
            this.string30 = (string)typeConverter.ConvertSetValue(values[90], typeof(string));
            this.string31 = (string)typeConverter.ConvertSetValue(values[91], typeof(string));
            this.string32 = (string)typeConverter.ConvertSetValue(values[92], typeof(string));
            this.string33 = (string)typeConverter.ConvertSetValue(values[93], typeof(string));
            this.string34 = (string)typeConverter.ConvertSetValue(values[94], typeof(string));
            this.string35 = (string)typeConverter.ConvertSetValue(values[95], typeof(string));
            this.string36 = (string)typeConverter.ConvertSetValue(values[96], typeof(string));
            this.string37 = (string)typeConverter.ConvertSetValue(values[97], typeof(string));
            this.string38 = (string)typeConverter.ConvertSetValue(values[98], typeof(string));
            this.string39 = (string)typeConverter.ConvertSetValue(values[99], typeof(string));
            this.string40 = (string)typeConverter.ConvertSetValue(values[100], typeof(string));
            // Double slots 101 to 110 request typeof(double?). The result must be a boxed double
            // or null for the unboxing cast to succeed.
            this.double01 = (double?)typeConverter.ConvertSetValue(values[101], typeof(double?));
            this.double02 = (double?)typeConverter.ConvertSetValue(values[102], typeof(double?));
            this.double03 = (double?)typeConverter.ConvertSetValue(values[103], typeof(double?));
            this.double04 = (double?)typeConverter.ConvertSetValue(values[104], typeof(double?));
            this.double05 = (double?)typeConverter.ConvertSetValue(values[105], typeof(double?));
            this.double06 = (double?)typeConverter.ConvertSetValue(values[106], typeof(double?));
            this.double07 = (double?)typeConverter.ConvertSetValue(values[107], typeof(double?));
            this.double08 = (double?)typeConverter.ConvertSetValue(values[108], typeof(double?));
            this.double09 = (double?)typeConverter.ConvertSetValue(values[109], typeof(double?));
            this.double10 = (double?)typeConverter.ConvertSetValue(values[110], typeof(double?));
            }
        }
        #endregion TransferObject
        
        #region IPrimaryKeyAccessor
        /// <summary>
        /// Returns the key built in the constructor. Its value accessors are bound to this
        /// instance's udsalesmallId, so reading the key reports the current field value, including
        /// 0 before any load.
        /// </summary>
        PrimaryKey CalbeNia.DAL.Interface.IPrimaryKeyAccessor.GetID()
        {
            return _primaryKey;
        }
        /// <summary>
        /// SetID writes the values of a key built elsewhere through this object's key, so they
        /// reach this instance's udsalesmallId and the key and the field stay together.
        /// </summary>
        void CalbeNia.DAL.Interface.IPrimaryKeyAccessor.SetID(PrimaryKey key)
        {
            _primaryKey.Values = key.Values;
        }
        #endregion IPrimaryKeyAccessor
        
        #region Members
        /// <summary>
        /// Assigned in the constructor with delegates bound to udsalesmallId. A key assigned here
        /// later would not carry that binding unless it were built the same way.
        /// </summary>
        protected PrimaryKey _primaryKey;
        /// <summary>
        /// The key value, kept in slot 0 of the array. It is non-nullable, so it defaults to 0 and
        /// is never exchanged as DBNull.
        /// </summary>
        protected int udsalesmallId;
        /// <summary>
        /// long01..long60 are declared int?, fill slots 1 to 60, and are exchanged as DBNull.Value
        /// when null.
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
        /// string01..string40 fill slots 61 to 100. A null reference is exchanged as DBNull.Value.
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
        /// double01..double10 fill slots 101 to 110. Being the last fields, they set the array
        /// length: double10 at slot 110 is why there are 111 elements.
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
        #endregion Members
    }
}
