/*
 * Provides static helpers for account setup, each of which builds its own authenticator. Adding a
 * user makes one calendar request purely to drive authentication, then reports the email and
 * refresh token this produced. Listing domain users starts from the global refresh token and
 * writes the refreshed tokens back to the static properties once enumeration completes. Testing
 * domain access reads users from the admin directory and returns the resulting refresh token.
 */
using Google.Apis.Authentication.OAuth2;
using Google.Apis.Calendar.v3;
using LorvoNo.Connector.Google.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace LorvoNo.Connector.Google
{
    public static class GoogleUserManager
    {
        public static String GlobalAuthToken { get; set; }
        public static String GlobalRefreshToken { get; set; }

        public static String AddUser(String email, out String filledInUserEmail)
        {
            var authNew = new GoogleAuthenticator(false, null);

            //try a random call
            var svc = new GoogleServiceWrapper<CalendarService>(authNew, new CalendarService(authNew.Authenticator));
            // The calendar list is discarded; the call exists for its effect on authNew, whose
            // email and refresh token are read next.
            var calendars = svc.Execute((svcInstance) => svcInstance.CalendarList.List().Fetch());

            filledInUserEmail = authNew.LastAuthenticatedEMail;
            return authNew.LastRefreshToken;
        }

        public static IEnumerable<GoogleUserProfile> GetUsersForDomain(String domainName)
        {
            var authenticator = new GoogleAuthenticator(false, null);
            authenticator.LastRefreshToken = GlobalRefreshToken;
            authenticator.RequestScope = GoogleAuthenticator.Scopes.Profiles;
            // The request is created only so authentication is applied through the authenticator,
            // and it is not sent here.
            var request = (HttpWebRequest)WebRequest.Create("https://www.google.com");
            authenticator.Authenticator.ApplyAuthenticationToRequest(request);

            // This is an iterator, so nothing runs until the caller enumerates. The tokens below
            // are stored only if enumeration reaches the end, and stopping early leaves the
            // statics unchanged.
            foreach (var item in GoogleAdminDirectoryHelper.ReadAllUsers(authenticator, domainName, null, true))
            {
                yield return item;
            }
            GlobalRefreshToken = authenticator.LastRefreshToken;
            GlobalAuthToken = authenticator.LastAccessToken;
        }

        public static String TestDomainAuthentication(String domainName)
        {
            GoogleAuthenticator authenticator = new GoogleAuthenticator(false, null);

            authenticator.RequestScope = GoogleAuthenticator.Scopes.Profiles;
            var request = (HttpWebRequest)WebRequest.Create("https://www.google.com");
            authenticator.Authenticator.ApplyAuthenticationToRequest(request);


            // ToArray forces the lazy read to happen, the users are discarded, and any failure
            // surfaces as an exception before the token is returned.
            GoogleAdminDirectoryHelper.ReadAllUsers(authenticator, domainName, 1, false).ToArray();

            return authenticator.LastRefreshToken;
        }
    }
}
