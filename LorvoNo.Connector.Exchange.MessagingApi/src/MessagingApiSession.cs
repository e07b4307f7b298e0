/*
 * Holds the connection to the messaging backend and hands out per-user sessions. Logon picks a
 * backend login overload from the profile settings. InitializeRoot opens the default message store
 * as the root store, records its provider type and builds the matching identifier resolver. User
 * sessions read ProviderType, Backend and Resolver from this object, and Resolver is set only by
 * InitializeRoot, so that call must come before user sessions resolve identifiers.
 */
namespace LorvoNo.Connector.Exchange.MessagingApi
{
    using System;
    using System.Collections.Generic;
    using Connector.Exchange.Interface;
    using Connector.Exchange.Proxy;
    using Connector.Exchange.Proxy.ChangeSet;
    using Connector.Exchange.Proxy.Common;
    using Connector.Exchange.Proxy.Identification;
    using Connector.Exchange.Proxy.Messages;
    using Connector.Exchange.MessagingApi.Identification;
    using Connector.Exchange.MessagingApi.ChangeSet;
    using Connector.Exchange.MessagingApi.Messages;

    public class MessagingApiSession : IExchangeSession
    {
        // Session state
        protected string _profileName;
        protected string _profilePassword;
        protected bool _runAsService;
        protected Backend _backend;
        protected bool _loggedOn;
        protected ProviderType _providerType;
        protected IIdentityResolver _resolver;

        // Properties
        public ProviderType ProviderType => _providerType;
        public IIdentityResolver Resolver => _resolver;
        public Backend Backend => _backend;

        // Events
        public event EventHandler<UnhandledExceptionEventArgs> FatalError;

        /// <summary>
        /// Installs MessagingApiLogger once for the type, before the first instance is created or a
        /// static member is used.
        /// </summary>
        static MessagingApiSession()
        {
            LoggerManager.SetLogger(new MessagingApiLogger());
        }

        /// <summary>
        /// Stores the profile settings for Logon and creates the backend right away; no login
        /// happens here.
        /// </summary>
        public MessagingApiSession(string profileName, string profilePassword, bool runAsService)
        {
            _profileName = profileName;
            _profilePassword = profilePassword;
            _runAsService = runAsService;
            _loggedOn = false;

            // Initialize backend
            _backend = new Backend(runAsService);
        }

        /// <summary>
        /// Chooses the login overload from what is configured: name and password, name only, or
        /// neither. A password without a name falls through to the parameterless login. A false
        /// result from the backend becomes an InvalidOperationException.
        /// </summary>
        public void Logon()
        {
            bool status = false;

            // Call correct logon method
            if (!String.IsNullOrEmpty(_profileName) && !String.IsNullOrEmpty(_profilePassword))
                status = _backend.Login(_profileName, _profilePassword);
            else if (!String.IsNullOrEmpty(_profileName))
                status = _backend.Login(_profileName);
            else 
                status = _backend.Login();

            // Signal failure
            if (!status)
                throw new InvalidOperationException("Cannot logon to Exchange");
        }

        public void InitializeRoot()
        {
            MessageStoreDescription msgStore = null;

            Log(Logger.Level.Info, "IPM", "Initializing IPM folder synchronizers...");
            // Takes the first store flagged IsDefaultStore and stops searching.
            foreach (MessageStoreDescription storeDesc in _backend.GetMessageStores(false))
            {
                if (storeDesc.IsDefaultStore)
                {
                    msgStore = storeDesc;
                    break;
                }
            }

            // A failure to open the root store is logged at Error level and then thrown, which
            // leaves the provider type and resolver unset.
            if (!_backend.OpenRootMessageStore(msgStore.Id, false))
            {
                Log(Logger.Level.Error, "IPM", "Cannot open root message store of the synchronization user: " + msgStore.Id);
                throw new Exception("Unable to open root message of the synchronization user: " + msgStore.Id);
            }

            {
                if (msgStore.ProviderKind == ProviderType.Exchange)
                    Log(Logger.Level.Info, "IPM", "ProviderType: Exchange");
                else
                    Log(Logger.Level.Info, "IPM", "ProviderType: " + msgStore.ProviderKind);

                // The provider type has to be stored before InitializeResolver runs, because that
                // method switches on it.
                _providerType = msgStore.ProviderKind;

                // Initialize resolver
                InitializeResolver();
            }
        }

        /// <summary>
        /// Exchange gets ExchangeIdentifierResolver; PersonalStore and every other provider type
        /// get OutlookIdentifierResolver.
        /// </summary>
        protected void InitializeResolver()
        {
            switch (_providerType)
            {
                case ProviderType.Exchange:
                    _resolver = new ExchangeIdentifierResolver();
                    break;

                case ProviderType.PersonalStore:
                default:
                    _resolver = new OutlookIdentifierResolver();
                    break;
            }
        }

        /// <summary>
        /// Only constructs the user session; its Initialize must run before folders or messages are
        /// used.
        /// </summary>
        public IExchangeUserSession OpenUserSession(string accountName, byte[] accountId, IExchangeUserSessionState state, TimeZoneInfo timeZone)
        {
            return new MessagingApiUserSession(this, accountName, accountId, state);
        }

        public void Startup()
        {
            // Dummy!
        }

        /// <summary>
        /// Logs under the major module name MessagingApiSession with the caller's minor module.
        /// </summary>
        public void Log(Logger.Level level, string minor, string message)
        {
            Logger.Log(level, "MessagingApiSession", minor, message);
        }

        public IEnumerable<IExchangeUserDetails> GetAllUsers(bool useOab, Action<double> progressCallback)
        {
            throw new NotSupportedException("Retrieving all users is not supported by this session");
        }

        /// <summary>
        /// Treats no exception as fatal.
        /// </summary>
        public bool IsFatalException(Exception ex)
        {
            return false;
        }
    }
}
