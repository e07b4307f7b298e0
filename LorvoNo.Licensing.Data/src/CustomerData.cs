/*
 * Holds one customer record whose properties act as both database columns and data-contract
 * members. It also holds a platform vendor and a license list that are not stored as columns. The
 * constructor runs DataStatics.FillDataObject, so ints start at 0, strings empty and bools false,
 * while the vendor and license list stay null. DataMember decides what DataStatics writes to XML
 * and what TextDataObject lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace LorvoNo.Licensing.Data
{
    /// <summary>
    /// IsReference makes a data-contract serializer write object identities, so a customer reached
    /// again through a license's LicenseCustomer becomes a reference rather than a second copy.
    /// </summary>
    [DataContract(IsReference = true)]
    public class CustomerData
    {
        [Key, DataMember]
        public Int32 customer_id { get; set; }
        
        [DataMember]
        public Int32 vendor_id_platform { get; set; }
        
        /// <summary>
        /// Without DataMember, this and the flags and comments below are left out of the XML export
        /// and TextDataObject, but CopyDataObject still copies them.
        /// </summary>
        public Int32 foreign_id { get; set; }
        
        [DataMember]
        public String identifier1 { get; set; }
        
        [DataMember]
        public String identifier2 { get; set; }
        
        [DataMember]
        public String identifier3 { get; set; }
        
        [DataMember]
        public String name { get; set; }
        
        [DataMember]
        public String address1 { get; set; }
        [DataMember]
        public String address2 { get; set; }
        [DataMember]
        public String address3 { get; set; }
        [DataMember]
        public String zipcode { get; set; }
        
        [DataMember]
        public String city { get; set; }
        
        [DataMember]
        public String state { get; set; }
        
        [DataMember]
        public String county { get; set; }
        
        [DataMember]
        public String country { get; set; }
        
        [DataMember]
        public String wgs84latitude { get; set; }
        [DataMember]
        public String wgs84longitude { get; set; }
        
        [DataMember]
        public String email { get; set; }
        
        [DataMember]
        public String website { get; set; }
        
        [DataMember]
        public Boolean optIn { get; set; }
        
        public Boolean flagAgreement { get; set; }
        public Boolean flagMaintenanceToPartner { get; set; }
        public Boolean flagStopped { get; set; }
        
        public Boolean flagDeleted { get; set; }
        
        public String comments { get; set; }
        
        /// <summary>
        /// NotMapped makes CopyDataObject and TextDataObject skip this, while DataMember still has
        /// it written by the XML export.
        /// </summary>
        [DataMember, NotMapped]
        public VendorData CustomerVendorPlatform { get; set; }
        
        [DataMember, NotMapped]
        public List<LicenseData> CustomerLicenses { get; set; }
        
        public CustomerData() {
            Data.DataStatics.FillDataObject(this, false);
        }
        
        public override String ToString() {
            return name;
        }
    }
}
