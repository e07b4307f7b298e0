/*
 * Forms the serialized document's root: catalog-wide attributes plus Users and SystemWideSettings
 * wrapper elements holding User and Setting items.
 */
namespace LorvoNo.Exchange.Synchronizer.Conv.Definition
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    [XmlRoot]
    public class DefinitionCatalog
    {
        [XmlAttribute]
        public Boolean Converted { get; set; }
        [XmlAttribute]
        public String ImportDsn { get; set; }
        [XmlAttribute]
        public Int32 PersonalAssociateId { get; set; }
        [XmlAttribute]
        public Int32 ServerId { get; set; }

        /// <summary>
        /// No constructor fills these lists, so a catalog built in code has them null until
        /// assigned.
        /// </summary>
        [XmlArray("Users"), XmlArrayItem("User")]
        public List<UserDefinition> Users { get; set; }

        [XmlArray("SystemWideSettings"), XmlArrayItem("Setting")]
        public List<UserSettingDefinition> SystemWideSettings { get; set; }
    }
}
