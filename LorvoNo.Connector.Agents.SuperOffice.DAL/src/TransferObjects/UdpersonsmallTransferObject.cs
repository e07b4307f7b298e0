/*
 * Holds one record of 111 values in memory and moves it to and from a flat object array for the
 * CalbeNia.DAL layer: one int key, sixty nullable int slots, forty strings and ten nullable
 * doubles. GetObject packs the fields into a new array in a fixed order and turns each null into
 * DBNull.Value. SetObject unpacks an array in that same order, either by direct casts or through a
 * supplied IFactoryTypeConverter. The constructor builds a PrimaryKey whose getter and setter
 * delegates read and write udpersonSmallId, so GetID and SetID work on the same field that slot 0
 * of the array carries. Each field's index is fixed only by its position, so GetObject, both
 * branches of SetObject and the field list must change together.
 */
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
using System;
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
	/// <summary>
	/// Both interfaces are implemented explicitly, so GetObject, SetObject, GetID and SetID can be
	/// called only through an ITransferObject or IPrimaryKeyAccessor reference, not through a
	/// variable typed as this class. There are no public properties. Outside the class and its
	/// subclasses, the protected fields can be read or written only through the object array or the
	/// key.
	/// </summary>
	public class UdpersonsmallTransferObject : ITransferObject, IPrimaryKeyAccessor
	{
		/// <summary>
		/// Created once per instance in the constructor and never reassigned afterwards, not even
		/// by SetID, so its delegates stay bound to this instance's udpersonSmallId. GetID returns
		/// this same object, not a copy.
		/// </summary>
		protected PrimaryKey _primaryKey;

		/// <summary>
		/// Slot 0 of the array. It is a plain int and so can never be null: GetObject always writes
		/// it boxed and never as DBNull.Value. A new instance holds 0 until SetObject or the key's
		/// setter assigns it.
		/// </summary>
		protected int udpersonSmallId;
		/// <summary>
		/// The long fields are declared int?, and array index N from 1 to 60 maps to longN; for
		/// example, long07 sits at index 7. In the path without a converter, only a boxed int, null
		/// or DBNull.Value is accepted for these slots.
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
		/// stringNN sits at index 60 + NN, so string01 is slot 61 and string40 is slot 100. Only
		/// null is turned into DBNull.Value; an empty string passes through unchanged in both
		/// directions.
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
		/// doubleNN sits at index 100 + NN, so double01 is slot 101 and double10 is slot 110, the
		/// last slot of the 111-element array.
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
		/// Each instance gets its own key, because the delegates capture this instance rather than
		/// any shared state.
		/// </summary>
		public UdpersonsmallTransferObject()
		{
			// The getter lambda boxes udpersonSmallId at the moment it is called, so it reflects
			// later changes to the field. The setter unboxes with (int): it accepts only a boxed
			// int, throws InvalidCastException for a boxed long or string, and throws
			// NullReferenceException for null. The array holds a single PrimaryKeyValue, so the
			// key has exactly one part.
			_primaryKey = new PrimaryKey(new PrimaryKeyValue[] { new PrimaryKeyValue(0, typeof(int), () => {return udpersonSmallId;},value => {udpersonSmallId = (int)value;}) });

		}

		/// <summary>
		/// Returns the stored key object itself, so anything the caller does to it acts on this
		/// instance's key.
		/// </summary>
		PrimaryKey IPrimaryKeyAccessor.GetID()
		{
			return _primaryKey;
		}

		/// <summary>
		/// Only the Values of the passed key are taken. The passed key object is not kept, so
		/// _primaryKey and its delegates remain the ones built in the constructor.
		/// </summary>
		void IPrimaryKeyAccessor.SetID(PrimaryKey key)
		{
			// The values of the key passed in are written through the key built in the
			// constructor, which is tied to udpersonSmallId. SetObject and GetObject still use the
			// field directly.
			_primaryKey.Values = key.Values;
		}

		/// <summary>
		/// Builds a fresh 111-element array on each call, so changes a caller makes to the array do
		/// not reach the fields. The order is: index 0 the id, 1 to 60 long01 to long60, 61 to 100
		/// string01 to string40, and 101 to 110 double01 to double10. Each null field becomes
		/// DBNull.Value, and each set value is boxed as its underlying type, int or double.
		/// </summary>
		object[] ITransferObject.GetObject()
		{
			// With udpersonSmallId = 12, long01 = 5, string01 = null and double10 = 2.5, the array
			// holds 12 at [0], a boxed int 5 at [1], DBNull.Value at [61] and a boxed double 2.5
			// at [110]. Feeding that array straight back into SetObject with a null converter
			// restores the same field values, because each DBNull is mapped back to null.
			return new object[]
				{
					udpersonSmallId
					, long01 == null ? DBNull.Value : (object)long01.Value
					, long02 == null ? DBNull.Value : (object)long02.Value
					, long03 == null ? DBNull.Value : (object)long03.Value
					, long04 == null ? DBNull.Value : (object)long04.Value
					, long05 == null ? DBNull.Value : (object)long05.Value
					, long06 == null ? DBNull.Value : (object)long06.Value
					, long07 == null ? DBNull.Value : (object)long07.Value
					, long08 == null ? DBNull.Value : (object)long08.Value
					, long09 == null ? DBNull.Value : (object)long09.Value
					, long10 == null ? DBNull.Value : (object)long10.Value
					, long11 == null ? DBNull.Value : (object)long11.Value
					, long12 == null ? DBNull.Value : (object)long12.Value
					, long13 == null ? DBNull.Value : (object)long13.Value
					, long14 == null ? DBNull.Value : (object)long14.Value
					, long15 == null ? DBNull.Value : (object)long15.Value
					, long16 == null ? DBNull.Value : (object)long16.Value
					, long17 == null ? DBNull.Value : (object)long17.Value
					, long18 == null ? DBNull.Value : (object)long18.Value
					, long19 == null ? DBNull.Value : (object)long19.Value
					, long20 == null ? DBNull.Value : (object)long20.Value
					, long21 == null ? DBNull.Value : (object)long21.Value
					, long22 == null ? DBNull.Value : (object)long22.Value
					, long23 == null ? DBNull.Value : (object)long23.Value
					, long24 == null ? DBNull.Value : (object)long24.Value
					, long25 == null ? DBNull.Value : (object)long25.Value
					, long26 == null ? DBNull.Value : (object)long26.Value
					, long27 == null ? DBNull.Value : (object)long27.Value
					, long28 == null ? DBNull.Value : (object)long28.Value
					, long29 == null ? DBNull.Value : (object)long29.Value
					, long30 == null ? DBNull.Value : (object)long30.Value
					, long31 == null ? DBNull.Value : (object)long31.Value
					, long32 == null ? DBNull.Value : (object)long32.Value
					, long33 == null ? DBNull.Value : (object)long33.Value
					, long34 == null ? DBNull.Value : (object)long34.Value
					, long35 == null ? DBNull.Value : (object)long35.Value
					, long36 == null ? DBNull.Value : (object)long36.Value
					, long37 == null ? DBNull.Value : (object)long37.Value
					, long38 == null ? DBNull.Value : (object)long38.Value
					, long39 == null ? DBNull.Value : (object)long39.Value
					, long40 == null ? DBNull.Value : (object)long40.Value
					, long41 == null ? DBNull.Value : (object)long41.Value
					, long42 == null ? DBNull.Value : (object)long42.Value
					, long43 == null ? DBNull.Value : (object)long43.Value
					, long44 == null ? DBNull.Value : (object)long44.Value
					, long45 == null ? DBNull.Value : (object)long45.Value
					, long46 == null ? DBNull.Value : (object)long46.Value
					, long47 == null ? DBNull.Value : (object)long47.Value
					, long48 == null ? DBNull.Value : (object)long48.Value
					, long49 == null ? DBNull.Value : (object)long49.Value
					, long50 == null ? DBNull.Value : (object)long50.Value
					, long51 == null ? DBNull.Value : (object)long51.Value
					, long52 == null ? DBNull.Value : (object)long52.Value
					, long53 == null ? DBNull.Value : (object)long53.Value
					, long54 == null ? DBNull.Value : (object)long54.Value
					, long55 == null ? DBNull.Value : (object)long55.Value
					, long56 == null ? DBNull.Value : (object)long56.Value
					, long57 == null ? DBNull.Value : (object)long57.Value
					, long58 == null ? DBNull.Value : (object)long58.Value
					, long59 == null ? DBNull.Value : (object)long59.Value
					, long60 == null ? DBNull.Value : (object)long60.Value
					, string01 == null ? DBNull.Value : (object)string01
					, string02 == null ? DBNull.Value : (object)string02
					, string03 == null ? DBNull.Value : (object)string03
					, string04 == null ? DBNull.Value : (object)string04
					, string05 == null ? DBNull.Value : (object)string05
					, string06 == null ? DBNull.Value : (object)string06
					, string07 == null ? DBNull.Value : (object)string07
					, string08 == null ? DBNull.Value : (object)string08
					, string09 == null ? DBNull.Value : (object)string09
					, string10 == null ? DBNull.Value : (object)string10
					, string11 == null ? DBNull.Value : (object)string11
					, string12 == null ? DBNull.Value : (object)string12
					, string13 == null ? DBNull.Value : (object)string13
					, string14 == null ? DBNull.Value : (object)string14
					, string15 == null ? DBNull.Value : (object)string15
					, string16 == null ? DBNull.Value : (object)string16
					, string17 == null ? DBNull.Value : (object)string17
					, string18 == null ? DBNull.Value : (object)string18
					, string19 == null ? DBNull.Value : (object)string19
					, string20 == null ? DBNull.Value : (object)string20
					, string21 == null ? DBNull.Value : (object)string21
					, string22 == null ? DBNull.Value : (object)string22
					, string23 == null ? DBNull.Value : (object)string23
					, string24 == null ? DBNull.Value : (object)string24
					, string25 == null ? DBNull.Value : (object)string25
					, string26 == null ? DBNull.Value : (object)string26
					, string27 == null ? DBNull.Value : (object)string27
					, string28 == null ? DBNull.Value : (object)string28
					, string29 == null ? DBNull.Value : (object)string29
					, string30 == null ? DBNull.Value : (object)string30
					, string31 == null ? DBNull.Value : (object)string31
					, string32 == null ? DBNull.Value : (object)string32
					, string33 == null ? DBNull.Value : (object)string33
					, string34 == null ? DBNull.Value : (object)string34
					, string35 == null ? DBNull.Value : (object)string35
					, string36 == null ? DBNull.Value : (object)string36
					, string37 == null ? DBNull.Value : (object)string37
					, string38 == null ? DBNull.Value : (object)string38
					, string39 == null ? DBNull.Value : (object)string39
					, string40 == null ? DBNull.Value : (object)string40
					, double01 == null ? DBNull.Value : (object)double01.Value
					, double02 == null ? DBNull.Value : (object)double02.Value
					, double03 == null ? DBNull.Value : (object)double03.Value
					, double04 == null ? DBNull.Value : (object)double04.Value
					, double05 == null ? DBNull.Value : (object)double05.Value
					, double06 == null ? DBNull.Value : (object)double06.Value
					, double07 == null ? DBNull.Value : (object)double07.Value
					, double08 == null ? DBNull.Value : (object)double08.Value
					, double09 == null ? DBNull.Value : (object)double09.Value
					, double10 == null ? DBNull.Value : (object)double10.Value
				};
		}

		/// <summary>
		/// Fills every field from values using the same indexes that GetObject uses. values must
		/// have at least 111 elements, or an IndexOutOfRangeException is thrown; items past index
		/// 110 are ignored, and a null array throws at the first access. Fields are assigned one at
		/// a time in index order, so an exception part way through leaves the earlier fields
		/// already overwritten and the later ones unchanged.
		/// </summary>
		void ITransferObject.SetObject(IFactoryTypeConverter typeConverter, object[] values)
		{
			// Without a converter, the array must already carry the exact CLR types. With one,
			// each item first goes through ConvertSetValue with the field's target type.
			if(typeConverter == null)
			{
				// The id slot has no DBNull check: DBNull.Value here throws InvalidCastException
				// and null throws NullReferenceException, so the key must always be present.
				udpersonSmallId = (int)values[0];
				// A DBNull.Value item is replaced with null before the cast, and (int?) of null
				// gives null; a plain null item gives null the same way. Otherwise the cast
				// unboxes, which succeeds only for a boxed int. A boxed long or short holding the
				// same number throws InvalidCastException, so whatever fills the array must supply
				// int for all 60 of these slots.
				long01 = (int?)(values[1] == DBNull.Value ? null : values[1]);
				long02 = (int?)(values[2] == DBNull.Value ? null : values[2]);
				long03 = (int?)(values[3] == DBNull.Value ? null : values[3]);
				long04 = (int?)(values[4] == DBNull.Value ? null : values[4]);
				long05 = (int?)(values[5] == DBNull.Value ? null : values[5]);
				long06 = (int?)(values[6] == DBNull.Value ? null : values[6]);
				long07 = (int?)(values[7] == DBNull.Value ? null : values[7]);
				long08 = (int?)(values[8] == DBNull.Value ? null : values[8]);
				long09 = (int?)(values[9] == DBNull.Value ? null : values[9]);
				long10 = (int?)(values[10] == DBNull.Value ? null : values[10]);
				long11 = (int?)(values[11] == DBNull.Value ? null : values[11]);
				long12 = (int?)(values[12] == DBNull.Value ? null : values[12]);
				long13 = (int?)(values[13] == DBNull.Value ? null : values[13]);
				long14 = (int?)(values[14] == DBNull.Value ? null : values[14]);
				long15 = (int?)(values[15] == DBNull.Value ? null : values[15]);
				long16 = (int?)(values[16] == DBNull.Value ? null : values[16]);
				long17 = (int?)(values[17] == DBNull.Value ? null : values[17]);
				long18 = (int?)(values[18] == DBNull.Value ? null : values[18]);
				long19 = (int?)(values[19] == DBNull.Value ? null : values[19]);
				long20 = (int?)(values[20] == DBNull.Value ? null : values[20]);
				long21 = (int?)(values[21] == DBNull.Value ? null : values[21]);
				long22 = (int?)(values[22] == DBNull.Value ? null : values[22]);
				long23 = (int?)(values[23] == DBNull.Value ? null : values[23]);
				long24 = (int?)(values[24] == DBNull.Value ? null : values[24]);
				long25 = (int?)(values[25] == DBNull.Value ? null : values[25]);
				long26 = (int?)(values[26] == DBNull.Value ? null : values[26]);
				long27 = (int?)(values[27] == DBNull.Value ? null : values[27]);
				long28 = (int?)(values[28] == DBNull.Value ? null : values[28]);
				long29 = (int?)(values[29] == DBNull.Value ? null : values[29]);
				long30 = (int?)(values[30] == DBNull.Value ? null : values[30]);
				long31 = (int?)(values[31] == DBNull.Value ? null : values[31]);
				long32 = (int?)(values[32] == DBNull.Value ? null : values[32]);
				long33 = (int?)(values[33] == DBNull.Value ? null : values[33]);
				long34 = (int?)(values[34] == DBNull.Value ? null : values[34]);
				long35 = (int?)(values[35] == DBNull.Value ? null : values[35]);
				long36 = (int?)(values[36] == DBNull.Value ? null : values[36]);
				long37 = (int?)(values[37] == DBNull.Value ? null : values[37]);
				long38 = (int?)(values[38] == DBNull.Value ? null : values[38]);
				long39 = (int?)(values[39] == DBNull.Value ? null : values[39]);
				long40 = (int?)(values[40] == DBNull.Value ? null : values[40]);
				long41 = (int?)(values[41] == DBNull.Value ? null : values[41]);
				long42 = (int?)(values[42] == DBNull.Value ? null : values[42]);
				long43 = (int?)(values[43] == DBNull.Value ? null : values[43]);
				long44 = (int?)(values[44] == DBNull.Value ? null : values[44]);
				long45 = (int?)(values[45] == DBNull.Value ? null : values[45]);
				long46 = (int?)(values[46] == DBNull.Value ? null : values[46]);
				long47 = (int?)(values[47] == DBNull.Value ? null : values[47]);
				long48 = (int?)(values[48] == DBNull.Value ? null : values[48]);
				long49 = (int?)(values[49] == DBNull.Value ? null : values[49]);
				long50 = (int?)(values[50] == DBNull.Value ? null : values[50]);
				long51 = (int?)(values[51] == DBNull.Value ? null : values[51]);
				long52 = (int?)(values[52] == DBNull.Value ? null : values[52]);
				long53 = (int?)(values[53] == DBNull.Value ? null : values[53]);
				long54 = (int?)(values[54] == DBNull.Value ? null : values[54]);
				long55 = (int?)(values[55] == DBNull.Value ? null : values[55]);
				long56 = (int?)(values[56] == DBNull.Value ? null : values[56]);
				long57 = (int?)(values[57] == DBNull.Value ? null : values[57]);
				long58 = (int?)(values[58] == DBNull.Value ? null : values[58]);
				long59 = (int?)(values[59] == DBNull.Value ? null : values[59]);
				long60 = (int?)(values[60] == DBNull.Value ? null : values[60]);
				// The string slots use a reference cast, so a null or DBNull.Value item gives
				// null. Any non-string object, such as a boxed number, throws InvalidCastException
				// instead of being turned into text.
				string01 = (string)(values[61] == DBNull.Value ? null : values[61]);
				string02 = (string)(values[62] == DBNull.Value ? null : values[62]);
				string03 = (string)(values[63] == DBNull.Value ? null : values[63]);
				string04 = (string)(values[64] == DBNull.Value ? null : values[64]);
				string05 = (string)(values[65] == DBNull.Value ? null : values[65]);
				string06 = (string)(values[66] == DBNull.Value ? null : values[66]);
				string07 = (string)(values[67] == DBNull.Value ? null : values[67]);
				string08 = (string)(values[68] == DBNull.Value ? null : values[68]);
				string09 = (string)(values[69] == DBNull.Value ? null : values[69]);
				string10 = (string)(values[70] == DBNull.Value ? null : values[70]);
				string11 = (string)(values[71] == DBNull.Value ? null : values[71]);
				string12 = (string)(values[72] == DBNull.Value ? null : values[72]);
				string13 = (string)(values[73] == DBNull.Value ? null : values[73]);
				string14 = (string)(values[74] == DBNull.Value ? null : values[74]);
				string15 = (string)(values[75] == DBNull.Value ? null : values[75]);
				string16 = (string)(values[76] == DBNull.Value ? null : values[76]);
				string17 = (string)(values[77] == DBNull.Value ? null : values[77]);
				string18 = (string)(values[78] == DBNull.Value ? null : values[78]);
				string19 = (string)(values[79] == DBNull.Value ? null : values[79]);
				string20 = (string)(values[80] == DBNull.Value ? null : values[80]);
				string21 = (string)(values[81] == DBNull.Value ? null : values[81]);
				string22 = (string)(values[82] == DBNull.Value ? null : values[82]);
				string23 = (string)(values[83] == DBNull.Value ? null : values[83]);
				string24 = (string)(values[84] == DBNull.Value ? null : values[84]);
				string25 = (string)(values[85] == DBNull.Value ? null : values[85]);
				string26 = (string)(values[86] == DBNull.Value ? null : values[86]);
				string27 = (string)(values[87] == DBNull.Value ? null : values[87]);
				string28 = (string)(values[88] == DBNull.Value ? null : values[88]);
				string29 = (string)(values[89] == DBNull.Value ? null : values[89]);
				string30 = (string)(values[90] == DBNull.Value ? null : values[90]);
				string31 = (string)(values[91] == DBNull.Value ? null : values[91]);
				string32 = (string)(values[92] == DBNull.Value ? null : values[92]);
				string33 = (string)(values[93] == DBNull.Value ? null : values[93]);
				string34 = (string)(values[94] == DBNull.Value ? null : values[94]);
				string35 = (string)(values[95] == DBNull.Value ? null : values[95]);
				string36 = (string)(values[96] == DBNull.Value ? null : values[96]);
				string37 = (string)(values[97] == DBNull.Value ? null : values[97]);
				string38 = (string)(values[98] == DBNull.Value ? null : values[98]);
				string39 = (string)(values[99] == DBNull.Value ? null : values[99]);
				string40 = (string)(values[100] == DBNull.Value ? null : values[100]);
				// As with the int slots, (double?) unboxes only a boxed double; a boxed float,
				// decimal or int in slots 101 to 110 throws InvalidCastException.
				double01 = (double?)(values[101] == DBNull.Value ? null : values[101]);
				double02 = (double?)(values[102] == DBNull.Value ? null : values[102]);
				double03 = (double?)(values[103] == DBNull.Value ? null : values[103]);
				double04 = (double?)(values[104] == DBNull.Value ? null : values[104]);
				double05 = (double?)(values[105] == DBNull.Value ? null : values[105]);
				double06 = (double?)(values[106] == DBNull.Value ? null : values[106]);
				double07 = (double?)(values[107] == DBNull.Value ? null : values[107]);
				double08 = (double?)(values[108] == DBNull.Value ? null : values[108]);
				double09 = (double?)(values[109] == DBNull.Value ? null : values[109]);
				double10 = (double?)(values[110] == DBNull.Value ? null : values[110]);
			}
			else
			{
				// This branch has no DBNull test of its own. The converter receives each raw item
				// together with the field's type, and its result is then cast. The id slot asks
				// for typeof(int), so the result must be a boxed int; a null result throws
				// NullReferenceException when unboxed.
				udpersonSmallId										= (int)typeConverter.ConvertSetValue(values[0], typeof(int));
				// Each nullable slot asks for the field's declared type, typeof(int?) here. The
				// result must be null or a boxed value of exactly the underlying type, or the cast
				// throws InvalidCastException.
				long01										= (int?)typeConverter.ConvertSetValue(values[1], typeof(int?));
				long02										= (int?)typeConverter.ConvertSetValue(values[2], typeof(int?));
				long03										= (int?)typeConverter.ConvertSetValue(values[3], typeof(int?));
				long04										= (int?)typeConverter.ConvertSetValue(values[4], typeof(int?));
				long05										= (int?)typeConverter.ConvertSetValue(values[5], typeof(int?));
				long06										= (int?)typeConverter.ConvertSetValue(values[6], typeof(int?));
				long07										= (int?)typeConverter.ConvertSetValue(values[7], typeof(int?));
				long08										= (int?)typeConverter.ConvertSetValue(values[8], typeof(int?));
				long09										= (int?)typeConverter.ConvertSetValue(values[9], typeof(int?));
				long10										= (int?)typeConverter.ConvertSetValue(values[10], typeof(int?));
				long11										= (int?)typeConverter.ConvertSetValue(values[11], typeof(int?));
				long12										= (int?)typeConverter.ConvertSetValue(values[12], typeof(int?));
				long13										= (int?)typeConverter.ConvertSetValue(values[13], typeof(int?));
				long14										= (int?)typeConverter.ConvertSetValue(values[14], typeof(int?));
				long15										= (int?)typeConverter.ConvertSetValue(values[15], typeof(int?));
				long16										= (int?)typeConverter.ConvertSetValue(values[16], typeof(int?));
				long17										= (int?)typeConverter.ConvertSetValue(values[17], typeof(int?));
				long18										= (int?)typeConverter.ConvertSetValue(values[18], typeof(int?));
				long19										= (int?)typeConverter.ConvertSetValue(values[19], typeof(int?));
				long20										= (int?)typeConverter.ConvertSetValue(values[20], typeof(int?));
				long21										= (int?)typeConverter.ConvertSetValue(values[21], typeof(int?));
				long22										= (int?)typeConverter.ConvertSetValue(values[22], typeof(int?));
				long23										= (int?)typeConverter.ConvertSetValue(values[23], typeof(int?));
				long24										= (int?)typeConverter.ConvertSetValue(values[24], typeof(int?));
				long25										= (int?)typeConverter.ConvertSetValue(values[25], typeof(int?));
				long26										= (int?)typeConverter.ConvertSetValue(values[26], typeof(int?));
				long27										= (int?)typeConverter.ConvertSetValue(values[27], typeof(int?));
				long28										= (int?)typeConverter.ConvertSetValue(values[28], typeof(int?));
				long29										= (int?)typeConverter.ConvertSetValue(values[29], typeof(int?));
				long30										= (int?)typeConverter.ConvertSetValue(values[30], typeof(int?));
				long31										= (int?)typeConverter.ConvertSetValue(values[31], typeof(int?));
				long32										= (int?)typeConverter.ConvertSetValue(values[32], typeof(int?));
				long33										= (int?)typeConverter.ConvertSetValue(values[33], typeof(int?));
				long34										= (int?)typeConverter.ConvertSetValue(values[34], typeof(int?));
				long35										= (int?)typeConverter.ConvertSetValue(values[35], typeof(int?));
				long36										= (int?)typeConverter.ConvertSetValue(values[36], typeof(int?));
				long37										= (int?)typeConverter.ConvertSetValue(values[37], typeof(int?));
				long38										= (int?)typeConverter.ConvertSetValue(values[38], typeof(int?));
				long39										= (int?)typeConverter.ConvertSetValue(values[39], typeof(int?));
				long40										= (int?)typeConverter.ConvertSetValue(values[40], typeof(int?));
				long41										= (int?)typeConverter.ConvertSetValue(values[41], typeof(int?));
				long42										= (int?)typeConverter.ConvertSetValue(values[42], typeof(int?));
				long43										= (int?)typeConverter.ConvertSetValue(values[43], typeof(int?));
				long44										= (int?)typeConverter.ConvertSetValue(values[44], typeof(int?));
				long45										= (int?)typeConverter.ConvertSetValue(values[45], typeof(int?));
				long46										= (int?)typeConverter.ConvertSetValue(values[46], typeof(int?));
				long47										= (int?)typeConverter.ConvertSetValue(values[47], typeof(int?));
				long48										= (int?)typeConverter.ConvertSetValue(values[48], typeof(int?));
				long49										= (int?)typeConverter.ConvertSetValue(values[49], typeof(int?));
				long50										= (int?)typeConverter.ConvertSetValue(values[50], typeof(int?));
				long51										= (int?)typeConverter.ConvertSetValue(values[51], typeof(int?));
				long52										= (int?)typeConverter.ConvertSetValue(values[52], typeof(int?));
				long53										= (int?)typeConverter.ConvertSetValue(values[53], typeof(int?));
				long54										= (int?)typeConverter.ConvertSetValue(values[54], typeof(int?));
				long55										= (int?)typeConverter.ConvertSetValue(values[55], typeof(int?));
				long56										= (int?)typeConverter.ConvertSetValue(values[56], typeof(int?));
				long57										= (int?)typeConverter.ConvertSetValue(values[57], typeof(int?));
				long58										= (int?)typeConverter.ConvertSetValue(values[58], typeof(int?));
				long59										= (int?)typeConverter.ConvertSetValue(values[59], typeof(int?));
				long60										= (int?)typeConverter.ConvertSetValue(values[60], typeof(int?));
				// String slots 61 to 100 request typeof(string). The result is reference-cast, so
				// null passes through and any other type throws.
				string01										= (string)typeConverter.ConvertSetValue(values[61], typeof(string));
				string02										= (string)typeConverter.ConvertSetValue(values[62], typeof(string));
				string03										= (string)typeConverter.ConvertSetValue(values[63], typeof(string));
				string04										= (string)typeConverter.ConvertSetValue(values[64], typeof(string));
				string05										= (string)typeConverter.ConvertSetValue(values[65], typeof(string));
				string06										= (string)typeConverter.ConvertSetValue(values[66], typeof(string));
				string07										= (string)typeConverter.ConvertSetValue(values[67], typeof(string));
				string08										= (string)typeConverter.ConvertSetValue(values[68], typeof(string));
				string09										= (string)typeConverter.ConvertSetValue(values[69], typeof(string));
				string10										= (string)typeConverter.ConvertSetValue(values[70], typeof(string));
				string11										= (string)typeConverter.ConvertSetValue(values[71], typeof(string));
				string12										= (string)typeConverter.ConvertSetValue(values[72], typeof(string));
				string13										= (string)typeConverter.ConvertSetValue(values[73], typeof(string));
				string14										= (string)typeConverter.ConvertSetValue(values[74], typeof(string));
				string15										= (string)typeConverter.ConvertSetValue(values[75], typeof(string));
				string16										= (string)typeConverter.ConvertSetValue(values[76], typeof(string));
				string17										= (string)typeConverter.ConvertSetValue(values[77], typeof(string));
				string18										= (string)typeConverter.ConvertSetValue(values[78], typeof(string));
				string19										= (string)typeConverter.ConvertSetValue(values[79], typeof(string));
				string20										= (string)typeConverter.ConvertSetValue(values[80], typeof(string));
				string21										= (string)typeConverter.ConvertSetValue(values[81], typeof(string));
				string22										= (string)typeConverter.ConvertSetValue(values[82], typeof(string));
				string23										= (string)typeConverter.ConvertSetValue(values[83], typeof(string));
				string24										= (string)typeConverter.ConvertSetValue(values[84], typeof(string));
				string25										= (string)typeConverter.ConvertSetValue(values[85], typeof(string));
				string26										= (string)typeConverter.ConvertSetValue(values[86], typeof(string));
				string27										= (string)typeConverter.ConvertSetValue(values[87], typeof(string));
				string28										= (string)typeConverter.ConvertSetValue(values[88], typeof(string));
				string29										= (string)typeConverter.ConvertSetValue(values[89], typeof(string));
				string30										= (string)typeConverter.ConvertSetValue(values[90], typeof(string));
				string31										= (string)typeConverter.ConvertSetValue(values[91], typeof(string));
				string32										= (string)typeConverter.ConvertSetValue(values[92], typeof(string));
				string33										= (string)typeConverter.ConvertSetValue(values[93], typeof(string));
				string34										= (string)typeConverter.ConvertSetValue(values[94], typeof(string));
				string35										= (string)typeConverter.ConvertSetValue(values[95], typeof(string));
				string36										= (string)typeConverter.ConvertSetValue(values[96], typeof(string));
				string37										= (string)typeConverter.ConvertSetValue(values[97], typeof(string));
				string38										= (string)typeConverter.ConvertSetValue(values[98], typeof(string));
				string39										= (string)typeConverter.ConvertSetValue(values[99], typeof(string));
				string40										= (string)typeConverter.ConvertSetValue(values[100], typeof(string));
				// The last ten slots request typeof(double?). Changing a double field to another
				// type means changing this requested type, this cast, the field and the cast in
				// the other branch together, or the two branches will accept different inputs.
				double01										= (double?)typeConverter.ConvertSetValue(values[101], typeof(double?));
				double02										= (double?)typeConverter.ConvertSetValue(values[102], typeof(double?));
				double03										= (double?)typeConverter.ConvertSetValue(values[103], typeof(double?));
				double04										= (double?)typeConverter.ConvertSetValue(values[104], typeof(double?));
				double05										= (double?)typeConverter.ConvertSetValue(values[105], typeof(double?));
				double06										= (double?)typeConverter.ConvertSetValue(values[106], typeof(double?));
				double07										= (double?)typeConverter.ConvertSetValue(values[107], typeof(double?));
				double08										= (double?)typeConverter.ConvertSetValue(values[108], typeof(double?));
				double09										= (double?)typeConverter.ConvertSetValue(values[109], typeof(double?));
				// Once this line runs, every field has been replaced. SetObject never touches
				// _primaryKey, yet the key's getter returns the new udpersonSmallId, because it
				// reads the field each time it is called.
				double10										= (double?)typeConverter.ConvertSetValue(values[110], typeof(double?));
			}
		}
	}
}
