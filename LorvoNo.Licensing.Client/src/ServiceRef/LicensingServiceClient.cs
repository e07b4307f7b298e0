namespace LorvoNo.Licensing.Client.ServiceRef {
	using System.CodeDom.Compiler;
	using System.ServiceModel;
	using System.ServiceModel.Channels;
	using System.Diagnostics;
	using LorvoNo.Licensing.Data;

	[DebuggerStepThrough]
	[GeneratedCode("System.ServiceModel", "4.0.0.0")]	
	public class LicensingServiceClient : ClientBase<ILicensingService>, ILicensingService {

		public LicensingServiceClient() {
		}

		public LicensingServiceClient(string endpointConfigurationName) : 
				base(endpointConfigurationName) {
		}

		public LicensingServiceClient(string endpointConfigurationName, string remoteAddress) : 
				base(endpointConfigurationName, remoteAddress) {
		}

		public LicensingServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
				base(endpointConfigurationName, remoteAddress) {
		}

		public LicensingServiceClient(Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
				base(binding, remoteAddress) {
		}

		public LicenseData RegisterLicense(CustomerData customerData, int product_id) {
			return base.Channel.RegisterLicense(customerData, product_id);
		}

		public LicenseData FetchLicense(int vendor_id_platform, string identifier1, string identifier2, string identifier3, int product_id, bool official) {
			return base.Channel.FetchLicense(vendor_id_platform, identifier1, identifier2, identifier3, product_id, official);
		}

		public VendorData FetchVendor(int vendor_id) {
			return base.Channel.FetchVendor(vendor_id);
		}

		public CustomerData RegisterCustomer(CustomerData customerData) {
			return base.Channel.RegisterCustomer(customerData);
		}

		public CustomerData FetchCustomer(int vendor_id_platform, string identifier1, string identifier2, string identifier3) {
			return base.Channel.FetchCustomer(vendor_id_platform, identifier1, identifier2, identifier3);
		}

		public CustomerData FetchCustomerLite(int vendor_id_platform, string identifier1, string identifier2, string identifier3) {
			return base.Channel.FetchCustomerLite(vendor_id_platform, identifier1, identifier2, identifier3);
		}

		public ProductData FetchProduct(int product_id) {
			return base.Channel.FetchProduct(product_id);
		}

		public string FetchProductsXML(int[] product_ids) {
			return base.Channel.FetchProductsXML(product_ids);
		}

		public ReviewData RegisterReview(CustomerData customerData, ReviewData reviewData) {
			return base.Channel.RegisterReview(customerData, reviewData);
		}
	}
}
