/*
 * Reflection helpers for the data classes, chosen by the Key, NotMapped and DataMember attributes
 * on public properties. FillDataObject gives constructors their defaults, CopyDataObject and
 * TextDataObject select members, and the XML export writes only data members. Text can be gzipped
 * to base64 and back, and logging writes beside the assembly and swallows its own failures.
 * CheckLicense chains null, deletion, signature, type and date checks and records the outcome in
 * the license's checkStatus before rethrowing any failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.RegularExpressions;

namespace LorvoNo.Licensing.Data
{
    public static class DataStatics
    {
        /// <summary>empty all the fields in object</summary>
        public static void FillDataObject(object o, bool n)
        {
            System.Reflection.PropertyInfo[] properties = o.GetType().GetProperties();
            foreach (System.Reflection.PropertyInfo pi in properties)
            {
                // With n false every supported property is overwritten; with n true only null
                // values are, which int, double, bool and DateTime never are, so only null strings
                // become empty. Enum, list and object properties are untouched, though an enum's
                // backing typeValue int becomes 0.
                if (!n || pi.GetValue(o, null) == null)
                {
                    // The DateTime branch stores the current local time, so dates such as
                    // createdDate record construction time.
                    if (pi.PropertyType.Equals(typeof(int)) || pi.PropertyType.Equals(typeof(double))) pi.SetValue(o, 0, null); // number
                    else if (pi.PropertyType.Equals(typeof(string))) pi.SetValue(o, String.Empty, null); // string
                    else if (pi.PropertyType.Equals(typeof(bool))) pi.SetValue(o, false, null); // bool
                    else if (pi.PropertyType.Equals(typeof(DateTime))) pi.SetValue(o, DateTime.Now, null); // date : now
                }
            }
        }

        /// <summary>copy the non-key mapped fields in object from source to target</summary>
        public static void CopyDataObject(object s, object t)
        {
            // Properties come from the source's class and are set on the target, which must be an
            // object of that class. The key is skipped so the target keeps its identity, and
            // NotMapped members such as checkStatus keep their target values. Members without
            // DataMember are copied too.
            System.Reflection.PropertyInfo[] properties = s.GetType().GetProperties();
            foreach (System.Reflection.PropertyInfo pi in properties)
            {
                if(pi.GetCustomAttributes(typeof(KeyAttribute), false).Length == 0 && pi.GetCustomAttributes(typeof(NotMappedAttribute), false).Length == 0)
                    pi.SetValue(t, pi.GetValue(s, null), null);
            }
        }

        /// <summary>take all data fields in object and report them in a list</summary>
        public static List<string> TextDataObject(object o)
        {
            // For a Trial LicenseData both typeValue and type are listed, as "1" and "Trial", in
            // GetProperties order.
            List<string> result = new List<string>();
            System.Reflection.PropertyInfo[] properties = o.GetType().GetProperties();
            foreach (System.Reflection.PropertyInfo pi in properties)
                if (pi.GetCustomAttributes(typeof(System.Runtime.Serialization.DataMemberAttribute), false).Length > 0 && // public exposed member
                    pi.GetCustomAttributes(typeof(KeyAttribute), false).Length == 0 && // not key field
                    pi.GetCustomAttributes(typeof(NotMappedAttribute), false).Length == 0 && // not complex object
                    !pi.Name.Equals("hash") && !pi.Name.Equals("sign")) // not modifiable
                {
                    result.Add(TextObject(pi.GetValue(o, null)));
                }

            return result;
        }

        /// <summary>
        /// Doubles use the invariant culture, so 12.5 gives "12.5" in any locale. Dates use
        /// yyyyMMddHHmm, so 1 January 2100 gives "210001010000", with seconds dropped. Other values
        /// use their own ToString and must not be null.
        /// </summary>
        private static String TextObject(object o)
        {
            if(o is double)
                o = ((double)o).ToString(System.Globalization.CultureInfo.InvariantCulture);
            else if(o is DateTime)
                o = ((DateTime)o).ToString("yyyyMMddHHmm");
            return o.ToString();
        }

        /// <summary>
        /// Marks "no expiry": ProductData starts productExpiry here, and CheckLicense omits the
        /// "valid until" line when a license expiry equals it.
        /// </summary>
        public static readonly DateTime FutureDate = new DateTime(2100, 01, 01);

        /// <summary>Validates an e-mail address for the correct structure using a regular expression</summary>
        public static bool ValidateEmailAddress(String emailAddress)
        {
            return Regex.IsMatch(emailAddress, @"^[\w\.]+@\w+\.[\w\.]+$");
        }
        
        /// <summary>Fools the XSS filters from ASP.NET MVC</summary>
        public static String TranqualizeString(String s)
        {
            // out of fear for XSS removal we replace all entities to numbers less than 32 by nothing
            Regex regex = new Regex(@"&#(0|1|x1|2|x2|3|x3|4|x4|5|x5|6|x6|7|x7|8|x8|11|xb|12|xc|14|xe|15|xf|16|x10|17|x11|18|x12|19|x13|20|x14|21|x15|22|x16|23|x17|24|x18|25|x19|26|x1a|27|x1b|28|x1c|29|x1d|30|x1e|31|x1f);", RegexOptions.Compiled | RegexOptions.IgnoreCase);
            // Matches decimal references 0 to 31 and hex 1 to 31, ignoring case, except 9, 10 and
            // 13 (tab, line feed, carriage return). So "a&#X1F;b" becomes "ab" while "&#10;" is
            // kept.
            return regex.Replace(s, "");
        }
        #region serialize/deserialize export/import functions
        
        /* to override serialization which by default is opt-out not including the private members we set them to be excluded */
        private static XmlSerializer GetSerializer(Type t) {
            Type[] extraTypes = {
                typeof(CustomerData),
                typeof(LicenseData),
                typeof(ProductData),
                typeof(ReviewData),
                typeof(UserData),
                typeof(VendorData)
            };
            XmlAttributeOverrides overrides = new XmlAttributeOverrides();
            foreach(Type type in extraTypes) {
                foreach(System.Reflection.PropertyInfo pi in type.GetProperties()) {
                    // Each property lacking DataMember is marked XmlIgnore, so the XML holds the
                    // data-contract members only. Flags and comments are dropped while hash and
                    // sign are written, and an existing XmlIgnore such as
                    // LicenseData.LicenseProduct still applies.
                    if(pi.GetCustomAttributes(typeof(System.Runtime.Serialization.DataMemberAttribute), false).Length == 0) {
                        overrides.Add(type, pi.Name, new XmlAttributes() { XmlIgnore = true });
                    }
                }
            }
            XmlSerializerFactory factory = new XmlSerializerFactory();
            // Every type gets the root element X, so the XML does not name its type and ImportData
            // needs the same type argument ExportData used.
            return factory.CreateSerializer(t, overrides, extraTypes, new XmlRootAttribute("X"), null);
        }

        public static String ExportData<t>(t data) {
            String result = null;
            using(StringWriter writer = new StringWriter()) {
                GetSerializer(typeof(t)).Serialize(writer, data);
                writer.Flush();
                result = writer.ToString();
                writer.Close();
            }
            return result;
        }

        public static t ImportData<t>(String data) {
            t result = default(t);
            using(StringReader reader = new StringReader(data)) {
                // Objects are built through their parameterless constructors, so members absent
                // from the XML keep constructor defaults such as productExpiry of FutureDate.
                result = (t)GetSerializer(typeof(t)).Deserialize(reader);
                reader.Close();
            }
            return result;
        }
        
        public static String CompressText(String s) {
            // UTF-16 little-endian without a byte-order mark; DecompressText decodes with the same
            // encoding.
            byte[] buffer = Encoding.Unicode.GetBytes(s);
            
            using(MemoryStream msOut = new MemoryStream()) {
                // The GZipStream must be disposed before ToArray so its final block and trailer
                // reach msOut; ToArray still works after the stream is closed.
                using(System.IO.Compression.GZipStream csOut = new System.IO.Compression.GZipStream(msOut, System.IO.Compression.CompressionMode.Compress)) {
                    csOut.Write(buffer, 0, buffer.Length);
                }
                s = Convert.ToBase64String(msOut.ToArray());
            }
            
            return s;
        }

        public static String DecompressText(String s) {
            // Input that is not base64 throws FormatException here.
            using(MemoryStream msIn = new MemoryStream(Convert.FromBase64String(s))) {
                using(System.IO.Compression.GZipStream csIn = new System.IO.Compression.GZipStream(msIn, System.IO.Compression.CompressionMode.Decompress)) {
                    using(StreamReader sr = new StreamReader(csIn, Encoding.Unicode)) {
                        s = sr.ReadToEnd();
                    }
                }
            }
            
            return s;
        }
        #endregion

        #region directory functions
        public static String GetMyDirectory() {
            // Uses the directory of the assembly containing DataStatics, not the working
            // directory.
            return Path.GetDirectoryName(System.Reflection.Assembly.GetAssembly(typeof(DataStatics)).Location);
        }

        public static List<String> GetDataDirectories() {
            List<String> result = new List<String>();
            
            result.Add(GetMyDirectory());
            
            return result;
        }
        
        public static void LogException(Exception exception) {
            // Any failure is swallowed, so logging never throws into the caller.
            try {
                String message = "ERROR ";
                while(exception != null) {
                    message += exception.Message + Environment.NewLine + exception.StackTrace;
                    exception = exception.InnerException;
                    if(exception != null) message += Environment.NewLine;
                }
                LogMessage(message);
            }
            catch(Exception) {
            }
        }

        public static void LogMessage(String message) {
            try {
                // Appends one line per call, stamped with local time in the current culture's
                // format, in UTF-16; write failures are ignored.
                File.AppendAllText(Path.Combine(GetMyDirectory(), "LorvoNo.Licensing.log"), String.Format("{0}: {1}" + Environment.NewLine, DateTime.Now.ToString(), message), Encoding.Unicode);
            }
            catch(Exception) {
            }
        }

        #endregion

        /// <summary>
        /// A non-extended check covers presence, signature verification and type match. An extended
        /// one adds deletion flags, expiry and revalidation dates and a readable status. On failure
        /// checkStatus gets the exception message and the same exception is rethrown.
        /// </summary>
        public static void CheckLicense(ProductData productData, CustomerData customerData, LicenseData licenseData, bool extendedCheck) {
            try {
                if(productData == null) throw new Exception("No product information was found.");
                if(customerData == null) throw new Exception("No customer information was found.");
                if(licenseData == null) throw new Exception("No valid license was found.");
                
                // Cleared first so a successful non-extended check leaves it empty instead of
                // holding an earlier call's text.
                licenseData.checkStatus = String.Empty;
                /* extended checks check for the usability (not expired) of the license while the non-extended check is to validate the integrity (not tampered with) of the license */
                if(extendedCheck) {
                    if(productData.flagDeleted) throw new Exception("The product is set to be deleted.");
                    if(customerData.flagDeleted) throw new Exception("The customer is set to be deleted.");
                    if(licenseData.flagDeleted) throw new Exception("The license is set to be deleted.");
                    
                    // For a Paid license expiring at FutureDate the status is "You currently own a
                    // valid paid license." plus a blank line. Any other expiry adds a short-date
                    // "valid until" line.
                    licenseData.checkStatus = String.Format("You currently own a valid {0} license." + Environment.NewLine, licenseData.type.ToString().ToLower());
                    if(licenseData.licenseExpiry != FutureDate) licenseData.checkStatus += String.Format("This license is valid until {0}." + Environment.NewLine, licenseData.licenseExpiry.ToShortDateString());
                    licenseData.checkStatus += Environment.NewLine ;
                }
                
                // validate product and license structure and signature
                Data.CryptographyPublic.VerifyProductData(productData);
                Data.CryptographyPublic.VerifyLicenseData(licenseData, customerData);
                
                // A mismatch throws unless the product allows trials and the license is Trial, or
                // the check is non-extended and the license is OrderIn. For a Paid product with
                // allowTrial false, OrderIn passes only the non-extended check, and Trial fails
                // both.
                if(!(productData.allowTrial && licenseData.type == LicenseData.ELicenseType.Trial)) // except for a trial version, 
                    if(extendedCheck || licenseData.type != LicenseData.ELicenseType.OrderIn) // and for temp orderin license types, 
                        if(productData.type != licenseData.type) // all product and license types should match
                            throw new Exception("This product does not allow this type of license.");

                if(extendedCheck) {
                    if(productData.productExpiry < DateTime.Now) throw new Exception(String.Format("The product version has expired on {0}.", productData.productExpiry.ToShortDateString()));
                    if(licenseData.licenseExpiry < DateTime.Now) throw new Exception(String.Format("The license has expired on {0}.", licenseData.licenseExpiry.ToShortDateString()));
                    // A distinct exception type lets a caller catch revalidation separately; the
                    // catch below rethrows the same object, so the type is kept.
                    if(licenseData.nextCheckDate < DateTime.Now) throw new LicenseRevalidationException(String.Format("Your license must be revalidated as of {0}.", licenseData.nextCheckDate.ToShortDateString()));

                    // Days round up, so 3.2 days away reports 4. The product and license warnings
                    // appear under 14 days and the revalidation notice under 7, appended with no
                    // separator between them.
                    Int32 days = (Int32)Math.Ceiling(productData.productExpiry.Subtract(DateTime.Now).TotalDays);
                    if(days < 14) licenseData.checkStatus += String.Format("Be aware that this product version expires in {0} days.", days);
                    days = (Int32)Math.Ceiling(licenseData.licenseExpiry.Subtract(DateTime.Now).TotalDays);
                    if(days < 14) licenseData.checkStatus += String.Format("Be aware that your license expires in {0} days.", days);
                    days = (Int32)Math.Ceiling(licenseData.nextCheckDate.Subtract(DateTime.Now).TotalDays);
                    if(days < 7) licenseData.checkStatus += String.Format("Your license will be revalidated in {0} days.", days);
                }
            }
            catch(Exception e) {
                if(licenseData != null) licenseData.checkStatus = e.Message;
                throw e;
            }
        }
        
        /// <summary>Check for product id</summary>
        public static void CheckLicense(ProductData productData, CustomerData customerData, LicenseData licenseData, bool extendedCheck, Int32 productId) {
            // Running the full check first means null productData or licenseData has already
            // thrown, with checkStatus set, before the id comparisons dereference them.
            CheckLicense(productData, customerData, licenseData, extendedCheck);
            try {
                if(productData.product_id != productId) throw new Exception("The product data does not match the product id.");
                if(licenseData.product_id != productId) throw new Exception("The license data does not match the product id.");
            }
            catch(Exception e) {
                if(licenseData != null) licenseData.checkStatus = e.Message;
                throw e;
            }
        }
    }
}
