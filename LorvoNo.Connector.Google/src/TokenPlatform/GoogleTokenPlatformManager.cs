using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System.Linq;
using System.IO;
using System.Configuration;

namespace LorvoNo.Connector.Google.TokenPlatform
{
    public class GoogleTokenPlatformManager
    {

        HttpClient _client;
        Uri _baseUrl; 

        public GoogleTokenPlatformManager()
        {
            _client = new HttpClient();
            _baseUrl = new Uri(ConfigurationManager.AppSettings["TokenPlatformUrl"]);
        }

        public Tuple<string, string> GenerateKeyPair()
        {
            // Key generating
            CspParameters csp = new CspParameters { ProviderType = 1 }; // PROV_RSA_FULL 
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024, csp) { PersistKeyInCsp = false };
            string publicKey = Convert.ToBase64String(rsa.ExportCspBlob(includePrivateParameters: false)); 
            string privateKey = Convert.ToBase64String(rsa.ExportCspBlob(includePrivateParameters: true));
            return new Tuple<string, string>(privateKey, publicKey); 
        }

        public Task<Registration> Register(Guid id, string publicKey)
        {            
            return _client.PostAsync(
                GetAction("register"), GetJsonContent(new { Id = id, PublicKey = publicKey })
            ).ContinueWith((response) => ReadJson<Registration>(response.Result).Result);
        }

        public Task<Client[]> GetClients(Guid id, string privateKey)
        {
            return _client.GetAsync(GetAction("clients", id.ToString()))
                .ContinueWith((response) => ReadJson<ClientBlob[]>(response.Result).Result)
                .ContinueWith((response) => response.Result.Select(
                    (blob) => ParseClient(privateKey, blob)).ToArray());
        }

        public Task<bool> Delete(Guid id)
        {
            return _client.GetAsync(GetAction("delete", id.ToString()))
                .ContinueWith((response) => ReadJson<OperationResult>(response.Result).Result.Success);
        }

        public Task<bool> DeleteClients(Guid id)
        {
            return _client.GetAsync(GetAction("deleteclients", id.ToString()))
                .ContinueWith((response) => ReadJson<OperationResult>(response.Result).Result.Success);
        }

        public Task<bool> Invites(Guid id, string from, string subject, string body, string[] attendees)
        {
            return _client.PostAsync(
                GetAction("invite"), GetJsonContent(new { Id = id, From=from, Subject=subject, Body=body, Attendees=attendees})
            ).ContinueWith((response) => ReadJson<OperationResult>(response.Result).Result.Success);
        }

        public Task<bool> ReAuthenticate(Guid id, string from, string subject, string body, string[] attendees)
        {
            return _client.PostAsync(
                GetAction("reauthenticate"), GetJsonContent(new { Id = id, From = from, Subject = subject, Body = body, Attendees = attendees })
            ).ContinueWith((response) => ReadJson<OperationResult>(response.Result).Result.Success);
        }

        public string GetRegistrationLink(string code)
        {
            return new Uri(_baseUrl, string.Format("/register/{0}",code ?? string.Empty)).ToString();
        }

        public string GetRegistrationLinkDirect()
        {
            return new Uri(_baseUrl, string.Format("/")).ToString();
        }

        

        private Client ParseClient(string privateKey, ClientBlob blob)
        {
            string payloadToDecrypt = blob.Blob ?? string.Empty;

            JObject jObject = null;

            if (payloadToDecrypt.StartsWith("{"))
            {
                jObject = JObject.Parse(payloadToDecrypt);
            }
            else
            {
                jObject = JObject.Parse(Decrypt(privateKey, payloadToDecrypt));
            }

            return new Client()
            {
                Id = jObject["Id"].ToString(),
                Email = jObject["Email"].ToString(),
                Name =  jObject["Name"].ToString(),
                Created = DateTimeOffset.Parse(blob.Created),
                RefreshToken = jObject["Token"].ToString()
            };
        }

        // Placeholder: must hold the 64-byte salt shared with the token platform.
        private static byte[] _salt = new byte[64];

        public static string Decrypt(string privateKey, string cryptedBlob)
        {
            var blobParts = cryptedBlob.Split(',');

            CspParameters csp = new CspParameters { ProviderType = 1 }; // PROV_RSA_FULL
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(csp);
            rsa.ImportCspBlob(Convert.FromBase64String(privateKey));

            byte[] cryptSalt = rsa.Decrypt(Convert.FromBase64String(blobParts[0]), false);
            string sharedSecret = Encoding.UTF8.GetString(cryptSalt, 0, cryptSalt.Length);

            return DecryptStringAES(blobParts[1], sharedSecret);
        }

        public static string DecryptStringAES(string cipherText, string sharedSecret)
        {
            RijndaelManaged aesAlg = null;
            string plaintext = null;

            try
            {
                Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(sharedSecret, _salt);

                using (MemoryStream msDecrypt = new MemoryStream(Convert.FromBase64String(cipherText)))
                {
                    aesAlg = new RijndaelManaged();
                    aesAlg.Key = key.GetBytes(aesAlg.KeySize / 8);
                    aesAlg.IV = ReadByteArray(msDecrypt);

                    ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
            finally
            {
                if (aesAlg != null)
                    aesAlg.Clear();
            }

            return plaintext;

        }

        private static byte[] ReadByteArray(Stream s)
        {
            byte[] rawLength = new byte[sizeof(int)];
            if (s.Read(rawLength, 0, rawLength.Length) != rawLength.Length)
            {
                throw new SystemException("Stream did not contain properly formatted byte array");
            }

            byte[] buffer = new byte[BitConverter.ToInt32(rawLength, 0)];
            if (s.Read(buffer, 0, buffer.Length) != buffer.Length)
            {
                throw new SystemException("Did not read byte array properly");
            }

            return buffer;
        }

        private Task<T> ReadJson<T>(HttpResponseMessage message)
        {
            message.EnsureSuccessStatusCode();

            var settings = new JsonSerializerSettings();
            settings.ContractResolver = new CamelCasePropertyNamesContractResolver();

            return message.Content.ReadAsStringAsync()
                .ContinueWith((content) => JsonConvert.DeserializeObject<T>(content.Result, settings));
        }

        private string GetAction(string action, string id = null)
        {
            return new Uri(_baseUrl, 
                string.Format("/api/synchronizer/{0}{1}",action, !string.IsNullOrWhiteSpace(id) ? "/" + id : "")).ToString(); 
        }

        private StringContent GetJsonContent<T>(T value)
        {
            var settings = new JsonSerializerSettings();
            settings.ContractResolver = new CamelCasePropertyNamesContractResolver();

            return new StringContent( 
                JsonConvert.SerializeObject(value, Formatting.None, settings), Encoding.UTF8, "application/json");
        }

        public class Registration
        {
            public string Tag { get; set; }
            public string Created { get; set; }
            public string Updated { get; set; }
        }

        public class ClientBlob
        {
            public Guid Id { get; set; }
            public string Blob { get; set; }
            public string Created { get; set; }
        }

        public class Client
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string Email { get; set; }
            public string RefreshToken { get; set; }
            public DateTimeOffset Created { get; set; }
        }

        public class OperationResult
        {
            public bool Success { get; set; }
        }
    }
}
