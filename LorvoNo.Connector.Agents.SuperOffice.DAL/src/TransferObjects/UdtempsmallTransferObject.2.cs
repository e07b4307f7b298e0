using System;


namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>This object represents the properties and methods of a Udtempsmall.</summary>
    [Serializable]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506")]
    public class UdtempsmallTransferObject
    {
        /// <summary>
        /// Fields are protected so the Udtempsmall business class can expose them; the transfer
        /// object itself carries data only.
        /// </summary>
        protected int udtempSmallId;
        /// <summary>
        /// The sixty long fields are typed int?, so a null column stays null here and is not read
        /// back as zero.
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
        /// String fields have no initializer and stay null until set; only GetDefault gives them
        /// empty strings.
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
        /// Double fields are nullable like the long fields, so a missing value stays distinct from
        /// 0.0.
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

    }
}
