/*
 * Describes the CRM platform to the licensing client and keeps licences as named settings. The
 * constructor builds a fixed vendor record, which GetPlatformVendor returns. GetParameter and
 * SetParameter share one key/value dictionary for caller-supplied values. LoadLicense and
 * SaveLicense turn a product id into a setting name and pass the licence text through LoadSetting
 * and SaveSetting.
 */
using System;
using System.Collections.Generic;
using LorvoNo.Licensing.Data;
using System.Reflection;

namespace LorvoNo.Licensing.Client.SuperOffice
{
    public partial class PlatformClient : IPlatformClient
    {
        /// <summary>
        /// Public constants, so callers can use the same preference section and key names as this
        /// client.
        /// </summary>
        public const string prefsection = "LorvoNo.Licensing.Client";
        public const string prefkeySOSerialNumber = "SOSerialNumber";
        public const string prefkeySOOwnerContactId = "SOOwnerContactId";

        readonly VendorData platformVendor;
        PlatformClient.EConnectionType connectionType;
        System.Reflection.Assembly assemblySOCore;
        dynamic SoContext;
        System.Reflection.Assembly assemblySoDataBase;
        dynamic SoDatabase;
        dynamic Contact;
        dynamic UserPreferenceRow;
        dynamic TextRow;
        Type typeUserPreferenceRowCustomSearch;
        Type typeTextRowCustomSearch;
        Type typeS;
        /// <summary>
        /// Filled only through SetParameter; a key is absent until first set.
        /// </summary>
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        /// <summary>
        /// Constructor
        /// </summary>
        public PlatformClient()
        {
            // Built once per instance. Only the first identifier has a label and pattern, which
            // needs exactly ten digits: "0123456789" matches, "123456789" does not.
            this.platformVendor = new VendorData()
            {
                vendor_id = 2,
                type = VendorData.EVendorType.Platform,
                name = "SuperOffice CRM",
                description = "",
                website = "http://www.superoffice.com/",
                supportInfo = "",
                identifier1Label = "SuperOffice Serial Number",
                identifier2Label = string.Empty,
                identifier3Label = string.Empty,
                identifier1Regex = @"^[0-9]{10}$",
                identifier2Regex = string.Empty,
                identifier3Regex = string.Empty
            };
        }

        /// <summary>
        /// Get platform Vendor.
        /// </summary>
        /// <returns></returns>
        public VendorData GetPlatformVendor()
        {
            // The same instance is returned on each call, so changes a caller makes to it are seen
            // by later callers.
            return platformVendor;
        }

        /// <summary>
        /// Initialize platform-specific parameters etc.
        /// </summary>
        public void InitializePlatform()
        {
            // Nothing to do
        }

        /// <summary>
        /// Get parameters via key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object GetParameter(string key)
        {
            // Null comes back both for an absent key and for a key stored with a null value, so
            // callers cannot tell these apart.
            if (parameters.ContainsKey(key)) 
            {
                return parameters[key];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Set parameters
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void SetParameter(string key, object value)
        {
            // A null value removes an existing key. For a key not yet present, null is stored as
            // an entry instead.
            if (parameters.ContainsKey(key) && value == null)
            {
                parameters.Remove(key);
            }
            else
            {
                parameters[key] = value;
            }
        }

        /// <summary>
        /// A licence is kept as a setting "L" + product id, the key 014 reads from the
        /// userpreference cache; null when none is stored.
        /// </summary>
        public LicenseData LoadLicense(int product_id)
        {
            // Product 7 gives the setting name "L7". A null text means nothing is stored, so no
            // import is attempted.
            string text = LoadSetting("L" + product_id);
            return text == null ? null : DataStatics.ImportData<LicenseData>(text);
        }

        public void SaveLicense(int product_id, LicenseData licenseData)
        {
            // Uses the same "L" + id name that LoadLicense reads, so the saved licence is found
            // there.
            SaveSetting("L" + product_id, DataStatics.ExportData(licenseData));
        }
    }
}
