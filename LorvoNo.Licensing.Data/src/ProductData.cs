/*
 * One product record: owner and platform vendor ids, the license type it sells, whether trials are
 * allowed, descriptive text, per-tier user labels, prices and defaults, an expiry date, and a hash
 * and sign pair. CheckLicense compares type and allowTrial with a license and fails or warns on
 * productExpiry. The constructor applies FillDataObject defaults, then sets Paid, labels "Users 1"
 * to "Users 3", FutureDate as expiry, one default first-tier user, and 30 days for trial and check
 * interval.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace LorvoNo.Licensing.Data
{
    [DataContract]
    public class ProductData
    {
        [Key, DataMember]
        public Int32 product_id { get; set; }
    
        [DataMember]
        public Int32 vendor_id_owner { get; set; }
        
        [DataMember]
        public Int32 vendor_id_platform { get; set; }

        [DataMember]
        public Int32 typeValue { get; set; }
        
        /// <summary>
        /// Backed by typeValue like LicenseData.type, so both appear in exports and in
        /// TextDataObject.
        /// </summary>
        [DataMember]
        public LicenseData.ELicenseType type {
            get { return (LicenseData.ELicenseType)typeValue; }
            set { typeValue = (Int32)value; }
        }
        
        [DataMember]
        public Boolean allowTrial { get; set; }
        
        [DataMember]
        public String name { get; set; }
        
        [DataMember]
        public String description { get; set; }
        
        [DataMember]
        public String website { get; set; }
        
        [DataMember]
        public String supportInfo { get; set; }
        
        [DataMember]
        public String users1Label { get; set; }
        [DataMember]
        public String users2Label { get; set; }
        [DataMember]
        public String users3Label { get; set; }
        
        /// <summary>
        /// Left at FutureDate, this stays ahead of the current date, so CheckLicense neither fails
        /// nor warns on it.
        /// </summary>
        [DataMember]
        public DateTime productExpiry { get; set; }
        
        /// <summary>
        /// Prices, defaults and flags without DataMember are not exported to XML or listed by
        /// TextDataObject.
        /// </summary>
        public Double users1Price { get; set; }
        public Double users2Price { get; set; }
        public Double users3Price { get; set; }
        
        public Int32 defaultUsers1Amount { get; set; }
        public Int32 defaultUsers2Amount { get; set; }
        public Int32 defaultUsers3Amount { get; set; }
        
        public Int32 defaultTrialDays { get; set; }
        
        [DataMember]
        public Int32 reviewTriggerInterval { get; set; }
        
        public Int32 defaultCheckInterval { get; set; }
        
        [DataMember]
        public String notifyUpdateVersion { get; set; }
        [DataMember]
        public String notifyUpdateText { get; set; }
        
        public Boolean flagAllowGoldPartner { get; set; }
        
        public Boolean flagDeleted { get; set; }
        
        public String comments { get; set; }
        
        [DataMember]
        public String hash { get; set; }
        [DataMember]
        public String sign { get; set; }
        
        [DataMember, NotMapped]
        public VendorData ProductVendorOwner { get; set; }
        [DataMember, NotMapped]
        public VendorData ProductVendorPlatform { get; set; }
        
        public ProductData() {
            Data.DataStatics.FillDataObject(this, false);
            type = LicenseData.ELicenseType.Paid;
            users1Label = "Users 1";
            users2Label = "Users 2";
            users3Label = "Users 3";
            productExpiry = Data.DataStatics.FutureDate;
            defaultUsers1Amount = 1;
            defaultTrialDays = 30;
            defaultCheckInterval = 30;
        }
    
        public override String ToString()
        {
            return name;
        }
    }
}
