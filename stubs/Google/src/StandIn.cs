// Stand-in for the shared parts of the old Google API client (Google.Apis beta): the request exception,
// the authenticator and request-provider interfaces, GetStringValue, the request base with Fetch(),
// and the file store that replaces Google's servers.
//
// Store: one folder per account under the folder that the environment variable GOOGLE_STANDIN_STORE,
// else the appSettings key "GoogleStandInStore", names (default: <temp>/google-standin). Each account
// folder holds calendar.json, tasks.json and contacts.json; every read and write takes a lock on
// <file>.lock, so several processes share the data. Sign-in is a plain stand-in: any refresh token,
// authorization code or impersonated user is accepted and is the account's name; the access token
// handed out is "standin:" + the escaped account + "|" + when it was issued (UTC ticks). An account folder
// may hold a file "revoked" with UTC ticks: access tokens issued before then are refused (401), as when
// Google revokes them; a refresh issues a new one.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Google.Apis.Authentication;
using Newtonsoft.Json;

namespace Google
{
    /// <summary>Stand-in: an error answer of the API, with its HTTP status.</summary>
    public class GoogleApiRequestException : Exception
    {
        public HttpStatusCode HttpStatusCode { get; private set; }

        public GoogleApiRequestException(HttpStatusCode status, string message, Exception inner = null)
            : base(message, inner ?? StandIn.WebError(status, message))
        {
            HttpStatusCode = status;
        }
    }

    internal static class StandIn
    {
        const string TokenPrefix = "standin:";
        static readonly object Gate = new object();
        static readonly JsonSerializerSettings Json = new JsonSerializerSettings
        {
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            NullValueHandling = NullValueHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Formatting = Formatting.Indented,
        };

