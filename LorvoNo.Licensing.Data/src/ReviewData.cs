/*
 * One product review by a customer, with author details, a rating and text. The constructor
 * applies FillDataObject defaults, so createdDate starts at construction time, then sets the
 * rating to 4. ToString returns the text, empty by default.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace LorvoNo.Licensing.Data
{
    [DataContract]
    public class ReviewData
    {
        [Key, DataMember]
        public Int32 review_id { get; set; }
        
        [DataMember]
        public Int32 product_id { get; set; }
        
        [DataMember]
        public Int32 customer_id { get; set; }
        
        [DataMember]
        public DateTime createdDate { get; set; }
        
        [DataMember]
        public String authorName { get; set; }
        
        [DataMember]
        public String authorEmail { get; set; }
        
        [DataMember]
        public Boolean authorOptIn { get; set; }
        
        [DataMember]
        public Int32 rating { get; set; }
        
        [DataMember]
        public String text { get; set; }
        
        /// <summary>
        /// Only flagDeleted and comments lack DataMember, so only they are left out of the XML
        /// export.
        /// </summary>
        public Boolean flagDeleted { get; set; }
        
        public String comments { get; set; }
        
        public ReviewData() {
            Data.DataStatics.FillDataObject(this, false);
            rating = 4;
        }
        
        public override String ToString() {
            return text;
        }
    }
}
