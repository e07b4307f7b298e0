// Stand-in for Google's Admin Directory server (users.list), which 007 calls over raw HTTP: requests to
// https://www.googleapis.com/admin/directory/v1/users are answered here from the store (see StandIn.cs).
// The users of a domain are the accounts "name@domain" that have a folder in the store; the answer is paged
// with maxResults (default 100) and pageToken/nextPageToken. The handler is registered when the sign-in
// stand-in is first used (GoogleAuthenticationServer).
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using System.Web;
using Newtonsoft.Json;

namespace Google
{
    internal class DirectoryRequest : HttpWebRequest
    {
        const string Prefix = "https://www.googleapis.com/admin/directory/v1/";
        Uri _uri;
        WebHeaderCollection _headers;

#pragma warning disable 618
        DirectoryRequest(SerializationInfo info, StreamingContext context) : base(info, context) { }
#pragma warning restore 618

        class Creator : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                var request = (DirectoryRequest)FormatterServices.GetUninitializedObject(typeof(DirectoryRequest));
                request._uri = uri;
                request._headers = new WebHeaderCollection();
                return request;
            }
        }

        public static void Register()
        {
            WebRequest.RegisterPrefix(Prefix, new Creator());
        }

        public override Uri RequestUri { get { return _uri; } }
        public override WebHeaderCollection Headers { get { return _headers; } set { _headers = value; } }

        public override WebResponse GetResponse()
        {
            var account = StandIn.AccountOfToken(_headers[HttpRequestHeader.Authorization]);
            if (account == null) throw StandIn.WebError(HttpStatusCode.Unauthorized, "Unauthorized");
            var query = HttpUtility.ParseQueryString(_uri.Query);
            // Only a domain query is accepted; the service also takes a customer parameter such as
            // my_customer, which this stub refuses with 400.
            if (!_uri.AbsolutePath.EndsWith("/users") || string.IsNullOrEmpty(query["domain"]))
                throw StandIn.WebError(HttpStatusCode.BadRequest, "Bad Request");
            int max, skip;
            if (!int.TryParse(query["maxResults"], out max) || max < 1 || max > 500) max = 100;
            // The page token here is a plain offset, and a non-numeric one restarts at the first
            // page; the service's tokens are opaque.
            int.TryParse(query["pageToken"], out skip);
            var suffix = "@" + query["domain"].ToLowerInvariant();
            var all = System.IO.Directory.Exists(StandIn.Folder)
                ? System.IO.Directory.GetDirectories(StandIn.Folder).Select(Path.GetFileName).Where(n => n.EndsWith(suffix)).OrderBy(n => n).ToList()
                : new System.Collections.Generic.List<string>();
            var page = all.Skip(skip).Take(max).ToList();
            var body = JsonConvert.SerializeObject(new
            {
                kind = "admin#directory#users",
                users = page.Select(n => new { id = n, primaryEmail = n, name = new { fullName = n.Substring(0, n.Length - suffix.Length) }, emails = new[] { new { address = n } } }),
                nextPageToken = skip + page.Count < all.Count ? (skip + page.Count).ToString() : null,
            });
            return StandIn.Response(HttpStatusCode.OK, Encoding.UTF8.GetBytes(body));
        }
    }
}
