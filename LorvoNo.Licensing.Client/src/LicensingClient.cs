/*
 * Discovers platform plugin assemblies and product descriptions in the data directories, then
 * answers license queries for a product identified by its hash. Construction loads plugins before
 * products, because a product is kept only if a plugin for its platform vendor id is already
 * registered. Each license call resolves the product to its platform client and takes the customer
 * from that client. It then reads the stored license and may fetch or register one through the
 * remote licensing service, saving any non-null result back through the same platform client.
 */
using System.Collections.Generic;

namespace LorvoNo.Licensing.Client {
	using System;
	using System.Globalization;
	using System.IO;
	using System.Reflection;
	using System.Threading;
	using LorvoNo.Licensing.Data;

	public class LicensingClient {

        /// <summary>
        /// Single shared instance, created on the first GetClient call and reused afterwards.
        /// </summary>
        private static LicensingClient client = null;
		/// <summary>
		/// Plugins keyed by the vendor_id each one reports; a later plugin with the same id
		/// replaces the earlier one.
		/// </summary>
		private readonly Dictionary<int, IPlatformClient> platformClients = new Dictionary<int, IPlatformClient>();
		/// <summary>
		/// Verified products keyed by hash; a duplicate hash in a later file overwrites the earlier
		/// entry.
		/// </summary>
		private readonly Dictionary<string, ProductData> products = new Dictionary<string, ProductData>();

		/// <summary>
		/// Failures outside the per-file handlers are logged and swallowed, so the client still
		/// exists with whatever loaded so far, and later lookups throw from GetPlatformClient or
		/// GetProduct.
		/// </summary>
		private LicensingClient() {
			try {
				this.InitializePlatformClients();
				this.InitializeProducts();
			} catch(Exception exception) {
				DataStatics.LogException(exception);
			}
		}

        public static LicensingClient GetClient() {
            if (client == null) {
                client = new LicensingClient();
            }
            return client;
        }

        /// <summary>
        /// Affects only the calling thread, for both formatting and UI resources.
        /// </summary>
        public void SetCulture(CultureInfo cultureInfo) {
			Thread.CurrentThread.CurrentCulture = cultureInfo;
			Thread.CurrentThread.CurrentUICulture = cultureInfo;
		}

		/// <summary>
		/// Each file has its own try block, so one assembly that fails to load is logged and the
		/// remaining files still load.
		/// </summary>
		private void InitializePlatformClients() {
			foreach(string directory in DataStatics.GetDataDirectories()) {
				foreach(string file in Directory.GetFiles(directory, "LorvoNo.Licensing.Client.*.dll")) {
					try {
						DataStatics.LogMessage(string.Format("Initializing '{0}'.", file));
						Assembly assembly = Assembly.LoadFrom(file);
						foreach(Type type in assembly.GetTypes()) {
							// The interface is matched by simple name only; if the cast below then
							// fails, the exception ends processing of that whole assembly.
							if(type.GetInterface("IPlatformClient") != null) {
								IPlatformClient platformClient = (IPlatformClient)Activator.CreateInstance(type);
								platformClient.InitializePlatform();
								// The vendor is read again for the key and for the log message,
								// after InitializePlatform has run.
								this.platformClients[platformClient.GetPlatformVendor().vendor_id] = platformClient;
								DataStatics.LogMessage(string.Format("Loaded '{0}, {1}'.", platformClient.GetPlatformVendor().vendor_id, platformClient.GetPlatformVendor().name));
							}
						}
					} catch(Exception exception) {
						DataStatics.LogException(exception);
					}
				}
			}
		}

		/// <summary>
		/// Also throws when the plugin for that vendor id existed but failed to load or initialize.
		/// </summary>
		public IPlatformClient GetPlatformClient(int vendor_id_platform) {
			if(!this.platformClients.ContainsKey(vendor_id_platform)) { throw new Exception(string.Format("Platform client library with id '{0}' was not properly initialized. Please check for incorrect files and try to restart.", vendor_id_platform)); }
			return this.platformClients[vendor_id_platform];
		}

