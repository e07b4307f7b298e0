/*
 * One user account tied to an owner-partner vendor, with a type, name, email and stored secret. It
 * also has a pass property that is not stored as a column. The constructor applies FillDataObject
 * defaults, making strings empty, then sets the user type to User.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace LorvoNo.Licensing.Data
{
    [DataContract]
    public class UserData
    {
        [Key, DataMember]
        public Int32 user_id { get; set; }
        
        [DataMember]
        public Int32 vendor_id_ownerpartner { get; set; }
        
        [DataMember]
        public Int32 typeValue { get; set; }

        /// <summary>
        /// The enum lives in typeValue as its integer (System 0, Admin 1, User 2, Partner 3), so
        /// member order fixes the stored values.
        /// </summary>
        [DataMember]
        public EUserType type {
            get { return (EUserType)typeValue; }
            set { typeValue = (Int32)value; }
        }
        
        [DataMember]
        public String name { get; set; }
        
        [DataMember]
        public String secret { get; set; } // really the hashed salted password
        
        [DataMember]
        public String email { get; set; }
        
        /// <summary>
        /// Lacking DataMember, flagDeleted and comments are dropped from the XML export and
        /// TextDataObject.
        /// </summary>
        public Boolean flagDeleted { get; set; }
        
        public String comments { get; set; }
        
        [DataMember, NotMapped]
        public String pass { get; set; } // used for password input and editing and so only readable (not mapped) and transportable (datamember) in one direction
        
        public UserData() {
            Data.DataStatics.FillDataObject(this, false);
            type = EUserType.User;
        }
        
        public override String ToString() {
            return name;
        }
        
        public enum EUserType
        {
            System,
            Admin,
            User,
            Partner
        }
    }
}
