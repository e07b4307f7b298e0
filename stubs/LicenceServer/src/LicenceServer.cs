// Stand-in for the licence server: serves the ILicensingService contract of 025's ServiceRef over basicHttpBinding on the
// address that the client endpoint names (127.0.0.1, port set in LorvoNo.Licensing.Client.endpoint.config) and refuses every
// call: no licence, customer, vendor, product or review is known here, so each operation answers null and logs the refusal.
using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Threading;
using LorvoNo.Licensing.Client.ServiceRef;
using LorvoNo.Licensing.Data;

namespace LicenceServer.StandIn
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class RefusingLicensingService : ILicensingService
    {
        static T Refuse<T>(string operation, params object[] args) where T : class
        {
            Console.WriteLine("{0:u} refused {1}({2})", DateTime.Now, operation, string.Join(", ", args));
            return null;
        }

        public LicenseData RegisterLicense(CustomerData customerData, int product_id) { return Refuse<LicenseData>("RegisterLicense", customerData == null ? null : customerData.identifier1, product_id); }
        public LicenseData FetchLicense(int vendor_id_platform, string identifier1, string identifier2, string identifier3, int product_id, bool official) { return Refuse<LicenseData>("FetchLicense", vendor_id_platform, identifier1, product_id); }
        public VendorData FetchVendor(int vendor_id) { return Refuse<VendorData>("FetchVendor", vendor_id); }
        public CustomerData RegisterCustomer(CustomerData customerData) { return Refuse<CustomerData>("RegisterCustomer", customerData == null ? null : customerData.identifier1); }
        public CustomerData FetchCustomer(int vendor_id_platform, string identifier1, string identifier2, string identifier3) { return Refuse<CustomerData>("FetchCustomer", vendor_id_platform, identifier1); }
        public CustomerData FetchCustomerLite(int vendor_id_platform, string identifier1, string identifier2, string identifier3) { return Refuse<CustomerData>("FetchCustomerLite", vendor_id_platform, identifier1); }
        public ProductData FetchProduct(int product_id) { return Refuse<ProductData>("FetchProduct", product_id); }
        public string FetchProductsXML(int[] product_ids) { return Refuse<string>("FetchProductsXML", product_ids == null ? 0 : product_ids.Length); }
        public ReviewData RegisterReview(CustomerData customerData, ReviewData reviewData) { return Refuse<ReviewData>("RegisterReview", customerData == null ? null : customerData.identifier1); }
    }

    public static class Program
    {
        /// <summary>The address of the client endpoint for ServiceRef.ILicensingService in this program's configuration.</summary>
        public static Uri GetAddress()
        {
            ClientSection client = (ClientSection)ConfigurationManager.GetSection("system.serviceModel/client");
            foreach (ChannelEndpointElement endpoint in client.Endpoints)
                if (endpoint.Contract == "ServiceRef.ILicensingService") return endpoint.Address;
            throw new ConfigurationErrorsException("No client endpoint for ServiceRef.ILicensingService is configured.");
        }

        public static ServiceHost Start()
        {
            ServiceHost host = new ServiceHost(new RefusingLicensingService());
            host.AddServiceEndpoint(typeof(ILicensingService), new BasicHttpBinding() { HostNameComparisonMode = HostNameComparisonMode.Exact }, GetAddress());
            host.Open();
            return host;
        }

        public static void Main()
        {
            ServiceHost host = Start();
            Console.WriteLine("Licence-server stand-in on {0}: every call is refused.", GetAddress());
            new ManualResetEvent(false).WaitOne();
        }
    }
}
