using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace LorvoNo.Licensing.Data
{
    /// <summary>
    /// The public half of the licence cryptography: checks that product and licence data still
    /// match their hash (SHA-1 over the data fields of TextDataObject) and that the hash carries
    /// the vendor's RSA signature. Signing needs the private half, which only the vendor holds.
    /// </summary>
    public static class CryptographyPublic
    {
        /// <summary>
        /// The vendor's public key is not part of these files. This modulus is the four SHA-512
        /// digests of "LorvoNo.Licensing public key stand-in 0" to "... 3" (ASCII), with its top
        /// and lowest bits set: nobody chose its factors, so no private half exists and no
        /// signature verifies against it. The vendor's own modulus replaces it.
        /// </summary>
        private const String PublicKeyModulus = "i0v5jelwshjwLVkZLVU8btOyDzixg/0rWta6IOUdePQEEOHkXpDzx711ZDTMj1JkFliWaPX52/eeazuaqPs3+Y2n+EMg2PWMGr8A0gosbHzV5GSX5vju91xS7FDsScEjF5v3vIzSq51omjduPIReSRIouTbrTQdtseDXByYAONX4m4lSfc3Mkl3tOjRRVaHklk/Y1FHTamc4uQGtdHAAHZAcdwEmljnSOVxaBW1bmYboJz2k8wd+sHn5LI3Oka00WWlGikTkWJIYnUGU3Xl65NhmJYlCYqScvYc83cmnL3NY7MM5rZTY0VSVayrGjReevo/9nk21GDWb52e7YHroDw==";
        private const String PublicKeyExponent = "AQAB";

        public static void VerifyProductData(ProductData productData) {
            Verify(DataStatics.TextDataObject(productData), productData.hash, productData.sign, String.Format("The product data '{0}'", productData.product_id));
        }

        /// <summary>The licence is bound to its customer through the platform and the customer identifiers.</summary>
        public static void VerifyLicenseData(LicenseData licenseData, CustomerData customerData) {
            List<String> text = DataStatics.TextDataObject(licenseData);
            text.Add(customerData.vendor_id_platform.ToString());
            text.Add(customerData.identifier1);
            text.Add(customerData.identifier2);
            text.Add(customerData.identifier3);
            Verify(text, licenseData.hash, licenseData.sign, String.Format("The license data '{0}'", licenseData.license_id));
        }

        private static String ComputeHash(List<String> text) {
            using(SHA1 sha1 = SHA1.Create()) {
                return Convert.ToBase64String(sha1.ComputeHash(Encoding.Unicode.GetBytes(String.Join("\n", text))));
            }
        }

        private static void Verify(List<String> text, String hash, String sign, String what) {
            if(String.IsNullOrEmpty(hash) || String.IsNullOrEmpty(sign)) throw new Exception(what + " is not signed.");
            String computed = ComputeHash(text);
            if(computed != hash) throw new Exception(what + " does not match its hash and has been modified.");
            bool valid;
            try {
                using(RSACryptoServiceProvider rsa = new RSACryptoServiceProvider()) {
                    rsa.ImportParameters(new RSAParameters() { Modulus = Convert.FromBase64String(PublicKeyModulus), Exponent = Convert.FromBase64String(PublicKeyExponent) });
                    valid = rsa.VerifyHash(Convert.FromBase64String(computed), CryptoConfig.MapNameToOID("SHA1"), Convert.FromBase64String(sign));
                }
            }
            catch(FormatException) {
                valid = false;
            }
            catch(CryptographicException) {
                valid = false;
            }
            if(!valid) throw new Exception(what + " does not carry a valid signature.");
        }
    }
}
