/*
 * Tests the licensing client's refusal paths and its licence signature check. The first test uses
 * the public client and its log. The next two build a client through its non-public constructor,
 * set its product and parameter data by hand, and use its platform client for platform 2.
 * LicenceSignatureVerification hashes a licence the same way the verifier does, with Hash, and
 * reads each refusal through Refusal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using LorvoNo.Licensing.Client;
using LorvoNo.Licensing.Data;
using Xunit;

namespace LorvoNo.Licensing.Tests
{
    public class LicensingTests
    {
        /// <summary>
        /// ProductId forms the cached licence parameter name "L" + 146 and appears in the refusal
        /// texts. ProductHash is the key the client files the product under, and the argument of
        /// GetLicense and CheckLicense.
        /// </summary>
        const int ProductId = 146;
        const string ProductHash = "umzQMxjjusD4KBX7WSj8ND+Mx8Y=";

        /// <summary>028's CheckRegistration: the shipped products carry no vendor signature, so none loads and the check refuses.</summary>
        [Fact]
        public void CheckRegistrationIsRefusedAndTheReasonIsLogged()
        {
            // The log is deleted first so the assertions see only this run's lines. It is read
            // back as UTF-16 (Encoding.Unicode).
            string log = Path.Combine(DataStatics.GetMyDirectory(), "LorvoNo.Licensing.log");
            File.Delete(log);
            Exception e = Assert.ThrowsAny<Exception>(() => LicensingClient.GetClient().CheckLicense(ProductId, ProductHash));
            Assert.Contains("was not properly initialized", e.Message);
            string text = File.ReadAllText(log, Encoding.Unicode);
            Assert.Contains("Loaded '2, SuperOffice CRM'", text);
            Assert.Contains("The product data '146' is not signed.", text);
        }

        /// <summary>
        /// Begins behind the product-signature step (the product as the file gives it, unsigned) to follow GetLicense to the
        /// licence-server stand-in: it refuses FetchLicense and RegisterLicense, nothing is saved and the check ends at "no licence".
        /// </summary>
        [Fact]
        public void LicenceServerRefusalIsTheReason()
        {
            EnsureLicenceServer();
            // The non-public constructor gives a client built apart from the one GetClient
            // returns, so the products it holds can be set by hand.
            LicensingClient client = (LicensingClient)Activator.CreateInstance(typeof(LicensingClient), true);
            ProductData product = DataStatics.ImportData<List<ProductData>>(File.ReadAllText(Path.Combine(DataStatics.GetMyDirectory(), "LorvoNo.Licensing.Products.xml"), Encoding.Unicode))[0];
            ((Dictionary<string, ProductData>)typeof(LicensingClient).GetField("products", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client))[ProductHash] = product;
            IPlatformClient platform = client.GetPlatformClient(2);
            platform.SetParameter("MANUAL_OVERRIDE", new CustomerData { identifier1 = "0123456789", name = "Customer" });

            // Null means no licence came back. The parameter "L146" staying empty shows that
            // nothing was stored.
            Assert.Null(client.GetLicense(ProductHash, true, false, true));
            Assert.Null(platform.GetParameter("L" + ProductId));
            Exception e = Assert.ThrowsAny<Exception>(() => client.CheckLicense(ProductId, ProductHash));
            Assert.Equal("No valid license was found.", e.Message);
        }

        /// <summary>The service path: 014 hands the cached "L146" text in, the platform client reads the licence from it, and the check still verifies it.</summary>
        [Fact]
        public void CachedLicenceIsReadButItsSignatureIsChecked()
        {
            LicensingClient client = (LicensingClient)Activator.CreateInstance(typeof(LicensingClient), true);
            IPlatformClient platform = client.GetPlatformClient(2);
            platform.SetParameter("MANUAL_OVERRIDE", new CustomerData { identifier1 = "0123456789" });
            // The cached form is the licence exported to text and then compressed. LoadLicense
            // below has to undo both steps, which users1Amount 5 coming back confirms.
            platform.SetParameter("L" + ProductId, DataStatics.CompressText(DataStatics.ExportData(new LicenseData { product_id = ProductId, users1Amount = 5, type = LicenseData.ELicenseType.Paid })));

            LicenseData licence = platform.LoadLicense(ProductId);
            Assert.Equal(5, licence.users1Amount);
            // A product built here carries no signature, so CheckLicense refuses at the product
            // before it judges the licence, and puts the same text into licence.checkStatus.
            ProductData product = new ProductData { product_id = ProductId, hash = ProductHash };
            Exception e = Assert.ThrowsAny<Exception>(() => DataStatics.CheckLicense(product, platform.GetCustomer(), licence, true, ProductId));
            Assert.Equal("The product data '146' is not signed.", e.Message);
            Assert.Equal(e.Message, licence.checkStatus);
        }

        /// <summary>A licence passes only with its hash over its fields and the customer, signed by the vendor's key.</summary>
        [Fact]
        public void LicenceSignatureVerification()
        {
            CustomerData customer = new CustomerData { vendor_id_platform = 2, identifier1 = "0123456789" };
            LicenseData licence = new LicenseData { license_id = 7, product_id = ProductId, users1Amount = 5 };
            Assert.Equal("The license data '7' is not signed.", Refusal(licence, customer));

            // With a matching hash, the refusal moves on to the signature. The fresh 2048-bit key
            // below is not the vendor's, so a SignHash over the SHA-1 digest still fails
            // verification.
            licence.hash = Hash(licence, customer);
            using (RSACryptoServiceProvider own = new RSACryptoServiceProvider(2048))
                licence.sign = Convert.ToBase64String(own.SignHash(Convert.FromBase64String(licence.hash), CryptoConfig.MapNameToOID("SHA1")));
            Assert.Equal("The license data '7' does not carry a valid signature.", Refusal(licence, customer));

            // Changing a field after hashing, or the customer's identifier1, gives the hash
            // refusal instead of the signature one. So the hash covers both, and it is checked
            // first.
            licence.users1Amount = 1000;
            Assert.Equal("The license data '7' does not match its hash and has been modified.", Refusal(licence, customer));
            licence.users1Amount = 5;
            customer.identifier1 = "9876543210";
            Assert.Equal("The license data '7' does not match its hash and has been modified.", Refusal(licence, customer));
        }

        static string Refusal(LicenseData licence, CustomerData customer)
        {
            return Assert.ThrowsAny<Exception>(() => CryptographyPublic.VerifyLicenseData(licence, customer)).Message;
        }

        static string Hash(LicenseData licence, CustomerData customer)
        {
            // Builds the text the hash is taken over: the licence's field texts, then the
            // customer's platform id and three identifiers, joined with newlines. Null identifiers
            // join as empty, so this customer's part reads "2\n0123456789\n\n". Its UTF-16 bytes
            // are hashed with SHA-1 and returned as Base64.
            List<string> text = DataStatics.TextDataObject(licence);
            text.AddRange(new[] { customer.vendor_id_platform.ToString(), customer.identifier1, customer.identifier2, customer.identifier3 });
            using (SHA1 sha1 = SHA1.Create())
                return Convert.ToBase64String(sha1.ComputeHash(Encoding.Unicode.GetBytes(string.Join("\n", text))));
        }

        /// <summary>
        /// Holds the server this process started, so it is started at most once.
        /// </summary>
        static object server;

        /// <summary>build.sh starts the stand-in (stubs/LicenceServer/start.sh); run by hand, the test hosts it itself.</summary>
        static void EnsureLicenceServer()
        {
            // If a TCP connection succeeds, a server is already listening, as when build.sh
            // started it. A SocketException means none is, and other exceptions pass up.
            Uri address = LicenceServer.StandIn.Program.GetAddress();
            try { using (new TcpClient(address.Host, address.Port)) return; }
            catch (SocketException) { }
            if (server == null) server = LicenceServer.StandIn.Program.Start();
        }
    }
}
