/*
 * Remotable license service built on LicensingClient. ShowKeyManager and CheckRegistration push
 * adoString, serial and owner id into platform client 2 when adoString is non-empty.
 * CheckRegistration then checks and reads the license for the product id and hash chosen by
 * GetProductHash. CheckRegistrationService instead looks up the license text in a caller-supplied
 * cache of entries keyed "L<productId>". It hands that text, with a manual customer record, to the
 * same platform client and reports revalidation needs alongside user and site counts.
 */
using System;
using System.Linq;
using System.Runtime.Remoting;
using LorvoNo.Licensing.Client;
using LorvoNo.Licensing.Data;
using LorvoNo.Synchronizer.Object.Server.Interfaces.SuperOffice;

namespace LorvoNo.Synchronizer.Object.Server.Common.SuperOffice
{
    public class SuperOfficeLicenseService2 : MarshalByRefObject, ISuperOfficeLicenseService
    {
        public void ShowKeyManager(string dsn, string uid, string pwd, string prefix, string adoString, string serial, string ownerId, bool isLotusNotes, bool isPersonal, bool isGoogle)
        {
            try
            {
                // With a null or empty adoString none of the three values is set before the
                // manager is launched.
                if (!String.IsNullOrEmpty(adoString))
                {
                    LicensingClient.GetClient().GetPlatformClient(2).SetParameter("SO_SODBIF", adoString);
                    LicensingClient.GetClient().GetPlatformClient(2).SaveSetting("SOSerialNumber", serial);
                    LicensingClient.GetClient().GetPlatformClient(2).SaveSetting("SOOwnerContactId", ownerId);
                }
                LicensingClient.GetClient().LaunchManager();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Four fixed id and hash pairs, chosen by isPersonal and then overridden when isGoogle is
        /// set: isPersonal true alone gives 147, both true give 165.
        /// </summary>
        protected Tuple<int, string> GetProductHash(bool isLotusNotes, bool isPersonal, bool isGoogle)
        {
            int productId;
            string productHash;
            if (!isPersonal)
            {
                productId = 146;
                productHash = "umzQMxjjusD4KBX7WSj8ND+Mx8Y=";
            }
            else
            {
                productId = 147;
                productHash = "gskLqWl5xkxFYKxhZUBv++kPXqc=";
            }
            if (isGoogle)
            {
                if (isPersonal)
                {
                    productId = 165;
                    productHash = "NXfeNVJ8KXPsQo8QVTdNcOZgn4o=";
                }
                else
                {
                    productId = 164;
                    productHash = "/YzXijb2hwo66rAaYgilCPmvdV4=";
                }

            }
            return Tuple.Create(productId, productHash);

        }

        public bool CheckRegistration(string dsn, string uid, string pwd, string prefix, string adoString, string serial, string ownerId,
                                      bool isLotusNotes, bool isPersonal, bool isGoogle, ref short users, ref short sites)
        {
            var result = GetProductHash(isLotusNotes, isPersonal, isGoogle);
            int productId = result.Item1;
            string productHash = result.Item2;

            if (!String.IsNullOrEmpty(adoString))
            {
                LicensingClient.GetClient().GetPlatformClient(2).SetParameter("SO_SODBIF", adoString);
                LicensingClient.GetClient().GetPlatformClient(2).SaveSetting("SOSerialNumber", serial);
                LicensingClient.GetClient().GetPlatformClient(2).SaveSetting("SOOwnerContactId", ownerId);
            }

            LicensingClient.GetClient().CheckLicense(productId, productHash);

            // users1Amount becomes users and users2Amount becomes sites, each cast to short.
            LicenseData license = LicensingClient.GetClient().GetLicense(productHash, true, false, true);
            
            users = (short)license.users1Amount;
            sites = (short)license.users2Amount;

            // Reached only when no call above threw.
            return true;
        }


        public bool CheckRegistrationService(string customerName, string serialNo, string[] cache, bool isLotusNotes, bool isPersonal, bool isGoogle, ref bool needsRevalidation, ref short users, ref short sites)
        {
            // Get Server Info
            var result = GetProductHash(isLotusNotes, isPersonal, isGoogle);
            int productId = result.Item1;
            string productHash = result.Item2;

            // Configure
            CustomerData manual_customer = new CustomerData();
            // Manual customer record: platform 2, the serial as identifier1, and the customer
            // name.
            manual_customer.vendor_id_platform = 2;
            manual_customer.identifier1 = serialNo;
            manual_customer.name = customerName;


            // Get License & Customer
            needsRevalidation = false;
            // For isPersonal and isGoogle both false the key is "L146", matched against the
            // trimmed text before the first colon of each entry, e.g. "L146: text".
            var productIdLicense = "L" + productId.ToString();

            string licenseData = cache.FirstOrDefault(item => (item.Split(new[]{':'}, 2)[0].Trim() == productIdLicense));
            if (licenseData == null)
            {
                // No cached entry: zero users and sites and false, with nothing passed to the
                // licensing client.
                users = sites = 0;
                return false;
            }

            // A limit of two parts keeps colons inside the license text; the text is not trimmed,
            // so "L146: text" yields " text".
            string license = licenseData.Split(new[] { ':' }, 2)[1];

           
            // Set License & Customer
            LicensingClient.GetClient().GetPlatformClient(2).SetParameter("MANUAL_OVERRIDE", manual_customer);
            // The license text is stored under the same key used to find it, before the check
            // below.
            LicensingClient.GetClient().GetPlatformClient(2).SetParameter(productIdLicense, license);

            // Check License
            LicenseData _license = null;
            string alllivenseInfo = string.Empty;
            try
            {
                _license = LicensingClient.GetClient().CheckGetLicense(productId, productHash, false, false);
            }
            catch (LicenseRevalidationException ex)
            {
                // A revalidation exception still counts as success: the flag is set and users and
                // sites become 1000 each.
                needsRevalidation = true;
                alllivenseInfo = alllivenseInfo + Environment.NewLine + "Error: " + ex.Message;
                users = 1000;
                sites = 1000;
                return true;
            }
            catch (Exception ex)
            {
                // Any other failure becomes a plain Exception whose message is the full text of
                // the caught one.
                throw new Exception(ex.ToString()); ;
            }

            // A license whose checkStatus carries the revalidation phrase also sets the flag but
            // keeps its real counts.
            if (_license != null && (_license.checkStatus != null && _license.checkStatus.Contains("license must be revalidated")))
            {
                needsRevalidation = true;
            }

            // Return results
            if (_license != null)
            {
                users = (short)_license.users1Amount;
                sites = (short)_license.users2Amount;
            }
            else
            {
                // No license and no exception ends in an exception carrying the registration hint.
                throw new ArgumentNullException("No valid license available. Please use the LorvoNo Administrator to register/update your license information" + alllivenseInfo);
            }
            return true;
        }
        
    }
}
