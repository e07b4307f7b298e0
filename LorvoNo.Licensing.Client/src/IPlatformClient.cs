/*
 * Declares what each platform plugin must provide: its vendor, key-value parameters, the current
 * customer, and license and setting storage per product.
 */
namespace LorvoNo.Licensing.Client {

	using LorvoNo.Licensing.Data;

	public interface IPlatformClient {

		VendorData GetPlatformVendor();
		void InitializePlatform();

		object GetParameter(string key);
		void SetParameter(string key, object value);

		CustomerData GetCustomer();
		LicenseData LoadLicense(int product_id);
		void SaveLicense(int product_id, LicenseData licenseData);
		string LoadSetting(string key);
		void SaveSetting(string key, string value);
	}
}
