/*
 * Connects to Exchange Web Services for one configuration and hands out the pieces other code
 * works through: a shared service wrapper, the subscription manager built on it, per-user sessions
 * and user lists. Every ExchangeService is built by CreateService, which reads the current
 * requested version, time-zone settings, URL or autodiscovery, and credentials each time it runs.
 * Logon raises the requested version to match the server and resets the wrapper; TestConnection
 * and AutoDiscover lower it again and can rewrite the configuration's URL. Startup must come after
 * the FatalError handlers are attached, because it hooks the subscription manager's errors before
 * initializing it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using LorvoNo.Connector.Exchange.ExchangeWebServices.Common;
using LorvoNo.Connector.Exchange.ExchangeWebServices.Identification;
using LorvoNo.Connector.Exchange.ExchangeWebServices.Subscriptions;
using LorvoNo.Connector.Exchange.Proxy;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.Proxy.Identification;
using CalbeNia.Exchange.OfflineAddressBook;
using Microsoft.Exchange.WebServices.Autodiscover;
using Microsoft.Exchange.WebServices.Data;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Diagnostics;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices
{
    /// <summary>
    /// A session owns one configuration; the wrappers it creates call back into CreateService, so
    /// changes to the session's version field reach every service they create afterwards.
    /// </summary>
    public class ExchangeWebServiceSession : IExchangeSession
    {
        static ExchangeWebServiceSession()
        {
            try
            {
                // Looks for a file named skip.utc beside the running executable; any failure while
                // checking, such as no access to the main module, is swallowed and leaves UTC in
                // use.
                if (File.Exists(Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), @"skip.utc")))
                {
                    UseUtcTimeZone = false;
                }
            }
            catch
            {
            }
        }

        // Exchange 2007 doesn't have blocking subscriptions
        public bool IsExchange2007Server { get; set; }

        /// <summary>
        /// Static, so it applies to every session in the process; when true, services use UTC and
        /// both the configured and per-user time zones are ignored.
        /// </summary>
        private static bool UseUtcTimeZone = true;

        protected ExchangeWebServiceConfiguration _configuration;
        protected ExchangeWebServiceWrapper _service;
        protected SubscriptionManager _subscriptionManager;
        protected ExchangeWebServiceIdentityResolver _identityResolver = new ExchangeWebServiceIdentityResolver();

        /// <summary>
        /// Read on every CreateService call; it starts at 2007 SP1, Logon raises it, and
        /// ResetRequestedVersion lowers it back.
        /// </summary>
        protected ExchangeVersion? _minimumRequestVersion = ExchangeVersion.Exchange2007_SP1;

        private bool _invalidCertificatesLoaded = false;

        public ExchangeWebServiceWrapper Service
        {
            get { return _service; }
        }

        public SubscriptionManager SubscriptionManager
        {
            get { return _subscriptionManager; }
        }

        public IIdentityResolver Resolver
        {
            get { return _identityResolver; }
        }

        /// <summary>
        /// Taken from the configuration's custom time zone; when set it takes precedence over any
        /// per-user zone passed to CreateService.
        /// </summary>
        protected TimeZoneInfo _serverWideTimeZone = null;

        public ExchangeWebServiceSession(ExchangeWebServiceConfiguration configuration)
        {
            _configuration = configuration;
            _serverWideTimeZone = configuration.CustomTimeZone;

            // The wrapper gets a factory rather than a service, so it can build a new service when
            // it needs one, passing its own forced time zone.
            _service = new ExchangeWebServiceWrapper(this, delegate(ExchangeWebServiceWrapper wrapper)
            {
                return CreateService(wrapper.ForcedTimeZone);
            },
            configuration.UseDelegation,
            configuration.UseBackOffStrategy,
            configuration.AccountEmailAddress);

            // Subscription manager makes calls during configuration
            _subscriptionManager = new SubscriptionManager(_service);
        }

        /// <summary>
        /// Installs the certificate callback at most once per session, but ServicePointManager
        /// holds one callback for the whole process, so the last session to install it decides the
        /// check.
        /// </summary>
        private void EnsureAllowInvalidSSLCertificates()
        {
            if (_configuration.AllowInvalidSSLCertificates && !_invalidCertificatesLoaded)
            {
                Logger.Log(Logger.Level.Info, "Overriding security settings: Allowing invalid SSL certificates!");
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback
                (
                    delegate
                        (
                        Object s,
                        X509Certificate cert,
                        X509Chain chain,
                        SslPolicyErrors err
                        )
                    { return IsValidOrFromConfiguredServer(s, cert, chain, err); }
                );

                // Set only after the callback is in place; without the flag, each service creation
                // would assign the callback again.
                _invalidCertificatesLoaded = true;
            }

        }
        /// <summary>
        /// With invalid certificates allowed, a certificate with errors is accepted only on a request to
        /// the server this configuration names (its URL or its Offline Address Book URL); every other
        /// connection of the process keeps the normal check.
        /// </summary>
        private bool IsValidOrFromConfiguredServer(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // A sender that is not a WebRequest cannot be matched to a host, so only a certificate
            // with no errors passes.
            WebRequest request = sender as WebRequest;
            Uri url;
            // Only the host names are compared, case-insensitively; scheme, port and path are not,
            // and a configured URL that fails to parse matches nothing.
            return errors == SslPolicyErrors.None || (request != null
                && ((Uri.TryCreate(_configuration.Url, UriKind.Absolute, out url) && string.Equals(url.Host, request.RequestUri.Host, StringComparison.OrdinalIgnoreCase))
                    || (Uri.TryCreate(_configuration.OabUrl, UriKind.Absolute, out url) && string.Equals(url.Host, request.RequestUri.Host, StringComparison.OrdinalIgnoreCase))));
        }

        /// <summary>
        /// Each call builds a new service object; nothing here caches it, so callers such as the
        /// wrappers and TestConnection each get their own.
        /// </summary>
        private ExchangeService CreateService(TimeZoneInfo overrideTimeZoneInfo = null)
        {
            ExchangeService service = null;

            EnsureAllowInvalidSSLCertificates();

            // Example: with a custom server-wide zone set and a user's zone passed in, the custom
            // zone is used; with neither, the library's default zone applies.
            TimeZoneInfo tz = _serverWideTimeZone != null ? _serverWideTimeZone : overrideTimeZoneInfo;

            // A null version means no version is passed, and the service uses the library's own
            // default request version.
            if (!_minimumRequestVersion.HasValue)
            {
                if (UseUtcTimeZone)
                {
                    service = new ExchangeService(TimeZoneInfo.Utc);
                }
                else
                {
                    service = tz != null ? new ExchangeService(tz) : new ExchangeService();
                }
            }
            else
            {
                if (UseUtcTimeZone)
                {
                    service = new ExchangeService(_minimumRequestVersion.Value, TimeZoneInfo.Utc);
                }
                else
                {
                    service = tz != null ? new ExchangeService(_minimumRequestVersion.Value, tz) : new ExchangeService(_minimumRequestVersion.Value);
                }
            }

            // With autodiscovery the URL is looked up from the account address, and only HTTPS
            // redirections are followed; otherwise the configured URL is used and must parse as a
            // URI.
            if (_configuration.AutoDiscover)
            {
                if (string.IsNullOrEmpty(_configuration.AccountEmailAddress))
                {
                    throw new ArgumentException("Auto discovering can only be used when the email address of the Exchange account is provided",
                                                "AccountEmailAddress");
                }
                service.AutodiscoverUrl(_configuration.AccountEmailAddress, 
                    IsHttpsRedirectionUrl);
            }
            else
            {
                service.Url = new Uri(_configuration.Url);
            }
            
            // With no user name no credentials are set, leaving the service's default credentials
            // in place.
            if (!string.IsNullOrEmpty(_configuration.UserName))
            {
                service.Credentials = new WebCredentials(_configuration.UserName,
                    _configuration.Password,
                    _configuration.Domain);
            }
            // Four minutes, or 240000 milliseconds, for every request made through this service.
            service.Timeout = (int)TimeSpan.FromMinutes(4).TotalMilliseconds;

            return service;
        }

        /// <summary>
        /// Rejects any redirection that is not an absolute HTTPS URL, so autodiscovery is never
        /// redirected to plain HTTP.
        /// </summary>
        private static bool IsHttpsRedirectionUrl(string redirectionUrl)
        {
            Uri redirectionUri;
            return Uri.TryCreate(redirectionUrl, UriKind.Absolute, out redirectionUri)
                && redirectionUri.Scheme == Uri.UriSchemeHttps;
        }

        /// <summary>
        /// Explicit accessors keep the handler list private, so only SubscriptionManager_FatalError
        /// raises it.
        /// </summary>
        event EventHandler<UnhandledExceptionEventArgs> _fatalHandler = null;
        public event EventHandler<UnhandledExceptionEventArgs> FatalError
        {
            add
            {
                _fatalHandler += value;
            }
            remove
            {
                _fatalHandler -= value;
            }
        }

        /// <summary>
        /// Makes one request to learn the server version, then sets the version later services
        /// request.
        /// </summary>
        public void Logon()
        {
            Service.DoOnce(delegate(ExchangeService service)
            {
                // A small Inbox query is a real round trip, and ServerInfo is read from its
                // response.
                service.FindFolders(WellKnownFolderName.Inbox, new FolderView(1, 0));
                Logger.Log(Logger.Level.Info, 
                    "Exchange Server Version: " + service.ServerInfo.VersionString);
                // Major version 8 or lower is treated as the 2007 server; example: major version
                // 14 requests Exchange2010, or Exchange2010_SP1 when streaming subscriptions are
                // on, and 15 or higher requests Exchange2013_SP1.
                IsExchange2007Server = service.ServerInfo.MajorVersion <= 8;
                if (!IsExchange2007Server)
                {
                    _minimumRequestVersion = ExchangeVersion.Exchange2010;
                    if (Subscriptions.SubscriptionStrategyHelper.UseStreamingSubscriptions)
                    {
                        _minimumRequestVersion = ExchangeVersion.Exchange2010_SP1;
                    }
                    if (service.ServerInfo.MajorVersion >= 15)
                    {
                        _minimumRequestVersion = ExchangeVersion.Exchange2013_SP1;
                    }
                    // Reset is skipped when the version stays at 2007 SP1; services created after
                    // the reset read the raised version in CreateService.
                    Service.Reset();
                }
            });
        }

        /// <summary>
        /// Also lowers the version for the shared wrapper and every user wrapper when they next
        /// build a service.
        /// </summary>
        protected void ResetRequestedVersion()
        {
            _minimumRequestVersion = ExchangeVersion.Exchange2007_SP1;
        }

        /// <summary>
        /// Throws on any connection or authentication failure, so an empty string means success.
        /// </summary>
        public string TestConnection()
        {
            // Reset requested version, we don't want to use new protocols
            // for we might not be on this server at a later moment.
            ResetRequestedVersion();

            // Built outside the wrapper, so it neither replaces nor resets the wrapper's service,
            // though the version reset above still affects it.
            ExchangeService service2 = CreateService();

            service2.FindFolders(WellKnownFolderName.Inbox, new FolderView(1, 0));

            return string.Empty;
        }

        public void InitializeRoot()
        {
        }

        public void Startup()
        {
            // Subscribed before Initialize so that fatal errors raised while the manager
            // initializes are forwarded too.
            _subscriptionManager.FatalError += SubscriptionManager_FatalError;
            _subscriptionManager.Initialize();
        }

        /// <summary>
        /// Forwards a subscription failure as terminating to whatever handlers are attached to
        /// FatalError; with none attached it is dropped here.
        /// </summary>
        private void SubscriptionManager_FatalError(object sender, SubscriptionManager.FatalErrorEventArgs e)
        {
            if (_fatalHandler != null)
            {
                _fatalHandler(this, new UnhandledExceptionEventArgs(e.Exception, true));
            }
        }

        /// <summary>
        /// Each user gets a separate wrapper whose factory builds services for that account, with
        /// the user's time zone unless UTC or the custom server-wide zone overrides it.
        /// </summary>
        public IExchangeUserSession OpenUserSession(string accountName, byte[] accountId, IExchangeUserSessionState state, TimeZoneInfo timeZone)
        {
            ExchangeWebServiceWrapper userWrapper = new ExchangeWebServiceWrapper(this, delegate(ExchangeWebServiceWrapper wrapper)
            {
                ExchangeService service = CreateService(timeZone);
                // Impersonation is set only when delegation is off; with delegation the account
                // name reaches only the wrapper.
                if (!_configuration.UseDelegation)
                {
                    service.ImpersonatedUserId = new ImpersonatedUserId(ConnectingIdType.SmtpAddress, accountName);
                }
                return service;
            },
            _configuration.UseDelegation,
            _configuration.UseBackOffStrategy,
            accountName);

            // Set on the wrapper as well as captured by the factory, so both hold the same zone.
            userWrapper.TimeZone = timeZone;

            return new ExchangeWebServiceUserSession(this, accountName, state, userWrapper);
        }

        /// <summary>
        /// Written as an iterator, so the URL check and the address book download run only when the
        /// caller starts enumerating, not when the method is called.
        /// </summary>
        public IEnumerable<IExchangeUserDetails> GetAllUsersOfflineAddressBook(Action<double> progressCallback)
        {
            // Checked before the reader is created, so an empty address book URL fails at once on
            // enumeration.
            if (string.IsNullOrEmpty(_configuration.OabUrl))
            {
                throw new ApplicationException("Offline address book url is not filled!");
            }

            Action<string, string> logCallback = null;

            // A log callback is passed only at Info level; at any other level the reader gets
            // null.
            if (Logger.LoggingLevel == Logger.Level.Info)
            {
                logCallback =
                    delegate(string type, string msg)
                    {
                        Logger.Log(Logger.Level.Info, type, msg);
                    };
            }

            OfflineAddressBookReader reader = new OfflineAddressBookReader(logCallback, 
                _configuration.OabUrl,
                _configuration.UserName,
                _configuration.Password,
                _configuration.Domain);

            int index = 1;

            foreach (OfflineAddressBookContact contact in reader.GetContacts())
            {
                if (progressCallback != null)
                {
                    // Example: with 100 total records, the first contact reports 1/101, about
                    // 0.0099, and the last 100/101, about 0.99, so progress never reaches 1.
                    progressCallback(index / ((double)contact.TotalRecords + 1));
                }

                yield return new ExchangeUserDetails {
                    AccountName = contact.AccountName,
                    DisplayName = contact.DisplayName,
                    Email = contact.Email,
                    Aliases = contact.ExchangeAccountAliases
                };

                ++index;
            }
        }

        /// <summary>
        /// Installs the certificate callback here because the address book path does not go through
        /// CreateService.
        /// </summary>
        public IEnumerable<IExchangeUserDetails> GetAllUsers(bool useOfflineAddressBook, Action<double> progressCallback)
        {
            EnsureAllowInvalidSSLCertificates();

            if (useOfflineAddressBook)
            {
                return GetAllUsersOfflineAddressBook(progressCallback);
            }

            return GetAllUsersContact(progressCallback);
        }

        /// <summary>
        /// Reads the Contacts folder of the wrapper's account page by page and returns the whole
        /// list at once, with the account's own mailbox added if missing.
        /// </summary>
        public IEnumerable<IExchangeUserDetails> GetAllUsersContact(Action<double> progressCallback)
        {
            return Service.DoOnce<List<IExchangeUserDetails>>(
                delegate (ExchangeService service)
                {
                    List<IExchangeUserDetails> allUsers = new List<IExchangeUserDetails>();
                    Folder folder = Folder.Bind(service, WellKnownFolderName.Contacts);

                    PropertySet set = new PropertySet(
            ContactSchema.DisplayName,
            ContactSchema.EmailAddress1,
            ContactSchema.EmailAddress2,
            ContactSchema.EmailAddress3);

                    // An extended address property read alongside the three standard email fields;
                    // when it holds an address with an @ it is used first.
                    ExtendedPropertyDefinition agentEmail = new ExtendedPropertyDefinition(DefaultExtendedPropertySet.Address, 0x8084, MapiPropertyType.String);

                    set.Add(agentEmail);

                    // Twenty contacts per page, starting at offset 0; the offset is moved on after
                    // each page.
                    ItemView view = new ItemView(20, 0);
                    view.PropertySet = set;

                    FindItemsResults<Item> items = null;
                    do
                    {
                        items = folder.FindItems(view);
                        foreach (Contact item in items)
                        {
                            EmailAddress emailEntry;
                            string emailAddress = string.Empty;

                            // Falls back to the standard fields when the extended property is
                            // missing, empty or has no @.
                            if (!item.TryGetProperty(agentEmail, out emailAddress) || string.IsNullOrEmpty(emailAddress) || !emailAddress.Contains("@"))
                            {
                                emailAddress = string.Empty;
                                // Only the first key that yields a non-empty address is used,
                                // because the check on emailAddress stops later keys from
                                // replacing it.
                                foreach (EmailAddressKey emailkey in new EmailAddressKey[] { EmailAddressKey.EmailAddress1, EmailAddressKey.EmailAddress2, EmailAddressKey.EmailAddress3 })
                                {
                                    if (item.EmailAddresses.TryGetValue(emailkey, out emailEntry) && string.IsNullOrEmpty(emailAddress))
                                    {
                                        emailAddress = emailEntry.Address;

                                        // An address starting with a slash is resolved by name,
                                        // keeping the address of the last SMTP mailbox found; if
                                        // none is SMTP the slash address is kept as it is.
                                        if (!string.IsNullOrEmpty(emailAddress) && emailAddress.StartsWith("/"))
                                        {
                                            // Find the name through name resolution
                                            foreach (NameResolution nr in service.ResolveName(emailAddress))
                                            {
                                                // This is the accountname
                                                if (nr.Mailbox.RoutingType == "SMTP")
                                                {
                                                    emailAddress = nr.Mailbox.Address;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Contacts that end with no address are left out, and the address also
                            // serves as the account name.
                            if (!string.IsNullOrEmpty(emailAddress))
                            {
                                allUsers.Add(new ExchangeUserDetails() { DisplayName = item.DisplayName, Email = emailAddress, AccountName = emailAddress });
                            }
                        }

                        // Example: with 45 contacts, the first page reports 20/45, about 0.44; the
                        // check on TotalCount avoids dividing by zero for an empty folder.
                        if (progressCallback != null && items.TotalCount > 0)
                        {
                            progressCallback((double)items.NextPageOffset.GetValueOrDefault() / (double)items.TotalCount);
                        }
                        // The next offset comes from the result; when it is missing the offset
                        // falls back to 0, and the loop ends once no more items are available.
                        view.Offset = items.NextPageOffset.GetValueOrDefault();
                    }
                    while (items.MoreAvailable);

                    // And also ourselves!!! This is for security: This way non delegate impersonation users cannot access their own account
                    string accountname = _configuration.UserName;
                    if (!accountname.Contains("@") && !string.IsNullOrEmpty(_configuration.Domain))
                    {
                        accountname = accountname + "@" + _configuration.Domain;
                    }

                    // Resolved in the directory only, and only the first match is used.
                    NameResolutionCollection nrc = service.ResolveName(accountname, ResolveNameSearchLocation.DirectoryOnly, true);
                    if (nrc != null && nrc.Count > 0)
                    {
                        string ownEmail = nrc[0].Mailbox.Address;
                        // Compared case-insensitively, so the own account is added only when no
                        // contact already carries that address.
                        int idx = allUsers.FindIndex(delegate(IExchangeUserDetails item)
                        {
                            return string.Compare(item.Email, ownEmail, true) == 0;
                        });
                        if (idx < 0)
                        {
                            allUsers.Add(new ExchangeUserDetails()
                            {
                                DisplayName = nrc[0].Contact.DisplayName,
                                Email = ownEmail,
                                AccountName = ownEmail
                            });
                        }
                    }

                    return allUsers;
                });
        }

        /// <summary>
        /// Returns null when the key is missing, and an empty string when the key is present with a
        /// null value.
        /// </summary>
        protected string GetSetting(IDictionary<UserSettingName, object> dictionary, UserSettingName key)
        {
            object value = null;
            if (dictionary.TryGetValue(key, out value))
            {
                return (value ?? string.Empty).ToString();
            }
            return null;
        }

        /// <summary>
        /// Asks Autodiscover for the EWS and Offline Address Book URLs of the account and returns
        /// the first EWS URL (internal, then external) that answers, with its OAB URL.
        /// </summary>
        public string[] AutoDiscover()
        {
            // Autodiscovery and the test connections below both need the certificate callback in
            // place first.
            EnsureAllowInvalidSSLCertificates();

            var autoDiscoverService = new AutodiscoverService(ExchangeVersion.Exchange2007_SP1);
            autoDiscoverService.Credentials = new NetworkCredential(_configuration.UserName, _configuration.Password, _configuration.Domain);
            autoDiscoverService.RedirectionUrlValidationCallback = IsHttpsRedirectionUrl;

            if (!string.IsNullOrEmpty(_configuration.Url))
            {
                string url = _configuration.Url;
                // Example: a URL ending in autodiscover gets /Autodiscover.svc appended, one
                // ending in a slash gets Autodiscover.svc, and any other URL is used as given.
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
                new UserSettingName[]{
                    UserSettingName.InternalEwsUrl,
                    UserSettingName.ExternalEwsUrl,
                    UserSettingName.InternalOABUrl,
                    UserSettingName.ExternalOABUrl
            });

            // A settings object that is not this dictionary type fails here, before any URL is
            // read.
            var dictionary = response.Settings as IDictionary<UserSettingName, object>;
            if (dictionary == null)
            {
                throw new ApplicationException("Unable to locate internal or external EWS or Offline Addressbook URLS");
            }

            // Find the best url to use
            string internalEwsUrl = GetSetting(dictionary, UserSettingName.InternalEwsUrl);
            string externalEwsUrl = GetSetting(dictionary, UserSettingName.ExternalEwsUrl);
            string internalOabUrl = GetSetting(dictionary, UserSettingName.InternalOABUrl);
            string externalOabUrl = GetSetting(dictionary, UserSettingName.ExternalOABUrl);

            // An OAB URL alone is not enough; at least one EWS URL is needed to go on.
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
                    // Writes the candidate into the shared configuration and turns autodiscovery
                    // off, so it stays changed whether or not the test passes.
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
                    // A version error ends the search at once rather than trying the other URL;
                    // other errors are logged and the next URL is tried.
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
                    Logger.Log(Logger.Level.Info, "External EWS: " + ex);
                    throw new ApplicationException("Unsupported Exchange Server version, make sure you have installed the latest service packs: " + ex.Message);
                }
                catch (Exception ex)
                {
                    Logger.Log(Logger.Level.Info, "External EWS: " + ex);
                }
            }

            // When neither URL answered, both entries are empty strings and the configuration is
            // left on the last URL tried.
            return new string[] { resultUrl, resultOabUrl };
        }

        public void TestOfflineAddressBook()
        {
            EnsureAllowInvalidSSLCertificates();

            string oabUrl = _configuration.Url;
            if (oabUrl.EndsWith(@"/oab.xml", StringComparison.OrdinalIgnoreCase))
            {
                oabUrl = oabUrl.Substring(0, oabUrl.Length - @"/oab.xml".Length);
            }
            if (oabUrl.EndsWith("/"))
            {
                oabUrl = oabUrl.Substring(0, oabUrl.Length - 1);
            }

            // For Exchange 2007, we can't read the global address list over a webservice?
            HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(oabUrl + "/OAB.xml");
            
            req.Credentials = new System.Net.NetworkCredential(_configuration.UserName, _configuration.Password, _configuration.Domain);

            // The request is made directly over HTTP with the configured credentials, not through
            // an Exchange service object.
            HttpWebResponse response = (HttpWebResponse)req.GetResponse();

            // Only status 200 counts as success; any other status that comes back without an
            // exception is reported with its code and description.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new ApplicationException("Unable to read Offline Address Book: "+ response.StatusCode + ": " + response.StatusDescription);
            }
            response.Close();
        }

        /// <summary>
        /// Returns false for every exception, so no exception is treated as fatal here.
        /// </summary>
        public bool IsFatalException(Exception ex)
        {
            return false;
        }
    }
}
