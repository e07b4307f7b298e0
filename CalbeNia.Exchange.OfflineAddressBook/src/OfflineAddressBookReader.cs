/*
 * Downloads an Exchange offline address book over HTTP and maps its records to contacts.
 * ReadAddressBook fetches the OAB.xml index and picks the file named by its first Full element. It
 * downloads that file with the configured credentials or bearer token, and LzxUnpackHelper
 * decompresses it. GetContacts runs the decompressed stream through OfflineAddressBookParser and
 * builds an OfflineAddressBookContact from each bag that has a display name and an alias.
 * CopyStream is the chunked copy shared by the download and the unpacker's pipes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;

namespace CalbeNia.Exchange.OfflineAddressBook
{
    /// <summary>
    /// A reader for the Exchange OAB format
    /// </summary>
    public class OfflineAddressBookReader
    {
        private string _url;
        private string _username;
        private string _password;
        private string _domain;
        private string _token;
        private Action<string, string> _debugMessage;

        /// <summary>
        /// ApplyAuthentication uses these credentials whenever the username is not blank.
        /// </summary>
        public OfflineAddressBookReader(
            Action<string, string> debugMessage,
            string url,
            string username,
            string password,
            string domain)
        {
            _debugMessage = debugMessage;
            _url = url;
            _username = username;
            _password = password;
            _domain = domain;
        }

        /// <summary>The reader with no debug messages, as the converter (024) builds it.</summary>
        public OfflineAddressBookReader(string url, string username, string password, string domain)
            : this(null, url, username, password, domain)
        {
        }

        /// <summary>
        /// With this form the username stays null, so ApplyAuthentication falls through to the
        /// bearer header.
        /// </summary>
        public OfflineAddressBookReader(
            Action<string, string> debugMessage,
            string url,
            string token)
        {
            _debugMessage = debugMessage;
            _url = url;
            _token = token;
        }

        /// <summary>
        /// ReadAddressBook runs at call time, so downloading and unpacking happen before
        /// enumeration; only parsing is deferred.
        /// </summary>
        public IEnumerable<OfflineAddressBookContact> GetContacts()
        {
            return GetContacts(ReadAddressBook());
        }

        public IEnumerable<OfflineAddressBookContact> GetContacts(Stream input)
        {
            OfflineAddressBookParser parser = new OfflineAddressBookParser(input);
            foreach (OfflineAddressBookBag bag in parser.Parse())
            {
                // Filter in only user records
                string displayName;
                // Each lookup leaves null when the id is absent, and a value stored as a different
                // type throws InvalidCastException.
                bag.TryGetValue<string>(0x3001, out displayName);

                string lastName;
                bag.TryGetValue<string>(0x3a11, out lastName);

                string firstName;
                bag.TryGetValue<string>(0x3a06, out firstName);

                string middleName;
                bag.TryGetValue<string>(0x3a44, out middleName);

                string alias;
                bag.TryGetValue<string>(0x39fe, out alias);

                string account;
                bag.TryGetValue<string>(0x3003, out account);

                string[] arrAccount;
                bag.TryGetValue<string[]>(0x800f, out arrAccount);

                // Skip, if missing a primary email address
                if (String.IsNullOrEmpty(displayName) || String.IsNullOrEmpty(alias))
                    continue;

                // The alias fills both AccountName and Email.
                yield return new OfflineAddressBookContact()
                {
                    TotalRecords = bag.TotalRecords,
                    DisplayName = displayName,
                    FirstName = firstName,
                    LastName = lastName,
                    MiddleName = middleName,
                    ExchangeAccount = account,
                    AccountName = alias,
                    Email = alias,
                    ExchangeAccountAliases = arrAccount,
                };
            }
        }

        private void DebugMessage(string type, string message)
        {
            if (_debugMessage != null)
                _debugMessage(type, message);
        }

        private void ApplyAuthentication(HttpWebRequest request)
        {
            // The username wins. The token is used only when the username is blank, and with
            // neither the request is refused with an exception.
            if (!String.IsNullOrWhiteSpace(_username))
            {
                request.Credentials = new NetworkCredential(_username, _password, _domain);
                request.PreAuthenticate = true;
            }
            else if (!String.IsNullOrWhiteSpace(_token))
            {
                request.Headers.Add(
                    "Authorization",
                    String.Format("Bearer {0}", _token)
                    );
            }
            else
            {
                throw new ArgumentNullException("No username or OAuth token supplied for OfflineAddressBookReader");
            }
        }

        public Stream ReadAddressBook()
        {
            // Strip /OAB.xml, so we have the base url (if at all included)
            string target = _url;
            // Normalises the base, so both 'a/b/oab.xml' and 'a/b/' become 'a/b' and the index is
            // requested as base + '/OAB.xml'.
            if (target.EndsWith("/oab.xml", StringComparison.OrdinalIgnoreCase))
                target = target.Substring(0, target.Length - "/oab.xml".Length);
            if (target.EndsWith("/"))
                target = target.Substring(0, target.Length - 1);

            // Request the index
            HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(target + "/OAB.xml");
            ApplyAuthentication(webRequest);
            var webResponse = (HttpWebResponse)webRequest.GetResponse();
            DebugMessage("ReadAddressBook", "Response code: " + webResponse.StatusCode);
            // Any status other than 200 stops here.
            if (webResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new ApplicationException("Unable to load Offline Address Book, are credentials correct? Status: " + webResponse.StatusCode);
            }

            // Parse the index
            var xmlDoc = new XmlDocument();
            // With no resolver, loading the index cannot pull in external DTDs or entities.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(webResponse.GetResponseStream());
            webResponse.Close();

            // Extract the first best set
            string best = null;
            try
            {
                // Takes the first Full element anywhere in the index. With none, the null node
                // throws, which is logged and leaves best null for the check below.
                best = xmlDoc.SelectSingleNode("//Full").InnerText.Trim();
            }
            catch (Exception ex)
            {
                DebugMessage("ReadAddressBook", "Oops cannot locate full addressbook: " + ex.ToString());
            }

            if (string.IsNullOrEmpty(best))
            {
                throw new ApplicationException("No full Offline Address Book set available. Please use the management console to update the offline address (or Update-OfflineAddressBook PowerShell cmdlet)");
            }

            // Request the data
            webRequest = (HttpWebRequest)HttpWebRequest.Create(target + "/" + best);
            // The Full element's text is used as a file name relative to the same base.
            ApplyAuthentication(webRequest);
            webResponse = (HttpWebResponse)webRequest.GetResponse();
            if (webResponse.StatusCode != HttpStatusCode.OK)
            {
                throw new ApplicationException("Unable to load Offline Address Book, are credentials correct? Status: " + webResponse.StatusCode);
            }

            // The whole download is buffered in memory and rewound before its length is checked
            // and it is passed on.
            MemoryStream compressedData = new MemoryStream();
            CopyStream(webResponse.GetResponseStream(), compressedData);
            webResponse.Close();
            compressedData.Position = 0;
            // An empty body is reported as an empty book rather than sent to the unpacker.
            if(compressedData.Length > 0)
            {
                return LzxUnpackHelper.Unpack(_debugMessage, compressedData);
            }
            throw new ApplicationException("No full Offline Address Book set available. Offline Address Book seems to be empty.");
        }

        /// <summary>
        /// Copies in 4096-byte chunks until Read returns 0. Neither stream is closed or rewound, so
        /// callers reset Position themselves, as ReadAddressBook and Unpack do.
        /// </summary>
        public static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[4096];
            int count;

            while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, count);
            }
        }
    }
}
