/*
 * Wraps a wide row of numbered slots in plain read-write properties: sixty Nullable<int> values
 * Long01 to Long60, forty strings String01 to String40 and ten Nullable<double> values Double01 to
 * Double10, plus the integer UdcontactSmallId. The values live in fields inherited from
 * UdcontactsmallTransferObject. The properties add no checks, conversions or change tracking, so a
 * later read returns exactly what a caller set. GetDefault fills every slot at once and is the way
 * to get an instance whose numeric slots all report a value. The string numbering continues at
 * String41 in Udcontactlarge.
 */
using System;

using CalbeNia.Business;

using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;


namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business  {
	/// <summary>
	/// The properties read the inherited fields rather than fields of their own. So an
	/// Udcontactsmall can be passed wherever an UdcontactsmallTransferObject is expected, and the
	/// values set here are the ones that type sees.
	/// </summary>
	public class Udcontactsmall : UdcontactsmallTransferObject {

		/// <summary>
		/// A plain int, so unlike the Long and Double slots it cannot hold null. GetDefault sets it
		/// to 0.
		/// </summary>
		public int UdcontactSmallId {
			get { return udcontactSmallId; }
			set { udcontactSmallId = value; }
		}

		/// <summary>
		/// First of sixty Nullable&lt;int&gt; slots, Long01 to Long60, all built the same way.
		/// After GetDefault each one gives 0 with HasValue true. Code that tests HasValue to decide
		/// whether a slot was filled will therefore see every slot as filled on a default instance.
		/// </summary>
		public Nullable<int> Long01 {
			get { return long01; }
			set { long01 = value; }
		}

		public Nullable<int> Long02 {
			get { return long02; }
			set { long02 = value; }
		}

		public Nullable<int> Long03 {
			get { return long03; }
			set { long03 = value; }
		}

		public Nullable<int> Long04 {
			get { return long04; }
			set { long04 = value; }
		}

		public Nullable<int> Long05 {
			get { return long05; }
			set { long05 = value; }
		}

		public Nullable<int> Long06 {
			get { return long06; }
			set { long06 = value; }
		}

		public Nullable<int> Long07 {
			get { return long07; }
			set { long07 = value; }
		}

		public Nullable<int> Long08 {
			get { return long08; }
			set { long08 = value; }
		}

		public Nullable<int> Long09 {
			get { return long09; }
			set { long09 = value; }
		}

		public Nullable<int> Long10 {
			get { return long10; }
			set { long10 = value; }
		}

		public Nullable<int> Long11 {
			get { return long11; }
			set { long11 = value; }
		}

		public Nullable<int> Long12 {
			get { return long12; }
			set { long12 = value; }
		}

		public Nullable<int> Long13 {
			get { return long13; }
			set { long13 = value; }
		}

		public Nullable<int> Long14 {
			get { return long14; }
			set { long14 = value; }
		}

		public Nullable<int> Long15 {
			get { return long15; }
			set { long15 = value; }
		}

		public Nullable<int> Long16 {
			get { return long16; }
			set { long16 = value; }
		}

		public Nullable<int> Long17 {
			get { return long17; }
			set { long17 = value; }
		}

		public Nullable<int> Long18 {
			get { return long18; }
			set { long18 = value; }
		}

		public Nullable<int> Long19 {
			get { return long19; }
			set { long19 = value; }
		}

		public Nullable<int> Long20 {
			get { return long20; }
			set { long20 = value; }
		}

		public Nullable<int> Long21 {
			get { return long21; }
			set { long21 = value; }
		}

		public Nullable<int> Long22 {
			get { return long22; }
			set { long22 = value; }
		}

		public Nullable<int> Long23 {
			get { return long23; }
			set { long23 = value; }
		}

		public Nullable<int> Long24 {
			get { return long24; }
			set { long24 = value; }
		}

		public Nullable<int> Long25 {
			get { return long25; }
			set { long25 = value; }
		}

		public Nullable<int> Long26 {
			get { return long26; }
			set { long26 = value; }
		}

		public Nullable<int> Long27 {
			get { return long27; }
			set { long27 = value; }
		}

		public Nullable<int> Long28 {
			get { return long28; }
			set { long28 = value; }
		}

		public Nullable<int> Long29 {
			get { return long29; }
			set { long29 = value; }
		}

		public Nullable<int> Long30 {
			get { return long30; }
			set { long30 = value; }
		}

		public Nullable<int> Long31 {
			get { return long31; }
			set { long31 = value; }
		}

		public Nullable<int> Long32 {
			get { return long32; }
			set { long32 = value; }
		}

		public Nullable<int> Long33 {
			get { return long33; }
			set { long33 = value; }
		}

		public Nullable<int> Long34 {
			get { return long34; }
			set { long34 = value; }
		}

		public Nullable<int> Long35 {
			get { return long35; }
			set { long35 = value; }
		}

		public Nullable<int> Long36 {
			get { return long36; }
			set { long36 = value; }
		}

		public Nullable<int> Long37 {
			get { return long37; }
			set { long37 = value; }
		}

		public Nullable<int> Long38 {
			get { return long38; }
			set { long38 = value; }
		}

		public Nullable<int> Long39 {
			get { return long39; }
			set { long39 = value; }
		}

		public Nullable<int> Long40 {
			get { return long40; }
			set { long40 = value; }
		}

		public Nullable<int> Long41 {
			get { return long41; }
			set { long41 = value; }
		}

		public Nullable<int> Long42 {
			get { return long42; }
			set { long42 = value; }
		}

		public Nullable<int> Long43 {
			get { return long43; }
			set { long43 = value; }
		}

		public Nullable<int> Long44 {
			get { return long44; }
			set { long44 = value; }
		}

		public Nullable<int> Long45 {
			get { return long45; }
			set { long45 = value; }
		}

		public Nullable<int> Long46 {
			get { return long46; }
			set { long46 = value; }
		}

		public Nullable<int> Long47 {
			get { return long47; }
			set { long47 = value; }
		}

		public Nullable<int> Long48 {
			get { return long48; }
			set { long48 = value; }
		}

		public Nullable<int> Long49 {
			get { return long49; }
			set { long49 = value; }
		}

		public Nullable<int> Long50 {
			get { return long50; }
			set { long50 = value; }
		}

		public Nullable<int> Long51 {
			get { return long51; }
			set { long51 = value; }
		}

		public Nullable<int> Long52 {
			get { return long52; }
			set { long52 = value; }
		}

		public Nullable<int> Long53 {
			get { return long53; }
			set { long53 = value; }
		}

		public Nullable<int> Long54 {
			get { return long54; }
			set { long54 = value; }
		}

		public Nullable<int> Long55 {
			get { return long55; }
			set { long55 = value; }
		}

		public Nullable<int> Long56 {
			get { return long56; }
			set { long56 = value; }
		}

		public Nullable<int> Long57 {
			get { return long57; }
			set { long57 = value; }
		}

		public Nullable<int> Long58 {
			get { return long58; }
			set { long58 = value; }
		}

		public Nullable<int> Long59 {
			get { return long59; }
			set { long59 = value; }
		}

		/// <summary>
		/// Last integer slot. Adding a Long61 needs a field on the base type, a property here and a
		/// line in GetDefault; without that line, a default instance would not give the new slot
		/// the 0 the other sixty get.
		/// </summary>
		public Nullable<int> Long60 {
			get { return long60; }
			set { long60 = value; }
		}

		/// <summary>
		/// First of forty string slots, String01 to String40. The setters accept null, and
		/// GetDefault starts each slot at String.Empty, so a default instance yields no null from
		/// these getters until a caller stores one.
		/// </summary>
		public String String01 {
			get { return string01; }
			set { string01 = value; }
		}

		public String String02 {
			get { return string02; }
			set { string02 = value; }
		}

		public String String03 {
			get { return string03; }
			set { string03 = value; }
		}

		public String String04 {
			get { return string04; }
			set { string04 = value; }
		}

		public String String05 {
			get { return string05; }
			set { string05 = value; }
		}

		public String String06 {
			get { return string06; }
			set { string06 = value; }
		}

		public String String07 {
			get { return string07; }
			set { string07 = value; }
		}

		public String String08 {
			get { return string08; }
			set { string08 = value; }
		}

		public String String09 {
			get { return string09; }
			set { string09 = value; }
		}

		public String String10 {
			get { return string10; }
			set { string10 = value; }
		}

		public String String11 {
			get { return string11; }
			set { string11 = value; }
		}

		public String String12 {
			get { return string12; }
			set { string12 = value; }
		}

		public String String13 {
			get { return string13; }
			set { string13 = value; }
		}

		public String String14 {
			get { return string14; }
			set { string14 = value; }
		}

		public String String15 {
			get { return string15; }
			set { string15 = value; }
		}

		public String String16 {
			get { return string16; }
			set { string16 = value; }
		}

		public String String17 {
			get { return string17; }
			set { string17 = value; }
		}

		public String String18 {
			get { return string18; }
			set { string18 = value; }
		}

		public String String19 {
			get { return string19; }
			set { string19 = value; }
		}

		public String String20 {
			get { return string20; }
			set { string20 = value; }
		}

		public String String21 {
			get { return string21; }
			set { string21 = value; }
		}

		public String String22 {
			get { return string22; }
			set { string22 = value; }
		}

		public String String23 {
			get { return string23; }
			set { string23 = value; }
		}

		public String String24 {
			get { return string24; }
			set { string24 = value; }
		}

		public String String25 {
			get { return string25; }
			set { string25 = value; }
		}

		public String String26 {
			get { return string26; }
			set { string26 = value; }
		}

		public String String27 {
			get { return string27; }
			set { string27 = value; }
		}

		public String String28 {
			get { return string28; }
			set { string28 = value; }
		}

		public String String29 {
			get { return string29; }
			set { string29 = value; }
		}

		public String String30 {
			get { return string30; }
			set { string30 = value; }
		}

		public String String31 {
			get { return string31; }
			set { string31 = value; }
		}

		public String String32 {
			get { return string32; }
			set { string32 = value; }
		}

		public String String33 {
			get { return string33; }
			set { string33 = value; }
		}

		public String String34 {
			get { return string34; }
			set { string34 = value; }
		}

		public String String35 {
			get { return string35; }
			set { string35 = value; }
		}

		public String String36 {
			get { return string36; }
			set { string36 = value; }
		}

		public String String37 {
			get { return string37; }
			set { string37 = value; }
		}

		public String String38 {
			get { return string38; }
			set { string38 = value; }
		}

		public String String39 {
			get { return string39; }
			set { string39 = value; }
		}

		/// <summary>
		/// Last string slot on this type. The numbering carries on at String41 in Udcontactlarge,
		/// so code that walks slots 1 to 49 has to read both objects.
		/// </summary>
		public String String40 {
			get { return string40; }
			set { string40 = value; }
		}

		/// <summary>
		/// First of ten Nullable&lt;double&gt; slots, Double01 to Double10. GetDefault stores 0.0,
		/// a real value rather than null. For example, adding up Double01.Value through
		/// Double10.Value on a default instance gives 0.0 instead of throwing
		/// InvalidOperationException on a null slot.
		/// </summary>
		public Nullable<double> Double01 {
			get { return double01; }
			set { double01 = value; }
		}

		public Nullable<double> Double02 {
			get { return double02; }
			set { double02 = value; }
		}

		public Nullable<double> Double03 {
			get { return double03; }
			set { double03 = value; }
		}

		public Nullable<double> Double04 {
			get { return double04; }
			set { double04 = value; }
		}

		public Nullable<double> Double05 {
			get { return double05; }
			set { double05 = value; }
		}

		public Nullable<double> Double06 {
			get { return double06; }
			set { double06 = value; }
		}

		public Nullable<double> Double07 {
			get { return double07; }
			set { double07 = value; }
		}

		public Nullable<double> Double08 {
			get { return double08; }
			set { double08 = value; }
		}

		public Nullable<double> Double09 {
			get { return double09; }
			set { double09 = value; }
		}

		public Nullable<double> Double10 {
			get { return double10; }
			set { double10 = value; }
		}


		/// <summary>
		/// Builds a fully populated instance with 111 assignments: 0 for the id and the sixty
		/// integer slots, String.Empty for the forty strings and 0.0 for the ten doubles. Each call
		/// returns a new object, so a caller may change it without affecting any other default.
		/// </summary>
		public static Udcontactsmall GetDefault() {
			// The object initializer writes the inherited fields, not the properties. Because the
			// properties only pass values through, the result is the same, but any logic later
			// added to a setter would not run for defaults. The literals 0 and 0.0 convert
			// implicitly to Nullable<int> and Nullable<double>, so each nullable slot starts with
			// HasValue true.
			return new Udcontactsmall {
				udcontactSmallId = 0,
				long01 = 0,
				long02 = 0,
				long03 = 0,
				long04 = 0,
				long05 = 0,
				long06 = 0,
				long07 = 0,
				long08 = 0,
				long09 = 0,
				long10 = 0,
				long11 = 0,
				long12 = 0,
				long13 = 0,
				long14 = 0,
				long15 = 0,
				long16 = 0,
				long17 = 0,
				long18 = 0,
				long19 = 0,
				long20 = 0,
				long21 = 0,
				long22 = 0,
				long23 = 0,
				long24 = 0,
				long25 = 0,
				long26 = 0,
				long27 = 0,
				long28 = 0,
				long29 = 0,
				long30 = 0,
				long31 = 0,
				long32 = 0,
				long33 = 0,
				long34 = 0,
				long35 = 0,
				long36 = 0,
				long37 = 0,
				long38 = 0,
				long39 = 0,
				long40 = 0,
				long41 = 0,
				long42 = 0,
				long43 = 0,
				long44 = 0,
				long45 = 0,
				long46 = 0,
				long47 = 0,
				long48 = 0,
				long49 = 0,
				long50 = 0,
				long51 = 0,
				long52 = 0,
				long53 = 0,
				long54 = 0,
				long55 = 0,
				long56 = 0,
				long57 = 0,
				long58 = 0,
				long59 = 0,
				long60 = 0,
				string01 = String.Empty,
				string02 = String.Empty,
				string03 = String.Empty,
				string04 = String.Empty,
				string05 = String.Empty,
				string06 = String.Empty,
				string07 = String.Empty,
				string08 = String.Empty,
				string09 = String.Empty,
				string10 = String.Empty,
				string11 = String.Empty,
				string12 = String.Empty,
				string13 = String.Empty,
				string14 = String.Empty,
				string15 = String.Empty,
				string16 = String.Empty,
				string17 = String.Empty,
				string18 = String.Empty,
				string19 = String.Empty,
				string20 = String.Empty,
				string21 = String.Empty,
				string22 = String.Empty,
				string23 = String.Empty,
				string24 = String.Empty,
				string25 = String.Empty,
				string26 = String.Empty,
				string27 = String.Empty,
				string28 = String.Empty,
				string29 = String.Empty,
				string30 = String.Empty,
				string31 = String.Empty,
				string32 = String.Empty,
				string33 = String.Empty,
				string34 = String.Empty,
				string35 = String.Empty,
				string36 = String.Empty,
				string37 = String.Empty,
				string38 = String.Empty,
				string39 = String.Empty,
				string40 = String.Empty,
				double01 = 0.0,
				double02 = 0.0,
				double03 = 0.0,
				double04 = 0.0,
				double05 = 0.0,
				double06 = 0.0,
				double07 = 0.0,
				double08 = 0.0,
				double09 = 0.0,
				double10 = 0.0
			};
		}

	}

}
