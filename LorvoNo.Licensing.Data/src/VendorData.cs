/*
 * One vendor record of type Owner, Platform or Partner, with descriptive text, labels and regex
 * strings for three identifiers, and labels for three extra fields. It also holds a partner margin
 * and gold-partner and deleted flags. The constructor applies FillDataObject defaults, so strings
 * start empty, then sets the type to Partner, stored as 2. ToString returns the name.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace LorvoNo.Licensing.Data
{
    [DataContract]
    public class VendorData
    {
        [Key, DataMember]
        public Int32 vendor_id { get; set; }
        
        /// <summary>
        /// foreign_id and the margin and flag properties below lack DataMember, so the XML export
        /// and TextDataObject leave them out while CopyDataObject still copies them.
        /// </summary>
        public Int32 foreign_id { get; set; }
        
        [DataMember]
        public Int32 typeValue { get; set; }

        [DataMember]
        public EVendorType type {
            get { return (EVendorType)typeValue; }
            set { typeValue = (Int32)value; }
        }
        
        [DataMember]
        public String name { get; set; }
        
        [DataMember]
        public String description { get; set; }
        
        [DataMember]
        public String website { get; set; }
        
        [DataMember]
        public String supportInfo { get; set; }
        
        [DataMember]
        public String identifier1Label { get; set; }
        [DataMember]
        public String identifier2Label { get; set; }
        [DataMember]
        public String identifier3Label { get; set; }
        
        [DataMember]
        public String identifier1Regex { get; set; }
        [DataMember]
        public String identifier2Regex { get; set; }
        [DataMember]
        public String identifier3Regex { get; set; }
        
        [DataMember]
        public String extraField1Label { get; set; }
        [DataMember]
        public String extraField2Label { get; set; }
        [DataMember]
        public String extraField3Label { get; set; }

        public Double partnerMarginPercentage { get; set; }
        
        public Boolean flagGoldPartner { get; set; }
        
        public Boolean flagDeleted { get; set; }
        
        public String comments { get; set; }
        
        public VendorData() {
            Data.DataStatics.FillDataObject(this, false);
            type = EVendorType.Partner;
        }
        
        public override String ToString() {
            return name;
        }
        
        public enum EVendorType
        {
            Owner,
            Platform,
            Partner
        }
    }
}
