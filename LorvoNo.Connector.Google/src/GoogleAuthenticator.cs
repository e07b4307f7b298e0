/*
 * Builds an OAuth 2.0 authenticator for Google APIs, either an interactive native-application flow
 * or a service-account assertion flow, chosen when the object is constructed. The static
 * constructor resolves client and service-account credentials once per process. App settings come
 * first, a google.key file beside the executable overrides them, and built-in values fill any
 * gaps. The library calls GetAuthorization or GetAuthorizationServiceAccount back when a request
 * needs authentication, and UpdateTokens forces that callback early. Interactive authorization
 * reuses a stored refresh token, falls back to a token from the token platform, or else shows a
 * sign-in dialog, and caches the resulting state until InvalidateToken clears it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using Google.Apis.Authentication.OAuth2;
using DotNetOpenAuth.OAuth2;
using Google.Apis.Authentication.OAuth2.DotNetOpenAuth;
using Google.Apis.Calendar.v3;
using Google.Apis.Tasks.v1;
using Google.Apis.Util;
using Google.Apis.Authentication;
using LorvoNo.Connector.Google.Helpers;
using System.Security.Cryptography.X509Certificates;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Configuration;
using LorvoNo.Connector.Google.Media;
using LorvoNo.Connector.Google.TokenPlatform;

namespace LorvoNo.Connector.Google
{
    /// <summary>
    /// Wrapper for the different authentication mechnisms possible, prompts the one-time user for authentication if necessary.
    /// </summary>
    public class GoogleAuthenticator
    {
        /// <summary>
        /// Bit flags so several API areas can be requested together; each member maps to one OAuth
        /// scope string in GetAuthScopes.
        /// </summary>
        [Flags]
        public enum Scopes
        {
            Calendar = 1 << 0,
            Contacts = 1 << 1,
            Tasks = 1 << 2,
            Profiles = 1 << 3
        }

        /// <summary>
        /// Defaults to calendar, contacts and tasks; Profiles must be added explicitly to request
        /// read access to directory users.
        /// </summary>
        private Scopes _scopes = Scopes.Calendar | Scopes.Contacts | Scopes.Tasks;

        /// <summary>
        /// Initialize sets exactly one of these two: the native client for interactive user
        /// consent, or the assertion client for a service account.
        /// </summary>
        private OAuth2Authenticator<NativeApplicationClient> _authenticator;
        private OAuth2Authenticator<AssertionFlowClient> _serviceAuthenticator;
        /// <summary>
        /// Changing this after construction affects only the interactive flow, which reads the
        /// scopes when authorization is first requested; the service-account client has its scope
        /// string fixed in Initialize.
        /// </summary>
        public Scopes RequestScope
        {
            get { return _scopes; }
            set { _scopes = value; }
        }
        public IAuthenticator Authenticator
        {
            // Returns whichever flow Initialize created, so callers can apply authentication
            // without knowing which mode is in use.
            get { return _authenticator ?? (IAuthenticator)_serviceAuthenticator; }
        }
        private UserConfig user = null;
        public UserConfig User
        {
            get { return user; }
            set { user = value; }
        }

        public static bool UseServiceAccount { get; set; }
        public static string ServiceAccountEmail { get; set; }
        /// <summary>
        /// Certificate bytes holding the service-account key, opened with a fixed password in
        /// Initialize.
        /// </summary>
        public static byte[] ServicePrivateKey { get; set; }

        public static string ClientID { get; set; }

        public static string ClientSecret { get; set; }

        /* Used when retrieving specific tokens separate from SuperOffice (through a subscription to the platform) */
        public static string PlatformClientID { get; set; }
        public static string PlatformClientSecret { get; set; }

        /// <summary>
        /// In the interactive flow these are filled only when no UserConfig is attached, since with
        /// a user the tokens go to the UserConfig; the service-account callback sets the tokens
        /// whenever it gets a state.
        /// </summary>
        public string LastAccessToken { get; set; }
        public string LastRefreshToken { get; set; }
        public string LastAuthenticatedEMail { get; set; }

        /// <summary>
        /// Account impersonated in service-account mode when no UserConfig is given.
        /// </summary>
        public string EMail { get; set; }

        /// <summary>
        /// Cached result of the interactive flow; while it is non-null, GetAuthorization returns it
        /// without contacting Google or prompting.
        /// </summary>
        private IAuthorizationState _state;

        /// <summary>
        /// Map from email to refresh token from the token platform, fetched at most once per
        /// process and only after a stored refresh token fails.
        /// </summary>
        static Lazy<IDictionary<string, string>> _lazyPlatformUsers = null;

        static GoogleAuthenticator()
        {
            _lazyPlatformUsers = new Lazy<IDictionary<string, string>>(() => LoadPlatformUsers());

            // The application config file is the first source; settings missing there stay null.
            var paramClientId = ConfigurationManager.AppSettings["ClientID"];
            var paramClientSecret = ConfigurationManager.AppSettings["ClientSecret"];
            var paramPlatformClientId = ConfigurationManager.AppSettings["PlatformClientID"];
            var paramPlatformClientSecret = ConfigurationManager.AppSettings["PlatformClientSecret"];
            var paramServiceAccountEmail = ConfigurationManager.AppSettings["ServiceAccountEmail"];
            var paramServicePrivateKey = ConfigurationManager.AppSettings["ServicePrivateKey"];

            // The key file is looked up next to the running executable, not in the working
            // directory.
            var googleKeyPath = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "google.key");
            if (File.Exists(googleKeyPath))
            {
                // Each non-blank line is split at the first '=' only, so values may contain '=',
                // and lines without '=' are dropped. For example 'clientsecret=a=b' gives key
                // 'clientsecret' and value 'a=b'.
                string[][] googleKeys = File.ReadAllLines(googleKeyPath)
                    .Where(line => !string.IsNullOrWhiteSpace(line.Trim()))
                    .Select(line => line.Split(new[] { '=' }, 2)).Where(items => items.Length > 1).ToArray();

                foreach (var googleKey in googleKeys)
                {
                    // Keys are lowercased but not trimmed, so 'ClientID=x' matches while 'clientid
                    // =x' does not. Unknown keys are ignored, and a later line with the same key
                    // overrides an earlier one.
                    switch (googleKey[0].ToLower())
                    {
                        case "clientid":
                            paramClientId = googleKey[1].Trim();
                            break;
                        case "clientsecret":
                            paramClientSecret = googleKey[1].Trim();
                            break;
                        case "platformclientid":
                            paramPlatformClientId = googleKey[1].Trim();
                            break;
                        case "platformclientsecret":
                            paramPlatformClientSecret = googleKey[1].Trim();
                            break;
                        case "email":
                            paramServiceAccountEmail = googleKey[1].Trim(); ;
                            break;
                        case "key":
                            paramServicePrivateKey = googleKey[1].Trim();
                            break;
                    }
                }
            }

            // No config - use internal keys
            ClientID = !string.IsNullOrEmpty(paramClientId) ? paramClientId : "YOUR_CLIENT_ID.apps.googleusercontent.com";
            ClientSecret = !string.IsNullOrEmpty(paramClientSecret) ? paramClientSecret : "YOUR_CLIENT_SECRET";
            PlatformClientID = !string.IsNullOrEmpty(paramPlatformClientId) ? paramPlatformClientId : "YOUR_PLATFORM_CLIENT_ID.apps.googleusercontent.com";
            PlatformClientSecret = !string.IsNullOrEmpty(paramPlatformClientSecret) ? paramPlatformClientSecret : "YOUR_PLATFORM_CLIENT_SECRET";
            ServiceAccountEmail = !string.IsNullOrEmpty(paramServiceAccountEmail) ? paramServiceAccountEmail : "YOUR_SERVICE_ACCOUNT@developer.gserviceaccount.com";

            // Look for private key file
            if (!string.IsNullOrEmpty(paramServicePrivateKey))
            {
                // A relative key path is resolved against the executable's directory, so the
                // setting may be just a file name. If the file is missing, ReadAllBytes throws and
                // the type initializer fails.
                if (!Path.IsPathRooted(paramServicePrivateKey))
                    paramServicePrivateKey = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), paramServicePrivateKey);

                ServicePrivateKey = File.ReadAllBytes(paramServicePrivateKey);
            }
            else
            {
                // Default to the internal key
                ServicePrivateKey = GoogleResources._3adc2dde63f43d9d6db7624d8a908c5c867b49ec_privatekey;
            }
        }

        /// <summary>
        /// Used without a UserConfig: the email becomes the impersonated account in service-account
        /// mode, and platform tokens are never used.
        /// </summary>
        public GoogleAuthenticator(bool useServiceAccount = false, string email = null)
        {
            EMail = email;
            Initialize(useServiceAccount, false);
        }

        /// <summary>
        /// With a user, the user's UserstoreName is the impersonated account, and refresh tokens
        /// are read from and written back to the UserConfig. usePlatformTokens switches the native
        /// client to the platform client ID and secret.
        /// </summary>
        public GoogleAuthenticator(UserConfig user, bool useServiceAccount = false, bool usePlatformTokens = false)
        {
            this.user = user;
            Initialize(useServiceAccount, usePlatformTokens);
        }

        /// <summary>
        /// Creates one of the two authenticators; the callbacks passed here run later, when the
        /// library first needs a token.
        /// </summary>
        private void Initialize(bool useServiceAccount, bool platformTokens)
        {
            if (!useServiceAccount)
            {
                // Platform tokens are refreshed with the platform client's credentials instead of
                // the regular ones.
                var paramClientId = platformTokens ? PlatformClientID : ClientID;
                var paramClientSecret = platformTokens ? PlatformClientSecret : ClientSecret;

                // The static constructor always assigns non-empty defaults, so these checks only
                // fire if the static properties were cleared afterwards.
                if (String.IsNullOrEmpty(paramClientId))
                    throw new ArgumentNullException("ClientID", "Missing Google ClientID parameter");

                if (String.IsNullOrEmpty(paramClientSecret))
                    throw new ArgumentNullException("ClientSecret", "Missing Google ClientSecret parameter");

                NativeApplicationClient client = new NativeApplicationClient(GoogleAuthenticationServer.Description,
                    paramClientId, paramClientSecret);

                _authenticator = new OAuth2Authenticator<NativeApplicationClient>(client, GetAuthorization);
            }
            else
            {
                X509Certificate2 certificate = new X509Certificate2(
                    ServicePrivateKey, "notasecret", X509KeyStorageFlags.Exportable);
                // Scopes are joined with spaces and fixed at this point. The impersonated account
                // is the user's UserstoreName when a user is attached, otherwise EMail.
                AssertionFlowClient client = new AssertionFlowClient(GoogleAuthenticationServer.Description, certificate)
                {
                    ServiceAccountId = ServiceAccountEmail,
                    Scope = string.Join(" ", GetAuthScopes()),
                    ServiceAccountUser = this.user != null ? this.user.User.UserstoreName : this.EMail, 
                };

                _serviceAuthenticator = new OAuth2Authenticator<AssertionFlowClient>(client, GetAuthorizationServiceAccount);
            }
        }

        /// <summary>
        /// This is a callback for the OAuth code.  Right now it stores the received access token, but I'm not sure if we actually need that.
        /// </summary>
        protected IAuthorizationState GetAuthorizationServiceAccount(AssertionFlowClient provider)
        {
            // Obtains the token state through the assertion flow; a null result is passed back
            // unchanged and leaves the Last* tokens as they were.
            var result = AssertionFlowClient.GetState(provider);

            if (result != null)
            {
                Logger.Log(Logger.Level.Info, "AssertionFlowClient", "GetState", "Updating tokens");
                LastAccessToken = result.AccessToken;
                LastRefreshToken = result.RefreshToken;
            }

            return result;
        }

        public void UpdateTokens(bool forceUpdate = false)
        {
            // The request is never sent. It only gives ApplyAuthenticationToRequest a target,
            // which makes the authenticator run its authorization callback and obtain tokens.
            var fakeRequest = (HttpWebRequest)WebRequest.Create("https://www.google.com");

            // The non-short-circuit | binds tighter than &&, so this reads as: authenticator
            // present and (no state yet or forced). Initialize creates only one authenticator, so
            // at most one branch has work to do.
            if (_authenticator != null && _authenticator.State == null | forceUpdate)
            {
                _authenticator.ApplyAuthenticationToRequest(fakeRequest);
            }
            else if (_serviceAuthenticator != null && _serviceAuthenticator.State == null | forceUpdate)
            {
                _serviceAuthenticator.ApplyAuthenticationToRequest(fakeRequest);
            }
        }

        protected List<string> GetAuthScopes()
        {
            // Example: with the default Calendar | Contacts | Tasks this returns three scopes in
            // the order calendar, tasks, contacts; the order follows these checks, not the flag
            // values.
            var scopes = new List<string>();

            if ((_scopes & Scopes.Calendar) != 0)
                scopes.Add(CalendarService.Scopes.Calendar.GetStringValue());

            if ((_scopes & Scopes.Tasks) != 0)
                scopes.Add(TasksService.Scopes.Tasks.GetStringValue());

            if ((_scopes & Scopes.Contacts) != 0)
                scopes.Add("https://www.google.com/m8/feeds");

            if ((_scopes & Scopes.Profiles) != 0)
                scopes.Add("https://www.googleapis.com/auth/admin.directory.user.readonly");

            return scopes;
        }

        /// <summary>
        /// Runs once through the Lazy field and blocks on the platform call through .Result.
        /// </summary>
        private static IDictionary<string, string> LoadPlatformUsers()
        {
            // Without a settings file or with an empty ID, an empty map is returned, so later
            // lookups simply miss.
            string settingsPath = ConfigurationPathHelper.GetPath("google.tokensettings");
            if (File.Exists(settingsPath))
            {
                // Load settings, will generate a new ID if none is currently there.
                GoogleTokenPlatformSettings settings =
                    GoogleTokenPlatformSettings.Load(settingsPath);

                var manager = new GoogleTokenPlatformManager();

                // Example: two clients for the same email created at different times collapse into
                // one entry holding the newer client's refresh token. Grouping first keeps
                // ToDictionary from throwing on duplicate emails.
                if (settings.Id != Guid.Empty)
                {
                    // Retrieve token collection, group them by email and always return last updated token
                    return manager.GetClients(settings.Id, settings.PrivateKey).Result
                    .GroupBy(c => c.Email).Select(list => list.OrderByDescending(cl => cl.Created).First())
                    .ToDictionary(m => m.Email, m => m.RefreshToken);
                }
            }

            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Callback for the native flow. The first call builds state from the user's stored refresh
        /// token, or through the sign-in dialog when there is no user or no stored token. Later
        /// calls return the cached _state until InvalidateToken clears it.
        /// </summary>
        protected IAuthorizationState GetAuthorization(NativeApplicationClient arg)
        {
            Logger.Log(Logger.Level.Info, this.GetType().Name, "Authorization", "Authorization requested for user: " + arg.ToString());
            if (_state == null)
            {
                // The out-of-band callback means Google shows the authorization code instead of
                // redirecting, and the dialog collects it.
                var state = new AuthorizationState(GetAuthScopes()) { Callback = new Uri(NativeApplicationClient.OutOfBandCallbackUrl) };

                if (user != null && !string.IsNullOrEmpty(user.GetRefreshToken()))
                {
                    state.AccessToken = user.GoogleAccessToken;
                    state.RefreshToken = user.GetRefreshToken();

                    try
                    {
                        // Exchanges the refresh token for a new access token within the same state
                        // object.
                        arg.RefreshToken(state);
                    }
                    catch (Exception e)
                    {
                        Logger.Log(Logger.Level.Error, this.GetType().Name, "Authorization", "Unable to request access token by refresh token: " + arg.ToString());
                        Logger.Log(Logger.Level.Error, this.GetType().Name, "Authorization", e.ToString());
                        Logger.Log(Logger.Level.Warning, this.GetType().Name, "Authorization", "Refreshing platform codes");

                        // Refresh token is probably invalid, retrieve new one from platform
                        // server, if configured to do so.
                        try
                        {
                            // The first use here triggers the platform download; the map is keyed
                            // by email and matched against the user's UserstoreName.
                            IDictionary<string, string> platformUsers = _lazyPlatformUsers.Value;

                            string freshToken = null;
                            // When the user has no platform entry, the bare throw rethrows the
                            // original refresh failure into the catch below, where it is logged
                            // like a failed platform retry.
                            if (platformUsers.TryGetValue(user.User.UserstoreName, out freshToken))
                            {
                                // Retry credientals
                                state.AccessToken = null;
                                // The old access token is dropped so only the platform refresh
                                // token is used. That token is saved to the UserConfig before the
                                // refresh is tried, so it is kept even if this attempt fails.
                                state.RefreshToken = freshToken;

                                user.SetRefreshToken(state.RefreshToken);

                                // Try to use platform token
                                arg.RefreshToken(state);
                            }
                            else
                                throw; // No alternative token, discard error.
                        }
                        catch (Exception err)
                        {
                            // Errors are only logged and execution continues, so the state is
                            // still stored in _state and returned.
                            Logger.Log(Logger.Level.Error, this.GetType().Name, "Authorization", "Unable to refresh, refresh token: " + err);
                        }
                    }
                }
                else
                {
                    // Opens the Google consent URL in a modal Windows Forms dialog; this path
                    // needs an interactive desktop session.
                    var f = new GoogleOAuth2Form(arg.RequestUserAuthorization(state).ToString());

                    // Any result other than OK, such as closing the dialog, aborts with
                    // InvalidProgramException and leaves _state null, so the next request prompts
                    // again.
                    if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        LastAuthenticatedEMail = f.EMail;
                        var token = f.Token;

                        // Exchanges the code captured by the dialog for access and refresh tokens.
                        state = arg.ProcessUserAuthorization(token, state);

                        // With a user, only the refresh token is stored here; the access token is
                        // written below for both paths.
                        if (user != null)
                        {
                            user.SetRefreshToken(state.RefreshToken);
                        }
                        else
                        {
                            LastAccessToken = state.AccessToken;
                            LastRefreshToken = state.RefreshToken;
                        }
                    }
                    else
                        throw new System.InvalidProgramException("Cannot authenticate synchronization user");
                }

                // Both the refresh path and the dialog path end here, recording the current access
                // token on the user or in LastAccessToken.
                if (user != null)
                {
                    user.GoogleAccessToken = state.AccessToken;
                }
                else
                {
                    LastAccessToken = state.AccessToken;
                }

                // Caching marks authorization as done; later callbacks return this state until
                // InvalidateToken.
                _state = state;
            }

            return _state;
        }

        /// <summary>
        /// Clears the cached state and the authenticator's access token, then forces UpdateTokens
        /// so the callback builds a fresh state at once. With a user, that reuses the stored
        /// refresh token instead of prompting.
        /// </summary>
        public void InvalidateToken()
        {
            _state = null;
            if (_authenticator != null)
            {
                _authenticator.State.AccessToken = null;
                _authenticator.LoadAccessToken();
            }
            if (_serviceAuthenticator != null)
            {
                _serviceAuthenticator.State.AccessToken = null;
                _serviceAuthenticator.LoadAccessToken();
            }

            UpdateTokens(true);
        }
    }
}
