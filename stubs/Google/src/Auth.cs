// Stand-in for the OAuth2 sign-in of the old Google API client (Google.Apis.Authentication.OAuth2 with
// DotNetOpenAuth's OAuth2 client types). Sign-in is a plain stand-in: no server is asked; a refresh token,
// an authorization code or an impersonated user is accepted as it is and names the account (see StandIn.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Google.Apis.Authentication;
using Google.Apis.Authentication.OAuth2.DotNetOpenAuth;

namespace DotNetOpenAuth.OAuth2
{
    /// <summary>Stand-in: the tokens of one sign-in.</summary>
    public interface IAuthorizationState
    {
        Uri Callback { get; set; }
        string AccessToken { get; set; }
        string RefreshToken { get; set; }
    }

    public class AuthorizationState : IAuthorizationState
    {
        public AuthorizationState(IEnumerable<string> scopes = null)
        {
            Scope = new HashSet<string>(scopes ?? Enumerable.Empty<string>());
        }

        public HashSet<string> Scope { get; private set; }
        public Uri Callback { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
    }

    /// <summary>Stand-in: where an authorization server takes requests.</summary>
    public class AuthorizationServerDescription
    {
        public Uri AuthorizationEndpoint { get; set; }
        public Uri TokenEndpoint { get; set; }
    }
}

namespace Google.Apis.Authentication.OAuth2
{
    using global::DotNetOpenAuth.OAuth2;

    public static class GoogleAuthenticationServer
    {
        static GoogleAuthenticationServer()
        {
            // The Admin Directory stand-in answers the raw users.list calls made with these credentials.
            DirectoryRequest.Register();
        }

        public static AuthorizationServerDescription Description
        {
            get
            {
                return new AuthorizationServerDescription
                {
                    AuthorizationEndpoint = new Uri("https://accounts.google.com/o/oauth2/auth"),
                    TokenEndpoint = new Uri("https://accounts.google.com/o/oauth2/token"),
                };
            }
        }
    }

    /// <summary>
    /// Stand-in: gets the sign-in state from its provider when it has none, refreshes a missing access
    /// token, and puts the access token on requests.
    /// </summary>
    public class OAuth2Authenticator<TClient> : IAuthenticator where TClient : class
    {
        readonly TClient _client;
        readonly Func<TClient, IAuthorizationState> _provider;

        public OAuth2Authenticator(TClient client, Func<TClient, IAuthorizationState> authProvider)
        {
            _client = client;
            _provider = authProvider;
        }

        public IAuthorizationState State { get; private set; }

        public void LoadAccessToken()
        {
            State = _provider(_client);
        }

        public void ApplyAuthenticationToRequest(HttpWebRequest request)
        {
            if (State == null) LoadAccessToken();
            if (State == null) return;
            if (string.IsNullOrEmpty(State.AccessToken))
            {
                var native = _client as NativeApplicationClient;
                if (native != null && !string.IsNullOrEmpty(State.RefreshToken)) native.RefreshToken(State);
                else if (_client is AssertionFlowClient) LoadAccessToken();
            }
            if (State != null && !string.IsNullOrEmpty(State.AccessToken))
                request.Headers[HttpRequestHeader.Authorization] = "Bearer " + State.AccessToken;
        }
    }
}

namespace Google.Apis.Authentication.OAuth2.DotNetOpenAuth
{
    using global::DotNetOpenAuth.OAuth2;

    /// <summary>Stand-in: the installed-application OAuth2 client (out-of-band code, refresh token).</summary>
    public class NativeApplicationClient
    {
        public const string OutOfBandCallbackUrl = "urn:ietf:wg:oauth:2.0:oob";

        readonly AuthorizationServerDescription _server;

        public NativeApplicationClient(AuthorizationServerDescription server, string clientIdentifier, string clientSecret)
        {
            _server = server;
            ClientIdentifier = clientIdentifier;
        }

        public string ClientIdentifier { get; private set; }

        /// <summary>The page where the user signs in and is shown the code to paste back.</summary>
        public Uri RequestUserAuthorization(IAuthorizationState authorization)
        {
            var scopes = authorization is AuthorizationState ? ((AuthorizationState)authorization).Scope : new HashSet<string>();
            var callback = authorization.Callback != null ? authorization.Callback.ToString() : OutOfBandCallbackUrl;
            return new Uri(_server.AuthorizationEndpoint + "?response_type=code&client_id=" + Uri.EscapeDataString(ClientIdentifier ?? "")
                + "&redirect_uri=" + Uri.EscapeDataString(callback) + "&scope=" + Uri.EscapeDataString(string.Join(" ", scopes)));
        }

        /// <summary>Trades the code the user pasted for tokens: the code becomes the refresh token and names the account.</summary>
        public AuthorizationState ProcessUserAuthorization(string authorizationCode, IAuthorizationState authorization)
        {
            if (string.IsNullOrWhiteSpace(authorizationCode)) throw new ArgumentException("No authorization code given", "authorizationCode");
            var state = authorization as AuthorizationState ?? new AuthorizationState { Callback = authorization == null ? null : authorization.Callback };
            state.RefreshToken = authorizationCode.Trim();
            state.AccessToken = StandIn.IssueToken(state.RefreshToken);
            return state;
        }

        /// <summary>Gets a new access token for the refresh token; any non-empty refresh token is accepted.</summary>
        public bool RefreshToken(IAuthorizationState authorization)
        {
            if (authorization == null || string.IsNullOrWhiteSpace(authorization.RefreshToken))
                throw new GoogleApiRequestException(HttpStatusCode.BadRequest, "invalid_grant");
            authorization.AccessToken = StandIn.IssueToken(authorization.RefreshToken);
            return true;
        }
    }

    /// <summary>Stand-in: the service-account (assertion) client that acts for ServiceAccountUser; the key is not checked.</summary>
    public class AssertionFlowClient
    {
        public AssertionFlowClient(AuthorizationServerDescription server, X509Certificate2 certificate)
        {
        }

        public string ServiceAccountId { get; set; }
        public string Scope { get; set; }
        public string ServiceAccountUser { get; set; }

        public static IAuthorizationState GetState(AssertionFlowClient client)
        {
            var account = !string.IsNullOrWhiteSpace(client.ServiceAccountUser) ? client.ServiceAccountUser : client.ServiceAccountId;
            if (string.IsNullOrWhiteSpace(account)) throw new GoogleApiRequestException(HttpStatusCode.BadRequest, "invalid_grant");
            var scopes = (client.Scope ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return new AuthorizationState(scopes) { AccessToken = StandIn.IssueToken(account) };
        }
    }
}
