namespace LorvoNo.Licensing.Client.ServiceRef {
	using System;
	using System.CodeDom.Compiler;
	using System.ServiceModel;
	using LorvoNo.Licensing.Data;

	[GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[ServiceContract(ConfigurationName="ServiceRef.ILicensingService")]
	public interface ILicensingService {

		[OperationContract(Action = "http://tempuri.org/ILicensingService/RegisterLicense", ReplyAction = "http://tempuri.org/ILicensingService/RegisterLicenseResponse")]
		LicenseData RegisterLicense(CustomerData customerData, int product_id);

		[OperationContract(Action = "http://tempuri.org/ILicensingService/FetchLicense", ReplyAction = "http://tempuri.org/ILicensingService/FetchLicenseResponse")]
		LicenseData FetchLicense(int vendor_id_platform, string identifier1, string identifier2, string identifier3, int product_id, bool official);

		[OperationContract(Action = "http://tempuri.org/ILicensingService/FetchVendor", ReplyAction = "http://tempuri.org/ILicensingService/FetchVendorResponse")]
		VendorData FetchVendor(int vendor_id);

		[OperationContract(Action = "http://tempuri.org/ILicensingService/RegisterCustomer", ReplyAction = "http://tempuri.org/ILicensingService/RegisterCustomerResponse")]
		CustomerData RegisterCustomer(CustomerData customerData);

		[OperationContract(Action = "http://tempuri.org/ILicensingService/FetchCustomer", ReplyAction = "http://tempuri.org/ILicensingService/FetchCustomerResponse")]
		CustomerData FetchCustomer(int vendor_id_platform, string identifier1, string identifier2, string identifier3);

		[OperationContract(Action = "http://tempuri.org/ILicensingService/FetchCustomerLite", ReplyAction = "http://tempuri.org/ILicensingService/FetchCustomerLiteResponse")]
		CustomerData FetchCustomerLite(int vendor_id_platform, string identifier1, string identifier2, string identifier3);

		[OperationContract(Action = "http://tempuri.org/ILicensingService/FetchProduct", ReplyAction = "http://tempuri.org/ILicensingService/FetchProductResponse")]
		ProductData FetchProduct(int product_id);

		[OperationContract(Action = "http://tempuri.org/ILicensingService/FetchProductsXML", ReplyAction = "http://tempuri.org/ILicensingService/FetchProductsXMLResponse")]
		string FetchProductsXML(int[] product_ids);

		[OperationContract(Action = "http://tempuri.org/ILicensingService/RegisterReview", ReplyAction = "http://tempuri.org/ILicensingService/RegisterReviewResponse")]
		ReviewData RegisterReview(CustomerData customerData, ReviewData reviewData);
	}
}
