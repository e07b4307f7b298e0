/*
 * Connects to Exchange Web Services using one configuration, and offers a connection test,
 * autodiscovery, version probing and user listing on top of that connection. CreateService builds
 * every ExchangeService here, for the session's own wrapper, for each wrapper from OpenUserSession
 * and for TestConnection. Each new service therefore reads the current configuration and the
 * shared minimum request version. Logon probes the server and clears that version for servers
 * newer than 2007, and TestConnection sets it back. AutoDiscover writes each URL it tries into the
 * configuration before testing it. Users come either lazily from the Offline Address Book or
 * eagerly from the Contacts folder.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using Microsoft.Exchange.WebServices.Data;
using LorvoNo.Connector;
using CalbeNia.Exchange.OfflineAddressBook;

namespace LorvoNo.Exchange.Synchronizer.Converter.Engine.Mapper
{
    public class ExchangeWebServiceSession
    {
        /// <summary>
        /// AutoDiscover writes Url and AutoDiscover into this object, so every service created
        /// afterwards uses those changed values.
        /// </summary>
        protected ExchangeWebServiceConfiguration _configuration;
        protected ExchangeWebServiceWrapper _service;

        /// <summary>
        /// Is the account on an exchange server &lt; 2010
        /// </summary>
        public bool IsExchange2007Server { get; set; }

        public ExchangeWebServiceWrapper Service { get { return _service; } }

        public event EventHandler<UnhandledExceptionEventArgs> FatalError;

        /// <summary>
        /// Shared by every service CreateService builds, including impersonated user sessions. Null
        /// means the parameterless ExchangeService constructor is used instead of a fixed version.
        /// </summary>
        protected ExchangeVersion? _minimumRequestVersion = ExchangeVersion.Exchange2007_SP1;

        public ExchangeWebServiceSession(ExchangeWebServiceConfiguration configuration)
        {
            _configuration = configuration;

            // The factory ignores its wrapper argument and calls CreateService, so a service it
            // builds later picks up any version or configuration change made before then.
            _service = new ExchangeWebServiceWrapper(this, wrapper => CreateService(), configuration.UseDelegation, configuration.AccountEmailAddress);
        }

        /// <summary>
        /// With invalid certificates allowed, a certificate with errors is accepted only on a request to
        /// the server this configuration names (its URL or its Offline Address Book URL); every other
        /// connection of the process keeps the normal check.
        /// </summary>
        private bool IsValidOrFromConfiguredServer(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // A sender that is not a WebRequest has no host to compare, so a certificate with
            // errors is refused. The host comparison ignores case and port, and a configured URL
            // that does not parse is skipped.
            WebRequest request = sender as WebRequest;
            Uri url;
            return errors == SslPolicyErrors.None || (request != null
                && ((Uri.TryCreate(_configuration.Url, UriKind.Absolute, out url) && string.Equals(url.Host, request.RequestUri.Host, StringComparison.OrdinalIgnoreCase))
                    || (Uri.TryCreate(_configuration.OabUrl, UriKind.Absolute, out url) && string.Equals(url.Host, request.RequestUri.Host, StringComparison.OrdinalIgnoreCase))));
        }

        private ExchangeService CreateService()
        {
            // ServicePointManager is static, so this callback applies to the whole process and
            // replaces any callback set before it. Each call of CreateService assigns it again.
            if (_configuration.AllowInvalidSSLCertificates)
            {
                Logger.Log(Logger.Level.Info, "Overriding security settings: Allowing invalid SSL certificates!");
                ServicePointManager.ServerCertificateValidationCallback = IsValidOrFromConfiguredServer;
            }

            ExchangeService result = null;
            // For example, after Logon has found a 2010 or later server the field is null, and the
            // service requests the library's default version instead of 2007 SP1.
            if (!_minimumRequestVersion.HasValue)
            {
                result = new ExchangeService();
            }
            else
            {
                result = new ExchangeService(_minimumRequestVersion.Value);
            }

            if (_configuration.AutoDiscover)
            {
                // Autodiscovery needs an address to look up. Without one the request is refused
                // here, before any network call.
                if (string.IsNullOrEmpty(_configuration.AccountEmailAddress))
                {
                    throw new ArgumentException("Auto discovering can only be used when the email address of the Exchange account is provided", "AccountEmailAddress");
                }

                // Redirections are followed only to absolute https URLs, as checked by
                // IsHttpsRedirectionUrl.
                result.AutodiscoverUrl(_configuration.AccountEmailAddress, IsHttpsRedirectionUrl);
            }
            else
            {
                result.Url = new Uri(_configuration.Url);
            }

            // With an empty user name no credentials are assigned here.
            if (!string.IsNullOrEmpty(_configuration.UserName))
            {
                result.Credentials = new WebCredentials(_configuration.UserName, _configuration.Password, _configuration.Domain);
            }

            return result;
        }

        /// <summary>
        /// Run test to determine Exchange version
        /// </summary>
        public void Logon()
        {

            Service.DoOnce(service =>
            {
                // A one-item folder search is a cheap request whose reply fills ServerInfo, which
                // is read on the next lines.
                service.FindFolders(WellKnownFolderName.Inbox, new FolderView(1, 0));
                Logger.Log(Logger.Level.Info, "Exchange Server Version: " + service.ServerInfo.VersionString);

                // Exchange 2007 reports major version 8, and later releases report higher numbers.
                // So only 8 or below keeps the 2007 SP1 request version.
                this.IsExchange2007Server = service.ServerInfo.MajorVersion <= 8;

                if (!this.IsExchange2007Server)
                {
                    // Clearing the version only affects services built after this point, which is
                    // why the wrapper is reset right after.
                    _minimumRequestVersion = null;
                    Service.Reset();
                }
            });
        }

        protected void ResetRequestedVersion()
        {
            // Restores the value the field starts with, so the next service is built for 2007 SP1
            // again.
            _minimumRequestVersion = ExchangeVersion.Exchange2007_SP1;
        }

        public string TestConnection()
        {
            // The test always runs with the 2007 SP1 request version. The field stays at that
            // value afterwards, until a later Logon clears it again.
            ResetRequestedVersion();

            var service = CreateService();
            service.FindFolders(WellKnownFolderName.Inbox, new FolderView(1, 0));
            // Success is reported as an empty string. Any failure surfaces as an exception from
            // CreateService or FindFolders.
            return string.Empty;
        }

        public void InitializeRoot()
        {
        }

        public ExchangeWebServiceWrapper OpenUserSession(string accountName, byte[] accountId)
        {
            return new ExchangeWebServiceWrapper(this, w =>
            {
                var service = CreateService();
                // Under delegation the account is passed to the wrapper instead. Without
                // delegation each request runs as the account named by its SMTP address.
                if (!_configuration.UseDelegation)
                {
                    service.ImpersonatedUserId = new ImpersonatedUserId(ConnectingIdType.SmtpAddress, accountName);
                }
                return service;
            }, _configuration.UseDelegation, accountName);
        }

        /// <summary>
        /// This is an iterator, so the OabUrl check, the exception and the reader are deferred
        /// until enumeration begins, not when the method is called.
        /// </summary>
        public IEnumerable<ExchangeUserDetails> GetAllUsersOfflineAddressBook(Action<double> progressCallback)
        {
            if (string.IsNullOrEmpty(_configuration.OabUrl))
            {
                throw new ApplicationException("Offline address book url is not filled!");
            }

            var reader = new OfflineAddressBookReader(_configuration.OabUrl , _configuration.UserName, _configuration.Password, _configuration.Domain);

            foreach (var contact in reader.GetContacts())
            {
                yield return new ExchangeUserDetails
                {
                    AccountName = contact.AccountName,
                    ExchangeAccount = contact.ExchangeAccount,
                    DisplayName = contact.DisplayName,
                    Email = contact.Email
                };
            }
        }

        /// <summary>
        /// The two branches differ in timing. The address-book sequence is lazy, while the Contacts
        /// branch runs its whole query before returning.
        /// </summary>
        public IEnumerable<ExchangeUserDetails> GetAllUsers(bool useOfflineAddressBook, Action<double> progressCallback)
        {
            if (useOfflineAddressBook)
            {
                return GetAllUsersOfflineAddressBook(progressCallback);
            }
            else
            {
                return GetAllUsersContact(progressCallback);
            }
        }

        public IEnumerable<ExchangeUserDetails> GetAllUsersContact(Action<double> progressCallback)
        {
            // The whole contact walk and the owner lookup run inside one DoOnce delegate, and the
            // finished list is returned as the result.
            return Service.DoOnce<List<ExchangeUserDetails>>(service =>
            {
                var result = new List<ExchangeUserDetails>();
                var folder = Folder.Bind(service, WellKnownFolderName.Contacts);

                // Initialize the contact item offset.
                int offset = 0;
                // Pages of 20 contacts are read. Only the id, display name, the three address
                // slots and one extended string property are fetched.
                var ivItemView = new ItemView(20, offset);
                ivItemView.PropertySet = new PropertySet(BasePropertySet.IdOnly);
                ivItemView.PropertySet.Add(ContactSchema.DisplayName);
                ivItemView.PropertySet.Add(ContactSchema.EmailAddress1);
                ivItemView.PropertySet.Add(ContactSchema.EmailAddress2);
                ivItemView.PropertySet.Add(ContactSchema.EmailAddress3);

                var extProp = new ExtendedPropertyDefinition(DefaultExtendedPropertySet.Address, 32900, MapiPropertyType.String);
                ivItemView.PropertySet.Add(extProp);

                // Find Contact items in the collection.
                FindItemsResults<Item> findResults = null;
                do
                {
                    findResults = folder.FindItems(ivItemView);
                    foreach (Contact contact in findResults)
                    {
                        string email = string.Empty;
                        // The extended property is used first, but only when it holds something
                        // with an "@". Otherwise the address slots are searched.
                        if (!contact.TryGetProperty(extProp, out email) || string.IsNullOrEmpty(email) || !email.Contains("@"))
                        {
                            email = string.Empty;
                            EmailAddressKey[] keys = { 
                                EmailAddressKey.EmailAddress1
                                , EmailAddressKey.EmailAddress2
                                , EmailAddressKey.EmailAddress3 
                            };

                            foreach (var key in keys)
                            {
                                EmailAddress mail;

                                // The empty-email test makes the first non-empty slot win. For
                                // example, with slot 1 missing and slot 2 holding a@b, slot 2 is
                                // taken and slot 3 is ignored.
                                if (contact.EmailAddresses.TryGetValue(key, out mail) && string.IsNullOrEmpty(email))
                                {
                                    email = mail.Address;
                                    // An address starting with "/" is not an SMTP address, so it
                                    // is resolved. The last SMTP mailbox among the resolutions
                                    // replaces it.
                                    if (!string.IsNullOrEmpty(email) && email.StartsWith("/"))
                                    {
                                        foreach (NameResolution nameResolution in service.ResolveName(email))
                                        {
                                            if (nameResolution.Mailbox.RoutingType == "SMTP")
                                            {
                                                email = nameResolution.Mailbox.Address;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Contacts with no usable address are dropped. Email, AccountName and
                        // ExchangeAccount all receive the same address.
                        if (!string.IsNullOrEmpty(email))
                        {
                            result.Add(new ExchangeUserDetails
                            {
                                DisplayName = contact.DisplayName,
                                Email = email,
                                AccountName = email,
                                ExchangeAccount = email,
                            });
                        }
                    }
                    if (progressCallback != null && findResults.TotalCount > 0)
                    {
                        // Progress is the next offset over the total. For example, 45 contacts
                        // give 20 / 45 ≈ 0.44 after the first page.
                        progressCallback((findResults.NextPageOffset ?? 0) / (double)findResults.TotalCount);
                    }

                    ivItemView.Offset = findResults.NextPageOffset ?? 0;
                } while (findResults.MoreAvailable);

                // Get the owner itself
                string username = _configuration.UserName;
                // A bare user name is completed with the configured domain. For example, user jdoe
                // in domain corp becomes jdoe@corp.
                if (!username.Contains("@"))
                {
                    username += "@" + _configuration.Domain;
                }

                // The owner is looked up in the directory only, and contact details are requested
                // so the display name can be filled.
                var resolveResult = service.ResolveName(username, ResolveNameSearchLocation.DirectoryOnly, true);
                if (resolveResult != null && resolveResult.Count > 0)
                {
                    string ownEmail = resolveResult[0].Mailbox.Address;
                    // The owner is added only when no listed address matches, ignoring case, so
                    // the owner never appears twice.
                    if (result.FindIndex(item =>
                        {
                            return string.Compare(item.Email, ownEmail, true) == 0;
                        }) < 0)
                    {
                        result.Add(new ExchangeUserDetails
                        {
                            DisplayName = resolveResult[0].Contact.DisplayName,
                            Email = ownEmail,
                            AccountName = ownEmail,
                            ExchangeAccount = ownEmail,
                        });
                    }
                }

                return result;
            });
        }

        public string[] AutoDiscover()
        {
            // As in CreateService, this replaces the process-wide certificate callback.
            if (_configuration.AllowInvalidSSLCertificates)
            {
                Logger.Log(Logger.Level.Info, "Overriding security settings: Allowing invalid SSL certificates!");
                ServicePointManager.ServerCertificateValidationCallback = IsValidOrFromConfiguredServer;
            }

            var autoDiscoverService = new Microsoft.Exchange.WebServices.Autodiscover.AutodiscoverService(ExchangeVersion.Exchange2007_SP1);
            autoDiscoverService.Credentials = new NetworkCredential(_configuration.UserName, _configuration.Password, _configuration.Domain);
            autoDiscoverService.RedirectionUrlValidationCallback = IsHttpsRedirectionUrl;

            if (!string.IsNullOrEmpty(_configuration.Url))
            {
                string url = _configuration.Url;
                // A Url ending in autodiscover gains "/Autodiscover.svc", and one ending in a
                // slash gains "Autodiscover.svc". Any other Url is used as given. Without a Url
                // the service locates the endpoint from the email address.
                if (url.EndsWith("autodiscover", StringComparison.OrdinalIgnoreCase))
                {
                    url += "/Autodiscover.svc";
                }
                else if (url.EndsWith("/"))
                {
                    url += "Autodiscover.svc";
                }
                autoDiscoverService.Url = new Uri(url);
            }

            // Ask for the internal and external EWS and Offline Address Book URLs
            var response = autoDiscoverService.GetUserSettings(
                _configuration.AccountEmailAddress,
                new Microsoft.Exchange.WebServices.Autodiscover.UserSettingName[]{
                    Microsoft.Exchange.WebServices.Autodiscover.UserSettingName.InternalEwsUrl,
                    Microsoft.Exchange.WebServices.Autodiscover.UserSettingName.ExternalEwsUrl,
                    Microsoft.Exchange.WebServices.Autodiscover.UserSettingName.InternalOABUrl,
                    Microsoft.Exchange.WebServices.Autodiscover.UserSettingName.ExternalOABUrl
            });

            // A missing or differently typed settings collection leaves the dictionary null, which
            // ends the lookup with an error.
            var dictionary = response.Settings as IDictionary<Microsoft.Exchange.WebServices.Autodiscover.UserSettingName, object>;
            if (dictionary == null)
            {
                throw new ApplicationException("Unable to locate internal or external EWS or Offline Addressbook URLS");
            }

            // Find the best url to use
            string internalEwsUrl = GetSetting(dictionary, Microsoft.Exchange.WebServices.Autodiscover.UserSettingName.InternalEwsUrl);
            string externalEwsUrl = GetSetting(dictionary, Microsoft.Exchange.WebServices.Autodiscover.UserSettingName.ExternalEwsUrl);
            string internalOabUrl = GetSetting(dictionary, Microsoft.Exchange.WebServices.Autodiscover.UserSettingName.InternalOABUrl);
            string externalOabUrl = GetSetting(dictionary, Microsoft.Exchange.WebServices.Autodiscover.UserSettingName.ExternalOABUrl);

            // Only the EWS URLs are required. The address book URLs may be empty, and in that case
            // an empty or null OAB URL is returned.
            if (string.IsNullOrEmpty(internalEwsUrl) && string.IsNullOrEmpty(externalEwsUrl))
            {
                throw new ApplicationException("Unable to locate internal or external Exchange Web Services URL via Autodiscover");
            }

            string resultUrl = string.Empty;
            string resultOabUrl = string.Empty;

            // Test internal URL
            if (!string.IsNullOrEmpty(internalEwsUrl))
            {
                try
                {
                    // TestConnection reads the URL from the configuration, so the URL under test
                    // is written there, and autodiscovery is turned off so the fixed URL is used.
                    _configuration.Url = internalEwsUrl;
                    _configuration.AutoDiscover = false;
                    TestConnection();

                    // We found a working URL: use it!
                    resultUrl = internalEwsUrl;
                    resultOabUrl = internalOabUrl;
                }
                catch (ServiceVersionException ex)
                {
                    Logger.Log(Logger.Level.Info, "Internal EWS: " + ex);
                    // A version error stops the search at once, because the external URL would
                    // reach the same server. Any other error falls through to the external URL.
                    throw new ApplicationException("Unsupported Exchange Server version, make sure you have installed the latest service packs: " + ex.Message);
                }
                catch (Exception ex)
                {
                    Logger.Log(Logger.Level.Info, "Internal EWS: " + ex);
                }
            }
            
            // Test external URL
            if (string.IsNullOrEmpty(resultUrl) && !string.IsNullOrEmpty(externalEwsUrl))
            {
                try
                {
                    _configuration.Url = externalEwsUrl;
                    _configuration.AutoDiscover = false;
                    TestConnection();
                    
                    // We found a working URL: use it!
                    resultUrl = externalEwsUrl;
                    resultOabUrl = externalOabUrl;
                }
                catch (ServiceVersionException ex)
                {
                    Logger.Log(Logger.Level.Info, "Internal EWS: " + ex);
                    throw new ApplicationException("Unsupported Exchange Server version, make sure you have installed the latest service packs: " + ex.Message);
                }
                catch (Exception ex)
                {
                    Logger.Log(Logger.Level.Info, "External EWS: " + ex);
                }
            }

            // Returns the EWS URL and its matching address book URL. Both stay empty when neither
            // connection test succeeded, and in that case the configuration keeps the last URL
            // tried.
            return new string[] { resultUrl, resultOabUrl };
        }

        private static bool IsHttpsRedirectionUrl(string redirectionUrl)
        {
            Uri redirectionUri;
            return Uri.TryCreate(redirectionUrl, UriKind.Absolute, out redirectionUri)
                && string.Equals(redirectionUri.Scheme, Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase);
        }

        protected string GetSetting(IDictionary<Microsoft.Exchange.WebServices.Autodiscover.UserSettingName, object> dictionary, Microsoft.Exchange.WebServices.Autodiscover.UserSettingName key)
        {
            object v;
            if (dictionary.TryGetValue(key, out v))
            {
                // A key that is present with a null value becomes an empty string, while a missing
                // key gives null. Callers test both with IsNullOrEmpty.
                return (v ?? string.Empty).ToString();
            }

            return null;
        }

        public void TestOfflineAddressBook()
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_configuration.Url + "/oab.xml");
            request.Credentials = new NetworkCredential(_configuration.UserName, _configuration.Password, _configuration.Domain);
            // HttpWebRequest throws on error status codes, so the check below only sees successful
            // replies other than 200.
            var response = (HttpWebResponse)request.GetResponse();

            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new ApplicationException("Unable to read Offline Address Book: " + response.StatusCode + ": " + response.StatusDescription);
            }
            response.Close();
        }

        public bool IsFatalException(Exception ex)
        {
            // Every exception is classed as non-fatal.
            return false;
        }

    }
}