		private void InitializeProducts() {
			foreach(string directory in DataStatics.GetDataDirectories()) {
				foreach(string file in Directory.GetFiles(directory, "LorvoNo.Licensing.Products*.xml")) {
					try {
						DataStatics.LogMessage(string.Format("Initializing '{0}'.", file));
						// Product files are read as UTF-16 text (Encoding.Unicode) holding a list
						// of ProductData.
						List<ProductData> productDatas = DataStatics.ImportData<List<ProductData>>(File.ReadAllText(file, System.Text.Encoding.Unicode));
						foreach(ProductData productData in productDatas) {
							if(productData == null || productData.ProductVendorOwner == null || productData.ProductVendorPlatform == null) { DataStatics.LogMessage("Skip."); continue; }
							// Called only for its exception: a product whose platform plugin is
							// missing throws, and the per-file catch then drops this entry and
							// every later entry in the same file.
							this.GetPlatformClient(productData.vendor_id_platform);
							// Runs before the product is stored, so if verification throws, the
							// product is never registered.
							CryptographyPublic.VerifyProductData(productData);
							this.products[productData.hash] = productData;
							DataStatics.LogMessage(string.Format("Loaded '{0}'.", productData.hash));
						}
					} catch(Exception exception) {
						DataStatics.LogException(exception);
					}
				}
			}
		}

		public List<ProductData> GetProductList() {
			// Returns a new list, so changing it does not affect the registered products.
			return new List<ProductData>(this.products.Values);
		}

		public ProductData GetProduct(string productHash) {
			if(!this.products.ContainsKey(productHash)) { throw new Exception(string.Format("Product data file with hash '{0}' was not properly initialized. Please check for incorrect files and try to restart.", productHash)); }
			return this.products[productHash];
		}

		public CustomerData GetCustomer(string productHash) {
			ProductData productData = this.GetProduct(productHash);
			IPlatformClient platformClient = this.GetPlatformClient(productData.vendor_id_platform);
			return platformClient.GetCustomer();
		}

		/// <summary>
		/// Starts from the locally saved license and contacts the service only when the flags below
		/// allow it; registration is attempted only after an online fetch returned nothing.
		/// </summary>
		public LicenseData GetLicense(string productHash, bool allowOnline, bool forceOnline, bool allowRegister) {
			ProductData productData = this.GetProduct(productHash);
			IPlatformClient platformClient = this.GetPlatformClient(productData.vendor_id_platform);
			CustomerData customerData = platformClient.GetCustomer();
			LicenseData licenseData = platformClient.LoadLicense(productData.product_id);
			// Example: allowOnline true, forceOnline false, stored nextCheckDate yesterday, so the
			// service is asked. If the fetch returns null and allowRegister is set for a paid
			// product or one that allows trials, a registration is tried instead.
			if(forceOnline || (allowOnline && (licenseData == null || licenseData.nextCheckDate <= DateTime.Now))) {
				using(ServiceRef.LicensingServiceClient client = new ServiceRef.LicensingServiceClient()) {
					licenseData = client.FetchLicense(productData.vendor_id_platform, customerData.identifier1, customerData.identifier2, customerData.identifier3, productData.product_id, true);
					if(licenseData == null && allowRegister && (productData.type == LicenseData.ELicenseType.Paid || productData.allowTrial)) {
						licenseData = client.RegisterLicense(customerData, productData.product_id);					
					}
					// A null result is not saved, but it still replaces the local license in the
					// value returned.
					if(licenseData != null) {
						platformClient.SaveLicense(productData.product_id, licenseData);
					}
				}				
			}
			return licenseData;
		}

		/// <summary>
		/// Refreshes online when due but never registers. It returns nothing, so callers learn the
		/// outcome only through what DataStatics.CheckLicense does, such as throwing.
		/// </summary>
		public void CheckLicense(int productId, string productHash) {
			ProductData productData = this.GetProduct(productHash);
			CustomerData customerData = this.GetPlatformClient(productData.vendor_id_platform).GetCustomer();
			LicenseData licenseData = this.GetLicense(productHash, true, false, false);
			DataStatics.CheckLicense(productData, customerData, licenseData, true, productId);
		}

