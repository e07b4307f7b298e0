/*
 * One license record: ids of its product, customer, user and owner partner, a type, user counts,
 * check dates, expiries, and a hash and sign pair. It also links to a product and a customer that
 * are neither stored nor written to XML. The constructor applies FillDataObject defaults, which
 * set the dates to now, then makes the license a Trial with maintenancePercentage 18. CheckLicense
 * reads the type, dates and flagDeleted and writes checkStatus.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace LorvoNo.Licensing.Data
{
    [DataContract]
    public class LicenseData
    {
        [Key, DataMember]
        public Int32 license_id { get; set; }
        
        [DataMember]
        public Int32 product_id { get; set; }
        
        [DataMember]
        public Int32 customer_id { get; set; }
        
        [DataMember]
        public Int32 user_id { get; set; }
        
        [DataMember]
        public Int32 vendor_id_ownerpartner { get; set; }
        
        [DataMember]
        public Int32 typeValue { get; set; }
        
        /// <summary>
        /// The type is stored only as its integer in typeValue and cast without range checks. So
        /// ELicenseType's member order (Free 0 up to OrderIn 5) fixes the stored numbers, and
        /// reordering it reinterprets existing values.
        /// </summary>
        [DataMember]
        public ELicenseType type {
            get { return (ELicenseType)typeValue; }
            set { typeValue = (Int32)value; }
        }
        
        [DataMember]
        public Int32 users1Amount { get; set; }
        [DataMember]
        public Int32 users2Amount { get; set; }
        [DataMember]
        public Int32 users3Amount { get; set; }
        
        [DataMember]
        public Int32 trialDays { get; set; }
        
        [DataMember]
        public Int32 checkInterval { get; set; }
        
        [DataMember]
        public DateTime createdDate { get; set; }
        [DataMember]
        public DateTime lastCheckDate { get; set; }
        [DataMember]
        public DateTime nextCheckDate { get; set; }
        
        [DataMember]
        public DateTime licenseExpiry { get; set; }
        
        [DataMember]
        public DateTime maintenanceExpiry { get; set; }
        
        /// <summary>
        /// These members without DataMember are left out of the XML export and TextDataObject but
        /// still copied by CopyDataObject.
        /// </summary>
        public Double licensePrice { get; set; }
        
        public Double maintenancePercentage { get; set; }
        
        [DataMember]
        public String extraField1Value { get; set; }
        [DataMember]
        public String extraField2Value { get; set; }
        [DataMember]
        public String extraField3Value { get; set; }
        
        public String customerReference { get; set; }
        
        public String orderReference { get; set; }
        
        public Boolean flagDeleted { get; set; }
        
        public String comments { get; set; }
        
        /// <summary>
        /// hash and sign are exported to XML but excluded from TextDataObject's list.
        /// </summary>
        [DataMember]
        public String hash { get; set; }
        [DataMember]
        public String sign { get; set; }
        
        /// <summary>
        /// XmlIgnore keeps these links out of the XML export even though they are data members.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore, DataMember, NotMapped]
        public ProductData LicenseProduct { get; set; }
        [System.Xml.Serialization.XmlIgnore, DataMember, NotMapped]
        public CustomerData LicenseCustomer { get; set; }
        
        /// <summary>
        /// Holds the latest CheckLicense outcome; being NotMapped and no data member, it is never
        /// exported, listed or copied.
        /// </summary>
        [NotMapped]
        public String checkStatus { get; set; }
        
        public LicenseData() {
            Data.DataStatics.FillDataObject(this, false);
            type = ELicenseType.Trial;
            maintenancePercentage = 18;
        }
        
        public override String ToString() {
            return license_id.ToString();
        }
        
        public enum ELicenseType
        {
            Free,
            Trial,
            Paid,
            Custom,
            Rental,
            OrderIn
        }
    }
}
