/*
 * Exposes the backing fields inherited from UdpersonsmallTransferObject as public read/write
 * properties, and supplies a factory for a record whose members are not null. Every property is a
 * plain pass-through: the getter returns its field and the setter stores the value unchanged, with
 * no validation, range check or conversion, so any number, null or string a caller assigns is kept
 * as given. The record has one int id, sixty nullable ints, forty strings and ten nullable
 * doubles. GetDefault is the only method. It builds a new instance and writes the fields directly,
 * setting every number to 0 and every string to empty, and it keeps no state between calls.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>
    /// Contains all the Business Knowledge methods; those methods
    /// that interact with the database are usually handed off to
    /// a <see cref="UdpersonsmallProvider" /> class
    /// </summary>
    public class Udpersonsmall : UdpersonsmallTransferObject
    {
        /// <summary>Udpersonsmall ID</summary>
        /// <remarks>PK for Udpersonsmall record</remarks>
        public int  UdpersonSmallId   { get { return udpersonSmallId; } set { udpersonSmallId = value; } }

        /// <summary>int01</summary>
        public int?  Long01 { get { return long01; } set { long01 = value; } }

        /// <summary>int02</summary>
        public int?  Long02 { get { return long02; } set { long02 = value; } }

        /// <summary>int03</summary>
        public int?  Long03 { get { return long03; } set { long03 = value; } }

        /// <summary>int04</summary>
        public int?  Long04 { get { return long04; } set { long04 = value; } }

        /// <summary>int05</summary>
        public int?  Long05 { get { return long05; } set { long05 = value; } }

        /// <summary>int06</summary>
        public int?  Long06 { get { return long06; } set { long06 = value; } }

        /// <summary>int07</summary>
        public int?  Long07 { get { return long07; } set { long07 = value; } }

        /// <summary>int08</summary>
        public int?  Long08 { get { return long08; } set { long08 = value; } }

        /// <summary>int09</summary>
        public int?  Long09 { get { return long09; } set { long09 = value; } }

        /// <summary>int10</summary>
        public int?  Long10 { get { return long10; } set { long10 = value; } }

        /// <summary>int11</summary>
        public int?  Long11 { get { return long11; } set { long11 = value; } }

        /// <summary>int12</summary>
        public int?  Long12 { get { return long12; } set { long12 = value; } }

        /// <summary>int13</summary>
        public int?  Long13 { get { return long13; } set { long13 = value; } }

        /// <summary>int14</summary>
        public int?  Long14 { get { return long14; } set { long14 = value; } }

        /// <summary>int15</summary>
        public int?  Long15 { get { return long15; } set { long15 = value; } }

        /// <summary>int16</summary>
        public int?  Long16 { get { return long16; } set { long16 = value; } }

        /// <summary>int17</summary>
        public int?  Long17 { get { return long17; } set { long17 = value; } }

        /// <summary>int18</summary>
        public int?  Long18 { get { return long18; } set { long18 = value; } }

        /// <summary>int19</summary>
        public int?  Long19 { get { return long19; } set { long19 = value; } }

        /// <summary>int20</summary>
        public int?  Long20 { get { return long20; } set { long20 = value; } }

        /// <summary>int21</summary>
        public int?  Long21 { get { return long21; } set { long21 = value; } }

        /// <summary>int22</summary>
        public int?  Long22 { get { return long22; } set { long22 = value; } }

        /// <summary>int23</summary>
        public int?  Long23 { get { return long23; } set { long23 = value; } }

        /// <summary>int24</summary>
        public int?  Long24 { get { return long24; } set { long24 = value; } }

        /// <summary>int25</summary>
        public int?  Long25 { get { return long25; } set { long25 = value; } }

        /// <summary>int26</summary>
        public int?  Long26 { get { return long26; } set { long26 = value; } }

        /// <summary>int27</summary>
        public int?  Long27 { get { return long27; } set { long27 = value; } }

        /// <summary>int28</summary>
        public int?  Long28 { get { return long28; } set { long28 = value; } }

        /// <summary>int29</summary>
        public int?  Long29 { get { return long29; } set { long29 = value; } }

        /// <summary>int30</summary>
        public int?  Long30 { get { return long30; } set { long30 = value; } }

        /// <summary>int31</summary>
        public int?  Long31 { get { return long31; } set { long31 = value; } }

        /// <summary>int32</summary>
        public int?  Long32 { get { return long32; } set { long32 = value; } }

        /// <summary>int33</summary>
        public int?  Long33 { get { return long33; } set { long33 = value; } }

        /// <summary>int34</summary>
        public int?  Long34 { get { return long34; } set { long34 = value; } }

        /// <summary>int35</summary>
        public int?  Long35 { get { return long35; } set { long35 = value; } }

        /// <summary>int36</summary>
        public int?  Long36 { get { return long36; } set { long36 = value; } }

        /// <summary>int37</summary>
        public int?  Long37 { get { return long37; } set { long37 = value; } }

        /// <summary>int38</summary>
        public int?  Long38 { get { return long38; } set { long38 = value; } }

        /// <summary>int39</summary>
        public int?  Long39 { get { return long39; } set { long39 = value; } }

        /// <summary>int40</summary>
        public int?  Long40 { get { return long40; } set { long40 = value; } }

        /// <summary>int41</summary>
        public int?  Long41 { get { return long41; } set { long41 = value; } }

        /// <summary>int42</summary>
        public int?  Long42 { get { return long42; } set { long42 = value; } }

        /// <summary>int43</summary>
        public int?  Long43 { get { return long43; } set { long43 = value; } }

        /// <summary>int44</summary>
        public int?  Long44 { get { return long44; } set { long44 = value; } }

        /// <summary>int45</summary>
        public int?  Long45 { get { return long45; } set { long45 = value; } }

        /// <summary>int46</summary>
        public int?  Long46 { get { return long46; } set { long46 = value; } }

        /// <summary>int47</summary>
        public int?  Long47 { get { return long47; } set { long47 = value; } }

        /// <summary>int48</summary>
        public int?  Long48 { get { return long48; } set { long48 = value; } }

        /// <summary>int49</summary>
        public int?  Long49 { get { return long49; } set { long49 = value; } }

        /// <summary>int50</summary>
        public int?  Long50 { get { return long50; } set { long50 = value; } }

        /// <summary>int51</summary>
        public int?  Long51 { get { return long51; } set { long51 = value; } }

        /// <summary>int52</summary>
        public int?  Long52 { get { return long52; } set { long52 = value; } }

        /// <summary>int53</summary>
        public int?  Long53 { get { return long53; } set { long53 = value; } }

        /// <summary>int54</summary>
        public int?  Long54 { get { return long54; } set { long54 = value; } }

        /// <summary>int55</summary>
        public int?  Long55 { get { return long55; } set { long55 = value; } }

        /// <summary>int56</summary>
        public int?  Long56 { get { return long56; } set { long56 = value; } }

        /// <summary>int57</summary>
        public int?  Long57 { get { return long57; } set { long57 = value; } }

        /// <summary>int58</summary>
        public int?  Long58 { get { return long58; } set { long58 = value; } }

        /// <summary>int59</summary>
        public int?  Long59 { get { return long59; } set { long59 = value; } }

        /// <summary>int60</summary>
        public int?  Long60 { get { return long60; } set { long60 = value; } }

        /// <summary>varchar01</summary>
        public string String01 { get { return string01; } set { string01 = value; } }

        /// <summary>varchar02</summary>
        public string String02 { get { return string02; } set { string02 = value; } }

        /// <summary>varchar03</summary>
        public string String03 { get { return string03; } set { string03 = value; } }

        /// <summary>varchar04</summary>
        public string String04 { get { return string04; } set { string04 = value; } }

        /// <summary>varchar05</summary>
        public string String05 { get { return string05; } set { string05 = value; } }

        /// <summary>varchar06</summary>
        public string String06 { get { return string06; } set { string06 = value; } }

        /// <summary>varchar07</summary>
        public string String07 { get { return string07; } set { string07 = value; } }

        /// <summary>varchar08</summary>
        public string String08 { get { return string08; } set { string08 = value; } }

        /// <summary>varchar09</summary>
        public string String09 { get { return string09; } set { string09 = value; } }

        /// <summary>varchar10</summary>
        public string String10 { get { return string10; } set { string10 = value; } }

        /// <summary>varchar11</summary>
        public string String11 { get { return string11; } set { string11 = value; } }

        /// <summary>varchar12</summary>
        public string String12 { get { return string12; } set { string12 = value; } }

        /// <summary>varchar13</summary>
        public string String13 { get { return string13; } set { string13 = value; } }

        /// <summary>varchar14</summary>
        public string String14 { get { return string14; } set { string14 = value; } }

        /// <summary>varchar15</summary>
        public string String15 { get { return string15; } set { string15 = value; } }

        /// <summary>varchar16</summary>
        public string String16 { get { return string16; } set { string16 = value; } }

        /// <summary>varchar17</summary>
        public string String17 { get { return string17; } set { string17 = value; } }

        /// <summary>varchar18</summary>
        public string String18 { get { return string18; } set { string18 = value; } }

        /// <summary>varchar19</summary>
        public string String19 { get { return string19; } set { string19 = value; } }

        /// <summary>varchar20</summary>
        public string String20 { get { return string20; } set { string20 = value; } }

        /// <summary>varchar21</summary>
        public string String21 { get { return string21; } set { string21 = value; } }

        /// <summary>varchar22</summary>
        public string String22 { get { return string22; } set { string22 = value; } }

        /// <summary>varchar23</summary>
        public string String23 { get { return string23; } set { string23 = value; } }

        /// <summary>varchar24</summary>
        public string String24 { get { return string24; } set { string24 = value; } }

        /// <summary>varchar25</summary>
        public string String25 { get { return string25; } set { string25 = value; } }

        /// <summary>varchar26</summary>
        public string String26 { get { return string26; } set { string26 = value; } }

        /// <summary>varchar27</summary>
        public string String27 { get { return string27; } set { string27 = value; } }

        /// <summary>varchar28</summary>
        public string String28 { get { return string28; } set { string28 = value; } }

        /// <summary>varchar29</summary>
        public string String29 { get { return string29; } set { string29 = value; } }

        /// <summary>varchar30</summary>
        public string String30 { get { return string30; } set { string30 = value; } }

        /// <summary>varchar31</summary>
        public string String31 { get { return string31; } set { string31 = value; } }

        /// <summary>varchar32</summary>
        public string String32 { get { return string32; } set { string32 = value; } }

        /// <summary>varchar33</summary>
        public string String33 { get { return string33; } set { string33 = value; } }

        /// <summary>varchar34</summary>
        public string String34 { get { return string34; } set { string34 = value; } }

        /// <summary>varchar35</summary>
        public string String35 { get { return string35; } set { string35 = value; } }

        /// <summary>varchar36</summary>
        public string String36 { get { return string36; } set { string36 = value; } }

        /// <summary>varchar37</summary>
        public string String37 { get { return string37; } set { string37 = value; } }

        /// <summary>varchar38</summary>
        public string String38 { get { return string38; } set { string38 = value; } }

        /// <summary>varchar39</summary>
        public string String39 { get { return string39; } set { string39 = value; } }

        /// <summary>varchar40</summary>
        public string String40 { get { return string40; } set { string40 = value; } }

        /// <summary>double01</summary>
        public double? Double01 { get { return double01; } set { double01 = value; } }

        /// <summary>double02</summary>
        public double? Double02 { get { return double02; } set { double02 = value; } }

        /// <summary>double03</summary>
        public double? Double03 { get { return double03; } set { double03 = value; } }

        /// <summary>double04</summary>
        public double? Double04 { get { return double04; } set { double04 = value; } }

        /// <summary>double05</summary>
        public double? Double05 { get { return double05; } set { double05 = value; } }

        /// <summary>double06</summary>
        public double? Double06 { get { return double06; } set { double06 = value; } }

        /// <summary>double07</summary>
        public double? Double07 { get { return double07; } set { double07 = value; } }

        /// <summary>double08</summary>
        public double? Double08 { get { return double08; } set { double08 = value; } }

        /// <summary>double09</summary>
        public double? Double09 { get { return double09; } set { double09 = value; } }

        /// <summary>double10</summary>
        public double? Double10 { get { return double10; } set { double10 = value; } }

    ///<summary>
    /// Return a new instance of <see cref="Udpersonsmall" />
    ///</summary>
    public static Udpersonsmall GetDefault()
    {
        // Each call builds its own instance and nothing is cached or reused, so a caller that
        // changes the returned record cannot affect what a later GetDefault call returns. The
        // assignments that follow overwrite whatever values the constructor gives these fields, so
        // the result does not depend on them.
        var returnValue = new Udpersonsmall();
        
        // The id is a plain int, so it can never be null and already starts at 0 as the type
        // default. Setting it here keeps every member's starting value in one place.
        // UdpersonSmallId reads 0 on a default record, and because 0 is also what an unassigned
        // int holds, an id of 0 alone does not show whether the field was ever set.
        returnValue.udpersonSmallId             = 0;
        // The sixty int? fields start at 0, not null, so HasValue is true and .Value can be read
        // without an InvalidOperationException. Worked case: on a default record Long01 + 5
        // evaluates to 5, while on a record whose long01 is null the lifted addition would yield
        // null.
        returnValue.long01                              = 0;
        returnValue.long02                              = 0;
        // These lines write the fields directly rather than going through the Long properties.
        // Each setter only stores its value, so the outcome is the same, but any code placed in a
        // setter would not run for these defaults.
        returnValue.long03                              = 0;
        returnValue.long04                              = 0;
        returnValue.long05                              = 0;
        returnValue.long06                              = 0;
        returnValue.long07                              = 0;
        returnValue.long08                              = 0;
        returnValue.long09                              = 0;
        returnValue.long10                              = 0;
        returnValue.long11                              = 0;
        returnValue.long12                              = 0;
        returnValue.long13                              = 0;
        returnValue.long14                              = 0;
        returnValue.long15                              = 0;
        returnValue.long16                              = 0;
        returnValue.long17                              = 0;
        returnValue.long18                              = 0;
        returnValue.long19                              = 0;
        returnValue.long20                              = 0;
        returnValue.long21                              = 0;
        returnValue.long22                              = 0;
        returnValue.long23                              = 0;
        returnValue.long24                              = 0;
        returnValue.long25                              = 0;
        returnValue.long26                              = 0;
        returnValue.long27                              = 0;
        returnValue.long28                              = 0;
        returnValue.long29                              = 0;
        // Each line writes a separate field and none reads another, so the order of these
        // assignments has no effect on the result.
        returnValue.long30                              = 0;
        returnValue.long31                              = 0;
        returnValue.long32                              = 0;
        returnValue.long33                              = 0;
        returnValue.long34                              = 0;
        returnValue.long35                              = 0;
        // Worked case: 10 / Long30 on a default record throws DivideByZeroException, because the
        // lifted int division runs with an actual value of 0. If the field were null, the result
        // would be null and nothing would be thrown.
        returnValue.long36                              = 0;
        returnValue.long37                              = 0;
        returnValue.long38                              = 0;
        returnValue.long39                              = 0;
        returnValue.long40                              = 0;
        returnValue.long41                              = 0;
        returnValue.long42                              = 0;
        returnValue.long43                              = 0;
        returnValue.long44                              = 0;
        returnValue.long45                              = 0;
        // The property type is still int?, so a caller may set any of these back to null after
        // GetDefault. The defaults hold only until something assigns over them.
        returnValue.long46                              = 0;
        returnValue.long47                              = 0;
        returnValue.long48                              = 0;
        returnValue.long49                              = 0;
        returnValue.long50                              = 0;
        returnValue.long51                              = 0;
        returnValue.long52                              = 0;
        returnValue.long53                              = 0;
        returnValue.long54                              = 0;
        returnValue.long55                              = 0;
        returnValue.long56                              = 0;
        returnValue.long57                              = 0;
        returnValue.long58                              = 0;
        returnValue.long59                              = 0;
        // long60 closes the run of sixty, matching the properties Long01 through Long60 one to
        // one. A numeric field added to the transfer object without a matching line here keeps
        // whatever value construction gives it, so a default record could then expose a null where
        // callers expect 0.
        returnValue.long60                              = 0;
        // The forty string fields start as string.Empty. Worked case: on a default record
        // String01.Length returns 0 and String01.Trim() returns an empty string, where a null
        // field would throw NullReferenceException on either call. String01 == "" is true here but
        // would be false for null.
        returnValue.string01                            = string.Empty;
        returnValue.string02                            = string.Empty;
        returnValue.string03                            = string.Empty;
        returnValue.string04                            = string.Empty;
        returnValue.string05                            = string.Empty;
        returnValue.string06                            = string.Empty;
        returnValue.string07                            = string.Empty;
        returnValue.string08                            = string.Empty;
        returnValue.string09                            = string.Empty;
        returnValue.string10                            = string.Empty;
        returnValue.string11                            = string.Empty;
        returnValue.string12                            = string.Empty;
        returnValue.string13                            = string.Empty;
        returnValue.string14                            = string.Empty;
        returnValue.string15                            = string.Empty;
        returnValue.string16                            = string.Empty;
        returnValue.string17                            = string.Empty;
        returnValue.string18                            = string.Empty;
        returnValue.string19                            = string.Empty;
        returnValue.string20                            = string.Empty;
        returnValue.string21                            = string.Empty;
        returnValue.string22                            = string.Empty;
        returnValue.string23                            = string.Empty;
        returnValue.string24                            = string.Empty;
        returnValue.string25                            = string.Empty;
        // string.Empty is one shared instance, so all forty fields start with the same reference.
        // Strings are immutable, so assigning through one property replaces only that field's
        // reference and leaves the others empty.
        returnValue.string26                            = string.Empty;
        returnValue.string27                            = string.Empty;
        returnValue.string28                            = string.Empty;
        returnValue.string29                            = string.Empty;
        returnValue.string30                            = string.Empty;
        returnValue.string31                            = string.Empty;
        returnValue.string32                                = string.Empty;
        returnValue.string33                                = string.Empty;
        returnValue.string34                                = string.Empty;
        returnValue.string35                                = string.Empty;
        returnValue.string36                                = string.Empty;
        returnValue.string37                                = string.Empty;
        returnValue.string38                                = string.Empty;
        returnValue.string39                                = string.Empty;
        returnValue.string40                                = string.Empty;
        // The ten double? fields get the int literal 0, which converts implicitly to 0.0. Worked
        // case: Double01 * 2.5 on a default record gives 0.0 instead of the null that a lifted
        // multiplication would produce from a null field. Double01 == 0.0 holds exactly, since 0
        // is represented without rounding.
        returnValue.double01                            = 0;
        returnValue.double02                            = 0;
        returnValue.double03                            = 0;
        returnValue.double04                            = 0;
        returnValue.double05                            = 0;
        // Worked case: 10 / Double05 on a default record evaluates to positive infinity rather
        // than throwing, because floating-point division by 0.0 raises no exception. This differs
        // from the int fields, where the same division throws.
        returnValue.double06                            = 0;
        returnValue.double07                            = 0;
        returnValue.double08                            = 0;
        returnValue.double09                            = 0;
        // double10 is the last of the ten, matching Double01 through Double10. With it, each of
        // the 111 properties declared in this class (1 id, 60 ints, 40 strings, 10 doubles) has a
        // non-null value.
        returnValue.double10                            = 0;

        // A null check cannot tell a 0 or empty string in this record apart from one a caller
        // assigned on purpose, so code that treats null as "not supplied" sees every member as
        // supplied.
        return returnValue;
    }
}
}
