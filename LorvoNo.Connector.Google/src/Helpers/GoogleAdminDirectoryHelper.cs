/*
 * Reads the users of a Google domain from the Admin Directory users endpoint and turns each into a
 * GoogleUserProfile. GetRequestUrl builds the query for one page, and ReadAllUsers sends one
 * authenticated request per page and yields profiles as it deserializes them. The nextPageToken of
 * one response feeds the URL of the next request, so pages are fetched strictly in order and only
 * while the caller keeps enumerating.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace LorvoNo.Connector.Google.Helpers
{
    public class GoogleAdminDirectoryHelper
    {
        #region Google Response Classes

        protected class UserResponse
        {
            public string kind { get; set; }
            public User[] users { get; set; }
            public string nextPageToken { get; set; }
        }

        protected class User
        {
            public string id { get; set; }
            public string primaryEmail { get; set; }
            public UserName name { get; set; }
            public UserEmail[] emails { get; set; }
            public bool suspended { get; set; }
        }

        protected class UserName
        {
            public string givenName { get; set; }
            public string familyName { get; set; }
            public string fullName { get; set; }
        }

        protected class UserEmail
        {
            public string address { get; set; }
        }

        #endregion

        /// <summary>
        /// The domain is escaped, and pageToken and maxResults are appended only when given. For
        /// example, pageToken T and maxResults 50 give
        /// ?domain=&lt;domain&gt;&amp;pageToken=T&amp;maxResults=50, while neither gives just
        /// ?domain=&lt;domain&gt;.
        /// </summary>
        private static string GetRequestUrl(string domainName, string pageToken, int? maxResults)
        {
            var options = new List<string>();
            if (!String.IsNullOrWhiteSpace(pageToken))
            {
                options.Add(String.Format("pageToken={0}", pageToken));
            }

            if (maxResults.HasValue)
            {
                options.Add(String.Format("maxResults={0}", maxResults.Value));
            }

            return String.Format(
                "https://www.googleapis.com/admin/directory/v1/users?domain={0}{1}",
                Uri.EscapeDataString(domainName),
                options.Any() ? "&" + String.Join("&", options) : String.Empty);
        }

        /// <summary>
        /// Runs as an iterator, so no request is sent until enumeration starts, and each later page
        /// is fetched only when the caller moves past the previous page's last profile. With
        /// retrieveAllResults false, only the first page is returned.
        /// </summary>
        public static IEnumerable<GoogleUserProfile> ReadAllUsers(
            GoogleAuthenticator authenticator, string domainName, int? maxResults = null, bool retrieveAllResults = true)
        {
            var requestUri = GetRequestUrl(domainName, null, maxResults);

            var request = (HttpWebRequest)WebRequest.Create(requestUri);
            authenticator.Authenticator.ApplyAuthenticationToRequest(request);

            while (true)
            {
                // GetResponse throws a WebException for error statuses such as 401, which
                // IsUnauthorizedResponse can recognise; the check below covers any non-2xx status
                // that still returns normally.
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode < HttpStatusCode.OK || response.StatusCode >= HttpStatusCode.MultipleChoices)
                    {
                        throw new Exception(String.Format("Unable to access Google Admin Directory services: {0} {1}", response.StatusCode, response.StatusDescription));
                    }

                    var responseReader = new StreamReader(response.GetResponseStream());
                    var responseString = responseReader.ReadToEnd();
                    var responseObject = JsonConvert.DeserializeObject<UserResponse>(responseString);
                    if (responseObject != null && responseObject.users != null)
                    {
                        foreach (var item in responseObject.users)
                        {
                            // FullName falls back to the primary address when no name object came
                            // back, and EmailAddresses stays null when no emails array came back.
                            yield return new GoogleUserProfile
                            {
                                PrimaryEmailAddress = item.primaryEmail,
                                FullName = item.name != null ? item.name.fullName : item.primaryEmail,
                                EmailAddresses = item.emails != null ? item.emails.Select(c => c.address).ToArray() : null
                            };
                        }
                    }

                    // Paging stops when only the first page is asked for, or when a response has no nextPageToken or cannot be read as JSON.
                    if (retrieveAllResults && responseObject != null && !String.IsNullOrWhiteSpace(responseObject.nextPageToken))
                    {
                        requestUri = GetRequestUrl(domainName, responseObject.nextPageToken, maxResults);

                        // A new request is built and authenticated for each page, since an
                        // HttpWebRequest can be sent only once.
                        request = (HttpWebRequest)WebRequest.Create(requestUri);
                        authenticator.Authenticator.ApplyAuthenticationToRequest(request);

                        continue;
                    }

                    break;
                }
            }
        }
    }
}