        public static string Folder
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GOOGLE_STANDIN_STORE");
                if (string.IsNullOrEmpty(path)) path = ConfigurationManager.AppSettings["GoogleStandInStore"];
                return string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "google-standin") : path;
            }
        }

        public static string IssueToken(string account)
        {
            return string.IsNullOrWhiteSpace(account) ? null : TokenPrefix + Uri.EscapeDataString(account.Trim()) + "|" + DateTime.UtcNow.Ticks;
        }

        public static string AccountOfToken(string token)
        {
            if (token == null) return null;
            if (token.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) token = token.Substring(7);
            if (!token.StartsWith(TokenPrefix)) return null;
            var parts = token.Substring(TokenPrefix.Length).Split('|');
            var account = Uri.UnescapeDataString(parts[0]);
            var revoked = Path.Combine(AccountFolder(account), "revoked");
            long issued;
            if (parts.Length > 1 && long.TryParse(parts[1], out issued) && File.Exists(revoked) && issued <= long.Parse(File.ReadAllText(revoked).Trim())) return null;
            return account;
        }

        public static string AccountFolder(string account)
        {
            var safe = new string(account.Trim().ToLowerInvariant().Select(c => char.IsLetterOrDigit(c) || "@.-_".IndexOf(c) >= 0 ? c : '_').ToArray());
            return Path.Combine(Folder, safe);
        }

        /// <summary>The account a service call acts for: the token its authenticator puts on a request.</summary>
        public static string Account(IAuthenticator authenticator)
        {
            var request = (HttpWebRequest)WebRequest.Create("https://www.googleapis.com/");
            if (authenticator != null) authenticator.ApplyAuthenticationToRequest(request);
            var account = AccountOfToken(request.Headers[HttpRequestHeader.Authorization]);
            if (account == null) throw new GoogleApiRequestException(HttpStatusCode.Unauthorized, "Invalid Credentials");
            return account;
        }

        /// <summary>Runs work on one of the account's files under the cross-process lock; saves it when asked or when defaults were added.</summary>
        public static R Use<T, R>(string account, string name, bool write, Func<T, R> work) where T : IStoreFile, new()
        {
            var dir = AccountFolder(account);
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, name + ".json");
            lock (Gate)
            using (var fileLock = new FileStream(file + ".lock", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                for (var tries = 0; ; tries++)
                {
                    try { fileLock.Lock(0, 1); break; }
                    catch (IOException) { if (tries > 500) throw; Thread.Sleep(20); }
                }
                try
                {
                    var data = File.Exists(file) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(file), Json) : default(T);
                    if (data == null) data = new T();
                    write |= data.Init(account);
                    var result = work(data);
                    if (write)
                    {
                        File.WriteAllText(file + ".tmp", JsonConvert.SerializeObject(data, Json));
                        if (File.Exists(file)) File.Replace(file + ".tmp", file, null); else File.Move(file + ".tmp", file);
                    }
                    return result;
                }
                finally { fileLock.Unlock(0, 1); }
            }
        }

        /// <summary>A copy that shares nothing with the store (what a caller gets back, as over the wire).</summary>
        public static T Copy<T>(T item)
        {
            return item == null ? item : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(item, Json), Json);
        }

        public static string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }

        public static string Stamp(DateTime utc)
        {
            return utc.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
        }

        /// <summary>An RFC 3339 time or a date (taken as local midnight) as UTC; null when empty.</summary>
        public static DateTime? Utc(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeLocal);
        }

        public static void Require(bool condition, HttpStatusCode status, string message)
        {
            if (!condition) throw new GoogleApiRequestException(status, message);
        }

        /// <summary>The WebException a client sees for an error answer, with its HTTP response.</summary>
        public static WebException WebError(HttpStatusCode status, string message)
        {
            return new WebException("The remote server returned an error: (" + (int)status + ") " + message + ".",
                null, WebExceptionStatus.ProtocolError, Response(status));
        }

        /// <summary>An HTTP answer with a status and a body.</summary>
        public static HttpWebResponse Response(HttpStatusCode status, byte[] body = null)
        {
            try
            {
                var response = (StatusResponse)FormatterServices.GetUninitializedObject(typeof(StatusResponse));
                response._status = status;
                response._body = body ?? new byte[0];
                return response;
            }
            catch (Exception) { return null; }
        }

        class StatusResponse : HttpWebResponse
        {
            internal HttpStatusCode _status;
            internal byte[] _body;
#pragma warning disable 618
            StatusResponse(SerializationInfo info, StreamingContext context) : base(info, context) { }
#pragma warning restore 618
            public override HttpStatusCode StatusCode { get { return _status; } }
            public override string StatusDescription { get { return _status.ToString(); } }
            public override Stream GetResponseStream() { return new MemoryStream(_body); }
            public override void Close() { }
            protected override void Dispose(bool disposing) { }
        }
    }

    internal interface IStoreFile
    {
        /// <summary>Adds what a new account has (primary calendar, default task list); true when something was added.</summary>
        bool Init(string account);
    }
}

namespace Google.Apis.Authentication
{
    /// <summary>Stand-in: puts the caller's credentials on a request.</summary>
    public interface IAuthenticator
    {
        void ApplyAuthenticationToRequest(HttpWebRequest request);
    }
}

namespace Google.Apis.Requests
{
    /// <summary>Stand-in: a service that makes requests.</summary>
    public interface IRequestProvider
    {
    }

    /// <summary>Stand-in: one API call; Fetch() signs it with the service's authenticator and runs it on the store.</summary>
    public class ServiceRequest<TResponse>
    {
        readonly IAuthenticator _authenticator;
        internal Func<string, TResponse> Run;

        internal ServiceRequest(IAuthenticator authenticator, Func<string, TResponse> run = null)
        {
            _authenticator = authenticator;
            Run = run;
        }

        /// <summary>The partial-response field list; the stand-in always answers with whole items.</summary>
        public string FieldsMask { get; set; }

        public TResponse Fetch()
        {
            return Run(StandIn.Account(_authenticator));
        }
    }
}

namespace Google.Apis.Util
{
    /// <summary>Stand-in: the text of an enum member (a scope's URL).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        public string Text { get; private set; }
        public StringValueAttribute(string text) { Text = text; }
    }

    public static class Utilities
    {
        public static string GetStringValue(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field == null ? null : field.GetCustomAttribute<StringValueAttribute>();
            return attribute != null ? attribute.Text : value.ToString();
        }
    }
}

// 007 imports these namespaces without using a type from them.
namespace Google.Apis.Discovery { internal static class NamespaceHolder { } }
namespace Google.Apis.Http { internal static class NamespaceHolder { } }