		/// <summary>
		/// Like CheckLicense, but online access is up to the caller and the license is returned. A
		/// LicenseRevalidationException is swallowed when allowLicenseRevalidationException is
		/// true; other exceptions propagate.
		/// </summary>
		public LicenseData CheckGetLicense(int productId, string productHash, bool allowOnline, bool allowLicenseRevalidationException) {
			ProductData productData = this.GetProduct(productHash);
			CustomerData customerData = this.GetPlatformClient(productData.vendor_id_platform).GetCustomer();
			LicenseData licenseData = this.GetLicense(productHash, allowOnline, false, false);
			try {
				DataStatics.CheckLicense(productData, customerData, licenseData, true, productId);
			} catch(LicenseRevalidationException) {
				if(!allowLicenseRevalidationException) { throw; }
			}
			return licenseData;
		}

		/// <summary>
		/// Goes straight to the service without reading the stored license, and the result is
		/// returned but not saved.
		/// </summary>
		public LicenseData RegisterLicense(string productHash) {
			ProductData productData = this.GetProduct(productHash);
			CustomerData customerData = this.GetPlatformClient(productData.vendor_id_platform).GetCustomer();
			LicenseData licenseData = null;
			using (ServiceRef.LicensingServiceClient client = new ServiceRef.LicensingServiceClient()) {
				licenseData = client.RegisterLicense(customerData, productData.product_id);
			}
			return licenseData;
		}

		public void ImportLicense(string productHash, string file) {
			ProductData productData = this.GetProduct(productHash);
			CustomerData customerData = this.GetPlatformClient(productData.vendor_id_platform).GetCustomer();
			LicenseData licenseData = null;
			try {
				// Any read or parse failure, including a null entry in the list, is reported as
				// the generic message below.
				List<LicenseData> licenseDatas = DataStatics.ImportData<List<LicenseData>>(File.ReadAllText(file, System.Text.Encoding.Unicode));
				foreach(LicenseData licenseData_ in licenseDatas) {
					// With several matches, the last one in the file wins.
					if(licenseData_.product_id == productData.product_id) {
						licenseData = licenseData_;
					}
				}
			} catch(Exception) {
				throw new Exception(string.Format("The file '{0}' does not contain licenses.", file));
			}
			if(licenseData == null) {
				throw new Exception(string.Format("The file '{0}' does not contain a license for {1}.", file, productData.name));
			}
			// The check runs before saving, so if it throws, the stored license stays unchanged.
			DataStatics.CheckLicense(productData, customerData, licenseData, true);
			this.GetPlatformClient(productData.vendor_id_platform).SaveLicense(productData.product_id, licenseData);
		}

		public void ExportLicense(string productHash, string file) {
			List<LicenseData> licenseDatas = new List<LicenseData>();
			// Uses only the stored license, never the service; with none stored, the exported list
			// holds a single null entry.
			licenseDatas.Add(this.GetLicense(productHash, false, false, false));
			File.WriteAllText(file, DataStatics.ExportData<List<LicenseData>>(licenseDatas), System.Text.Encoding.Unicode);
		}

		public void LaunchManager() {
			try {
				// Runs the launch on a new single-threaded-apartment thread and blocks until that
				// thread finishes.
				Thread thread = new Thread(this.LaunchManagerThread);
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
				thread.Join();
			} catch(Exception exception) {
				throw new Exception("Failed to launch manager.", exception);
			}
		}

		private void LaunchManagerThread() {
			try {
				// Loads the manager executable from the directory GetMyDirectory returns and
				// invokes its public static LaunchManager with no arguments.
				Assembly assembly = Assembly.LoadFrom(Path.Combine(DataStatics.GetMyDirectory(), "LorvoNo.Licensing.Manager.exe"));
				Type type = assembly.GetType("LorvoNo.Licensing.Manager.ManagerLauncher");
				type.InvokeMember("LaunchManager", BindingFlags.Public | BindingFlags.Static | BindingFlags.InvokeMethod, null, null, null);
			} catch(Exception exception) {
				throw new Exception("Failed to launch manager.", exception);
			}
		}
	}
}
