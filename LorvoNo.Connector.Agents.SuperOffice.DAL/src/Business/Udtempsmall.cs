/*
 * Wraps one record made of an integer key plus 60 nullable integer slots, 40 string slots and 10
 * nullable double slots. Each field of the inherited transfer object is exposed through a
 * read/write property. The properties only pass values to and from those inherited fields, so the
 * base type owns all storage and this class adds no state of its own. GetDefault is the only
 * logic: it returns a new instance in which every slot holds a concrete zero or empty value.
 */
using System;


using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using CalbeNia.DAL.Util;

using LorvoNo.Connector.Agents.SuperOffice.DAL.Criteria;
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>This object represents the properties and methods of a Udtempsmall.</summary>
    public class Udtempsmall : UdtempsmallTransferObject
	{	

/// <summary>
/// The attribute belongs to the UdtempSmallId property below and only silences code-analysis rule
/// CA1506 for that member. It changes nothing at run time, so moving or removing it affects build
/// warnings alone.
/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506")]
		public int UdtempSmallId {
			// Unlike the slot properties, the key is a plain int, so it always holds a number and
			// can never be null; GetDefault sets it to 0.
			get { return udtempSmallId;}
			set { udtempSmallId = value;}
		}

		/// <summary>
		/// Long01 through Long60 are int?, so null is a legal value distinct from 0. The setter
		/// stores whatever it is given, including null, with no range check, and the getter returns
		/// the stored field unchanged.
		/// </summary>
		public int? Long01 {
			get { return long01;}
			set { long01 = value;}
		}

		public int? Long02 {
			get { return long02;}
			set { long02 = value;}
		}

		public int? Long03 {
			get { return long03;}
			set { long03 = value;}
		}

		public int? Long04 {
			get { return long04;}
			set { long04 = value;}
		}

		public int? Long05 {
			get { return long05;}
			set { long05 = value;}
		}

		public int? Long06 {
			get { return long06;}
			set { long06 = value;}
		}

		public int? Long07 {
			get { return long07;}
			set { long07 = value;}
		}

		public int? Long08 {
			get { return long08;}
			set { long08 = value;}
		}

		public int? Long09 {
			get { return long09;}
			set { long09 = value;}
		}

		public int? Long10 {
			get { return long10;}
			set { long10 = value;}
		}

		public int? Long11 {
			get { return long11;}
			set { long11 = value;}
		}

		public int? Long12 {
			get { return long12;}
			set { long12 = value;}
		}

		public int? Long13 {
			get { return long13;}
			set { long13 = value;}
		}

		public int? Long14 {
			get { return long14;}
			set { long14 = value;}
		}

		public int? Long15 {
			get { return long15;}
			set { long15 = value;}
		}

		public int? Long16 {
			get { return long16;}
			set { long16 = value;}
		}

		public int? Long17 {
			get { return long17;}
			set { long17 = value;}
		}

		public int? Long18 {
			get { return long18;}
			set { long18 = value;}
		}

		public int? Long19 {
			get { return long19;}
			set { long19 = value;}
		}

		public int? Long20 {
			get { return long20;}
			set { long20 = value;}
		}

		public int? Long21 {
			get { return long21;}
			set { long21 = value;}
		}

		public int? Long22 {
			get { return long22;}
			set { long22 = value;}
		}

		public int? Long23 {
			get { return long23;}
			set { long23 = value;}
		}

		public int? Long24 {
			get { return long24;}
			set { long24 = value;}
		}

		public int? Long25 {
			get { return long25;}
			set { long25 = value;}
		}

		public int? Long26 {
			get { return long26;}
			set { long26 = value;}
		}

		public int? Long27 {
			get { return long27;}
			set { long27 = value;}
		}

		public int? Long28 {
			get { return long28;}
			set { long28 = value;}
		}

		public int? Long29 {
			get { return long29;}
			set { long29 = value;}
		}

		public int? Long30 {
			get { return long30;}
			set { long30 = value;}
		}

		public int? Long31 {
			get { return long31;}
			set { long31 = value;}
		}

		public int? Long32 {
			get { return long32;}
			set { long32 = value;}
		}

		public int? Long33 {
			get { return long33;}
			set { long33 = value;}
		}

		public int? Long34 {
			get { return long34;}
			set { long34 = value;}
		}

		public int? Long35 {
			get { return long35;}
			set { long35 = value;}
		}

		public int? Long36 {
			get { return long36;}
			set { long36 = value;}
		}

		public int? Long37 {
			get { return long37;}
			set { long37 = value;}
		}

		public int? Long38 {
			get { return long38;}
			set { long38 = value;}
		}

		public int? Long39 {
			get { return long39;}
			set { long39 = value;}
		}

		public int? Long40 {
			get { return long40;}
			set { long40 = value;}
		}

		public int? Long41 {
			get { return long41;}
			set { long41 = value;}
		}

		public int? Long42 {
			get { return long42;}
			set { long42 = value;}
		}

		public int? Long43 {
			get { return long43;}
			set { long43 = value;}
		}

		public int? Long44 {
			get { return long44;}
			set { long44 = value;}
		}

		public int? Long45 {
			get { return long45;}
			set { long45 = value;}
		}

		public int? Long46 {
			get { return long46;}
			set { long46 = value;}
		}

		public int? Long47 {
			get { return long47;}
			set { long47 = value;}
		}

		public int? Long48 {
			get { return long48;}
			set { long48 = value;}
		}

		public int? Long49 {
			get { return long49;}
			set { long49 = value;}
		}

		public int? Long50 {
			get { return long50;}
			set { long50 = value;}
		}

		public int? Long51 {
			get { return long51;}
			set { long51 = value;}
		}

		public int? Long52 {
			get { return long52;}
			set { long52 = value;}
		}

		public int? Long53 {
			get { return long53;}
			set { long53 = value;}
		}

		public int? Long54 {
			get { return long54;}
			set { long54 = value;}
		}

		public int? Long55 {
			get { return long55;}
			set { long55 = value;}
		}

		public int? Long56 {
			get { return long56;}
			set { long56 = value;}
		}

		public int? Long57 {
			get { return long57;}
			set { long57 = value;}
		}

		public int? Long58 {
			get { return long58;}
			set { long58 = value;}
		}

		public int? Long59 {
			get { return long59;}
			set { long59 = value;}
		}

		/// <summary>
		/// Long60 closes the integer block. GetDefault zeroes all sixty integer slots, so on a
		/// defaulted instance no LongNN property returns null.
		/// </summary>
		public int? Long60 {
			get { return long60;}
			set { long60 = value;}
		}

		/// <summary>
		/// String01 through String40 are reference-typed, and the setter accepts null as well as
		/// strings of any length. No trimming, length check or conversion happens here, so the
		/// stored text is exactly what was assigned.
		/// </summary>
		public string String01 {
			get { return string01;}
			set { string01 = value;}
		}

		public string String02 {
			get { return string02;}
			set { string02 = value;}
		}

		public string String03 {
			get { return string03;}
			set { string03 = value;}
		}

		public string String04 {
			get { return string04;}
			set { string04 = value;}
		}

		public string String05 {
			get { return string05;}
			set { string05 = value;}
		}

		public string String06 {
			get { return string06;}
			set { string06 = value;}
		}

		public string String07 {
			get { return string07;}
			set { string07 = value;}
		}

		public string String08 {
			get { return string08;}
			set { string08 = value;}
		}

		public string String09 {
			get { return string09;}
			set { string09 = value;}
		}

		public string String10 {
			get { return string10;}
			set { string10 = value;}
		}

		public string String11 {
			get { return string11;}
			set { string11 = value;}
		}

		public string String12 {
			get { return string12;}
			set { string12 = value;}
		}

		public string String13 {
			get { return string13;}
			set { string13 = value;}
		}

		public string String14 {
			get { return string14;}
			set { string14 = value;}
		}

		public string String15 {
			get { return string15;}
			set { string15 = value;}
		}

		public string String16 {
			get { return string16;}
			set { string16 = value;}
		}

		public string String17 {
			get { return string17;}
			set { string17 = value;}
		}

		public string String18 {
			get { return string18;}
			set { string18 = value;}
		}

		public string String19 {
			get { return string19;}
			set { string19 = value;}
		}

		public string String20 {
			get { return string20;}
			set { string20 = value;}
		}

		public string String21 {
			get { return string21;}
			set { string21 = value;}
		}

		public string String22 {
			get { return string22;}
			set { string22 = value;}
		}

		public string String23 {
			get { return string23;}
			set { string23 = value;}
		}

		public string String24 {
			get { return string24;}
			set { string24 = value;}
		}

		public string String25 {
			get { return string25;}
			set { string25 = value;}
		}

		public string String26 {
			get { return string26;}
			set { string26 = value;}
		}

		public string String27 {
			get { return string27;}
			set { string27 = value;}
		}

		public string String28 {
			get { return string28;}
			set { string28 = value;}
		}

		public string String29 {
			get { return string29;}
			set { string29 = value;}
		}

		public string String30 {
			get { return string30;}
			set { string30 = value;}
		}

		public string String31 {
			get { return string31;}
			set { string31 = value;}
		}

		public string String32 {
			get { return string32;}
			set { string32 = value;}
		}

		public string String33 {
			get { return string33;}
			set { string33 = value;}
		}

		public string String34 {
			get { return string34;}
			set { string34 = value;}
		}

		public string String35 {
			get { return string35;}
			set { string35 = value;}
		}

		public string String36 {
			get { return string36;}
			set { string36 = value;}
		}

		public string String37 {
			get { return string37;}
			set { string37 = value;}
		}

		public string String38 {
			get { return string38;}
			set { string38 = value;}
		}

		public string String39 {
			get { return string39;}
			set { string39 = value;}
		}

		/// <summary>
		/// Last of the forty string slots. GetDefault gives all of them String.Empty, so code
		/// reading a defaulted instance can call string members on them without a null check.
		/// </summary>
		public string String40 {
			get { return string40;}
			set { string40 = value;}
		}

		/// <summary>
		/// Double01 through Double10 are double?, so, like the integer slots, they keep null
		/// separate from 0.0. Values pass through without rounding or validation.
		/// </summary>
		public double? Double01 {
			get { return double01;}
			set { double01 = value;}
		}

		public double? Double02 {
			get { return double02;}
			set { double02 = value;}
		}

		public double? Double03 {
			get { return double03;}
			set { double03 = value;}
		}

		public double? Double04 {
			get { return double04;}
			set { double04 = value;}
		}

		public double? Double05 {
			get { return double05;}
			set { double05 = value;}
		}

		public double? Double06 {
			get { return double06;}
			set { double06 = value;}
		}

		public double? Double07 {
			get { return double07;}
			set { double07 = value;}
		}

		public double? Double08 {
			get { return double08;}
			set { double08 = value;}
		}

		public double? Double09 {
			get { return double09;}
			set { double09 = value;}
		}

		/// <summary>
		/// Double10 closes the floating-point block; GetDefault sets all ten double slots to 0.0.
		/// </summary>
		public double? Double10 {
			get { return double10;}
			set { double10 = value;}
		}

        /// <summary>
        /// Builds a new instance on every call and assigns a concrete default to each of its 111
        /// backing fields: the key, 60 integers, 40 strings and 10 doubles. Callers get an object
        /// with no null slot. They can change it freely, because no other instance shares its
        /// fields.
        /// </summary>
        public static Udtempsmall GetDefault()         
        {
            // Fields are written directly rather than through the properties. Both routes store
            // the same value, since the setters do nothing beyond the assignment.
            Udtempsmall setDefaults = new Udtempsmall();
            // The key is set explicitly to 0 like every other field, so a defaulted object carries
            // key 0.
            setDefaults.udtempSmallId = 0;
            // Assigning the literal 0 to an int? field gives it HasValue true with value 0, so
            // Long01 reads back as 0, not null. The same holds for each following line through
            // long60.
            setDefaults.long01 = 0;
            setDefaults.long02 = 0;
            setDefaults.long03 = 0;
            setDefaults.long04 = 0;
            setDefaults.long05 = 0;
            setDefaults.long06 = 0;
            setDefaults.long07 = 0;
            setDefaults.long08 = 0;
            setDefaults.long09 = 0;
            setDefaults.long10 = 0;
            setDefaults.long11 = 0;
            setDefaults.long12 = 0;
            setDefaults.long13 = 0;
            setDefaults.long14 = 0;
            setDefaults.long15 = 0;
            setDefaults.long16 = 0;
            setDefaults.long17 = 0;
            setDefaults.long18 = 0;
            setDefaults.long19 = 0;
            setDefaults.long20 = 0;
            setDefaults.long21 = 0;
            setDefaults.long22 = 0;
            setDefaults.long23 = 0;
            setDefaults.long24 = 0;
            setDefaults.long25 = 0;
            setDefaults.long26 = 0;
            setDefaults.long27 = 0;
            setDefaults.long28 = 0;
            setDefaults.long29 = 0;
            setDefaults.long30 = 0;
            setDefaults.long31 = 0;
            setDefaults.long32 = 0;
            setDefaults.long33 = 0;
            setDefaults.long34 = 0;
            setDefaults.long35 = 0;
            setDefaults.long36 = 0;
            setDefaults.long37 = 0;
            setDefaults.long38 = 0;
            setDefaults.long39 = 0;
            setDefaults.long40 = 0;
            setDefaults.long41 = 0;
            setDefaults.long42 = 0;
            setDefaults.long43 = 0;
            setDefaults.long44 = 0;
            setDefaults.long45 = 0;
            setDefaults.long46 = 0;
            setDefaults.long47 = 0;
            setDefaults.long48 = 0;
            setDefaults.long49 = 0;
            setDefaults.long50 = 0;
            setDefaults.long51 = 0;
            setDefaults.long52 = 0;
            setDefaults.long53 = 0;
            setDefaults.long54 = 0;
            setDefaults.long55 = 0;
            setDefaults.long56 = 0;
            setDefaults.long57 = 0;
            setDefaults.long58 = 0;
            setDefaults.long59 = 0;
            setDefaults.long60 = 0;
            // String.Empty rather than null, so String01 returns a string of length 0. Each string
            // slot down to string40 receives the same value.
            setDefaults.string01 = String.Empty;
            setDefaults.string02 = String.Empty;
            setDefaults.string03 = String.Empty;
            setDefaults.string04 = String.Empty;
            setDefaults.string05 = String.Empty;
            setDefaults.string06 = String.Empty;
            setDefaults.string07 = String.Empty;
            setDefaults.string08 = String.Empty;
            setDefaults.string09 = String.Empty;
            setDefaults.string10 = String.Empty;
            setDefaults.string11 = String.Empty;
            setDefaults.string12 = String.Empty;
            setDefaults.string13 = String.Empty;
            setDefaults.string14 = String.Empty;
            setDefaults.string15 = String.Empty;
            setDefaults.string16 = String.Empty;
            setDefaults.string17 = String.Empty;
            setDefaults.string18 = String.Empty;
            setDefaults.string19 = String.Empty;
            setDefaults.string20 = String.Empty;
            setDefaults.string21 = String.Empty;
            setDefaults.string22 = String.Empty;
            setDefaults.string23 = String.Empty;
            setDefaults.string24 = String.Empty;
            setDefaults.string25 = String.Empty;
            setDefaults.string26 = String.Empty;
            setDefaults.string27 = String.Empty;
            setDefaults.string28 = String.Empty;
            setDefaults.string29 = String.Empty;
            setDefaults.string30 = String.Empty;
            setDefaults.string31 = String.Empty;
            setDefaults.string32 = String.Empty;
            setDefaults.string33 = String.Empty;
            setDefaults.string34 = String.Empty;
            setDefaults.string35 = String.Empty;
            setDefaults.string36 = String.Empty;
            setDefaults.string37 = String.Empty;
            setDefaults.string38 = String.Empty;
            setDefaults.string39 = String.Empty;
            setDefaults.string40 = String.Empty;
            // The int literal 0 converts implicitly to a double? holding 0.0, so Double01 reports
            // a value rather than null. double02 to double10 follow the same rule.
            setDefaults.double01 = 0;
            setDefaults.double02 = 0;
            setDefaults.double03 = 0;
            setDefaults.double04 = 0;
            setDefaults.double05 = 0;
            setDefaults.double06 = 0;
            setDefaults.double07 = 0;
            setDefaults.double08 = 0;
            setDefaults.double09 = 0;
            setDefaults.double10 = 0;

            // The returned object is not cached or reused, so modifying it leaves the results of
            // later GetDefault calls untouched.
            return setDefaults;
        }

    }
}
