/*
 * Exposes a flat record of 60 nullable integer slots, 40 string slots, 10 nullable double slots
 * and an integer id as public read/write properties. Each property reads and writes one field
 * inherited from UdsalesmallTransferObject, with no checks or conversion. The static GetDefault
 * factory builds an instance in which every one of those fields holds a non-null zero or empty
 * value, so code that starts from it sees 0, 0.0 or string.Empty rather than null. Because the
 * properties and the factory share the same inherited fields, a value set through either path can
 * be read through the other.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	/// <summary>
	/// Declares no fields of its own; all storage lives in the base transfer object, so an
	/// Udsalesmall can be passed wherever UdsalesmallTransferObject is expected and its property
	/// values go with it.
	/// </summary>
	public class Udsalesmall : UdsalesmallTransferObject
	{
        #region Business Properties

        /// <summary>
        /// The identifier slot is a plain int, so unlike the numbered slots it can never hold null;
        /// the setter stores any value, including 0 and negatives, unchecked.
        /// </summary>
        public int UdsalesmallId
        {
            get { return udsalesmallId; }
            set { udsalesmallId = value; }
        }

        /// <summary>
        /// Every LongNN property is typed int?, so it holds 32-bit values from int.MinValue to
        /// int.MaxValue or null; a wider value must be cast by the caller, and a checked cast
        /// throws OverflowException there instead of storing a wrapped number.
        /// </summary>
        public int? Long01
        {
            get { return long01; }
            // The setter has no validation: null, negative numbers and zero are all stored as
            // given, so any range rule for a slot has to be enforced by the caller.
            set { long01 = value; }
        }

        public int? Long02
        {
            get { return long02; }
            set { long02 = value; }
        }

        public int? Long03
        {
            get { return long03; }
            set { long03 = value; }
        }

        public int? Long04
        {
            get { return long04; }
            set { long04 = value; }
        }

        public int? Long05
        {
            get { return long05; }
            set { long05 = value; }
        }

        public int? Long06
        {
            get { return long06; }
            set { long06 = value; }
        }

        public int? Long07
        {
            get { return long07; }
            set { long07 = value; }
        }

        public int? Long08
        {
            get { return long08; }
            set { long08 = value; }
        }

        public int? Long09
        {
            get { return long09; }
            set { long09 = value; }
        }

        /// <summary>
        /// Null and 0 are distinct here: a slot set to null reads back null with HasValue false,
        /// while a slot from GetDefault reads 0 with HasValue true, so code that treats null as not
        /// supplied will see a default instance as fully supplied.
        /// </summary>
        public int? Long10
        {
            get { return long10; }
            set { long10 = value; }
        }

        public int? Long11
        {
            get { return long11; }
            set { long11 = value; }
        }

        public int? Long12
        {
            get { return long12; }
            set { long12 = value; }
        }

        public int? Long13
        {
            get { return long13; }
            set { long13 = value; }
        }

        public int? Long14
        {
            get { return long14; }
            set { long14 = value; }
        }

        public int? Long15
        {
            get { return long15; }
            set { long15 = value; }
        }

        public int? Long16
        {
            get { return long16; }
            set { long16 = value; }
        }

        public int? Long17
        {
            get { return long17; }
            set { long17 = value; }
        }

        public int? Long18
        {
            get { return long18; }
            set { long18 = value; }
        }

        public int? Long19
        {
            get { return long19; }
            set { long19 = value; }
        }

        /// <summary>
        /// Reading .Value on a slot that holds null throws InvalidOperationException;
        /// GetValueOrDefault() returns 0 instead, which is the same number GetDefault stores.
        /// </summary>
        public int? Long20
        {
            get { return long20; }
            set { long20 = value; }
        }

        public int? Long21
        {
            get { return long21; }
            set { long21 = value; }
        }

        public int? Long22
        {
            get { return long22; }
            set { long22 = value; }
        }

        public int? Long23
        {
            get { return long23; }
            set { long23 = value; }
        }

        public int? Long24
        {
            get { return long24; }
            set { long24 = value; }
        }

        public int? Long25
        {
            get { return long25; }
            set { long25 = value; }
        }

        public int? Long26
        {
            get { return long26; }
            set { long26 = value; }
        }

        public int? Long27
        {
            get { return long27; }
            set { long27 = value; }
        }

        public int? Long28
        {
            get { return long28; }
            set { long28 = value; }
        }

        public int? Long29
        {
            get { return long29; }
            set { long29 = value; }
        }

        public int? Long30
        {
            get { return long30; }
            set { long30 = value; }
        }

        public int? Long31
        {
            get { return long31; }
            set { long31 = value; }
        }

        public int? Long32
        {
            get { return long32; }
            set { long32 = value; }
        }

        public int? Long33
        {
            get { return long33; }
            set { long33 = value; }
        }

        public int? Long34
        {
            get { return long34; }
            set { long34 = value; }
        }

        public int? Long35
        {
            get { return long35; }
            set { long35 = value; }
        }

        public int? Long36
        {
            get { return long36; }
            set { long36 = value; }
        }

        public int? Long37
        {
            get { return long37; }
            set { long37 = value; }
        }

        public int? Long38
        {
            get { return long38; }
            set { long38 = value; }
        }

        public int? Long39
        {
            get { return long39; }
            set { long39 = value; }
        }

        public int? Long40
        {
            get { return long40; }
            set { long40 = value; }
        }

        public int? Long41
        {
            get { return long41; }
            set { long41 = value; }
        }

        public int? Long42
        {
            get { return long42; }
            set { long42 = value; }
        }

        public int? Long43
        {
            get { return long43; }
            set { long43 = value; }
        }

        public int? Long44
        {
            get { return long44; }
            set { long44 = value; }
        }

        public int? Long45
        {
            get { return long45; }
            set { long45 = value; }
        }

        public int? Long46
        {
            get { return long46; }
            set { long46 = value; }
        }

        public int? Long47
        {
            get { return long47; }
            set { long47 = value; }
        }

        public int? Long48
        {
            get { return long48; }
            set { long48 = value; }
        }

        public int? Long49
        {
            get { return long49; }
            set { long49 = value; }
        }

        public int? Long50
        {
            get { return long50; }
            set { long50 = value; }
        }

        public int? Long51
        {
            get { return long51; }
            set { long51 = value; }
        }

        public int? Long52
        {
            get { return long52; }
            set { long52 = value; }
        }

        public int? Long53
        {
            get { return long53; }
            set { long53 = value; }
        }

        public int? Long54
        {
            get { return long54; }
            set { long54 = value; }
        }

        public int? Long55
        {
            get { return long55; }
            set { long55 = value; }
        }

        public int? Long56
        {
            get { return long56; }
            set { long56 = value; }
        }

        public int? Long57
        {
            get { return long57; }
            set { long57 = value; }
        }

        public int? Long58
        {
            get { return long58; }
            set { long58 = value; }
        }

        public int? Long59
        {
            get { return long59; }
            set { long59 = value; }
        }

        /// <summary>
        /// This is the last integer slot, and GetDefault sets all 60 of them to 0; a new slot needs
        /// both a property here and a matching line in the factory, or default instances will not
        /// initialise it.
        /// </summary>
        public int? Long60
        {
            get { return long60; }
            set { long60 = value; }
        }

        /// <summary>
        /// String slots accept null as well as text of any length; the setter stores the reference
        /// as given, so a caller can turn the string.Empty default back into null.
        /// </summary>
        public string String01
        {
            get { return string01; }
            set { string01 = value; }
        }

        public string String02
        {
            get { return string02; }
            set { string02 = value; }
        }

        public string String03
        {
            get { return string03; }
            set { string03 = value; }
        }

        public string String04
        {
            get { return string04; }
            set { string04 = value; }
        }

        /// <summary>
        /// Example: after GetDefault, string.IsNullOrEmpty(String05) is true but String05 == null
        /// is false, so a null check alone does not detect an unfilled slot on a default instance.
        /// </summary>
        public string String05
        {
            get { return string05; }
            set { string05 = value; }
        }

        public string String06
        {
            get { return string06; }
            set { string06 = value; }
        }

        public string String07
        {
            get { return string07; }
            set { string07 = value; }
        }

        public string String08
        {
            get { return string08; }
            set { string08 = value; }
        }

        public string String09
        {
            get { return string09; }
            set { string09 = value; }
        }

        public string String10
        {
            get { return string10; }
            set { string10 = value; }
        }

        public string String11
        {
            get { return string11; }
            set { string11 = value; }
        }

        public string String12
        {
            get { return string12; }
            set { string12 = value; }
        }

        public string String13
        {
            get { return string13; }
            set { string13 = value; }
        }

        public string String14
        {
            get { return string14; }
            set { string14 = value; }
        }

        public string String15
        {
            get { return string15; }
            set { string15 = value; }
        }

        public string String16
        {
            get { return string16; }
            set { string16 = value; }
        }

        public string String17
        {
            get { return string17; }
            set { string17 = value; }
        }

        public string String18
        {
            get { return string18; }
            set { string18 = value; }
        }

        public string String19
        {
            get { return string19; }
            set { string19 = value; }
        }

        public string String20
        {
            get { return string20; }
            set { string20 = value; }
        }

        public string String21
        {
            get { return string21; }
            set { string21 = value; }
        }

        public string String22
        {
            get { return string22; }
            set { string22 = value; }
        }

        public string String23
        {
            get { return string23; }
            set { string23 = value; }
        }

        public string String24
        {
            get { return string24; }
            set { string24 = value; }
        }

        public string String25
        {
            get { return string25; }
            set { string25 = value; }
        }

        public string String26
        {
            get { return string26; }
            set { string26 = value; }
        }

        public string String27
        {
            get { return string27; }
            set { string27 = value; }
        }

        public string String28
        {
            get { return string28; }
            set { string28 = value; }
        }

        public string String29
        {
            get { return string29; }
            set { string29 = value; }
        }

        public string String30
        {
            get { return string30; }
            set { string30 = value; }
        }

        public string String31
        {
            get { return string31; }
            set { string31 = value; }
        }

        public string String32
        {
            get { return string32; }
            set { string32 = value; }
        }

        public string String33
        {
            get { return string33; }
            set { string33 = value; }
        }

        public string String34
        {
            get { return string34; }
            set { string34 = value; }
        }

        public string String35
        {
            get { return string35; }
            set { string35 = value; }
        }

        public string String36
        {
            get { return string36; }
            set { string36 = value; }
        }

        public string String37
        {
            get { return string37; }
            set { string37 = value; }
        }

        public string String38
        {
            get { return string38; }
            set { string38 = value; }
        }

        public string String39
        {
            get { return string39; }
            set { string39 = value; }
        }

        /// <summary>
        /// This is the last string slot; like the integer slots, it has a matching string.Empty
        /// line in GetDefault that must be kept in step with the properties.
        /// </summary>
        public string String40
        {
            get { return string40; }
            set { string40 = value; }
        }

        /// <summary>
        /// Double slots are double?, so they hold null, any finite value, infinities or NaN; the
        /// setter passes NaN through unchanged, and because NaN compares unequal even to itself,
        /// equality checks on these slots need double.IsNaN.
        /// </summary>
        public double? Double01
        {
            get { return double01; }
            set { double01 = value; }
        }

        /// <summary>
        /// The 0.0 default is a real value with HasValue true, so a slot from GetDefault cannot be
        /// told apart from one where zero was stored on purpose.
        /// </summary>
        public double? Double02
        {
            get { return double02; }
            set { double02 = value; }
        }

        public double? Double03
        {
            get { return double03; }
            set { double03 = value; }
        }

        public double? Double04
        {
            get { return double04; }
            set { double04 = value; }
        }

        public double? Double05
        {
            get { return double05; }
            set { double05 = value; }
        }

        public double? Double06
        {
            get { return double06; }
            set { double06 = value; }
        }

        public double? Double07
        {
            get { return double07; }
            set { double07 = value; }
        }

        public double? Double08
        {
            get { return double08; }
            set { double08 = value; }
        }

        public double? Double09
        {
            get { return double09; }
            set { double09 = value; }
        }

        /// <summary>
        /// This is the last double slot; GetDefault sets it and the nine before it to 0.0.
        /// </summary>
        public double? Double10
        {
            get { return double10; }
            set { double10 = value; }
        }

        #endregion

		/// <summary>
		/// The initializer writes the backing fields directly rather than going through the
		/// properties. The two are equivalent only because every setter is a bare assignment, so
		/// logic later added to a setter would not run for default instances. Each call returns a
		/// new object, so a caller may change the result without affecting any other default. For
		/// example, GetDefault().Long07 is 0, String12 is string.Empty and Double03 is 0.0.
		/// </summary>
		public static Udsalesmall GetDefault()
		{
			// The id is set to 0 along with the data slots, so a default instance carries id 0
			// rather than any assigned identifier.
			return new Udsalesmall {
				udsalesmallId = 0,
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
				string01 = string.Empty,
				string02 = string.Empty,
				string03 = string.Empty,
				string04 = string.Empty,
				string05 = string.Empty,
				string06 = string.Empty,
				string07 = string.Empty,
				string08 = string.Empty,
				string09 = string.Empty,
				string10 = string.Empty,
				string11 = string.Empty,
				string12 = string.Empty,
				string13 = string.Empty,
				string14 = string.Empty,
				string15 = string.Empty,
				string16 = string.Empty,
				string17 = string.Empty,
				string18 = string.Empty,
				string19 = string.Empty,
				string20 = string.Empty,
				string21 = string.Empty,
				string22 = string.Empty,
				string23 = string.Empty,
				string24 = string.Empty,
				string25 = string.Empty,
				string26 = string.Empty,
				string27 = string.Empty,
				string28 = string.Empty,
				string29 = string.Empty,
				string30 = string.Empty,
				string31 = string.Empty,
				string32 = string.Empty,
				string33 = string.Empty,
				string34 = string.Empty,
				string35 = string.Empty,
				string36 = string.Empty,
				string37 = string.Empty,
				string38 = string.Empty,
				string39 = string.Empty,
				string40 = string.Empty,
				double01 = 0.0,
				double02 = 0.0,
				double03 = 0.0,
				double04 = 0.0,
				double05 = 0.0,
				double06 = 0.0,
				double07 = 0.0,
				double08 = 0.0,
				double09 = 0.0,
				double10 = 0.0,
			};
		}
    }
}
