/*
 * Checks HTTP Basic credentials by decoding the Authorization header from Base64 into
 * user:password, finding the user and comparing the stored plain-text password. Every failed step
 * answers with a Basic 401 challenge and returns false.
 */
using System;
using System.Text;

namespace CalbeNia.Http.Authentication
{
    /// <summary>
    /// Basic HTTP Authentication
    /// </summary>
    public class HttpBasicAuthentication : HttpAuthentication
    {
        /// <summary>
        /// Authenticate Request with Basic HTTP Authentication
        /// </summary>
        /// <param name="request">Request</param>
        /// <returns>Will return true on authenticated client</returns>
        public override bool Authenticate(Request request)
        {
            // Required Authentication
            string authorization;
            if (request.Headers.TryGetValue("Authorization", out authorization) == false ||
                string.IsNullOrEmpty(authorization))
                return SendNeedAuthorization(request);

            // Parse Authorization
            string[] credential = ParseCredentials(authorization).Split(':');
            // Split never returns null; a header in another scheme, or one that fails to decode,
            // yields an empty string, which splits to one element and lands here. Only the first
            // two segments are used, so "u:p:q" compares "p".
            if (credential == null || credential.Length < 2)
                return SendNeedAuthorization(request);

            // Find account
            HttpAuthenticationAccount account = FindAccount(credential[0]);
            if (account != null && account.Password == credential[1])
                return true;

            return SendNeedAuthorization(request);
        }

        /// <summary>
        /// Decode Basic Authentication string
        /// </summary>
        /// <param name="authorization">EncodedString</param>
        /// <returns></returns>
        protected string ParseCredentials(string authorization)
        {
            string[] parts = authorization.Trim().Split(' ');
            // The scheme name is compared case-sensitively and parts are split on single spaces,
            // so an extra space after "Basic" leaves parts[1] empty, which decodes to an empty
            // string.
            if (parts == null || parts.Length < 2 || parts[0] != "Basic")
                return string.Empty;

            try
            {
                byte[] buffer = Convert.FromBase64String(parts[1]);
                // ASCII decoding replaces any byte above 127 with '?'.
                return Encoding.ASCII.GetString(buffer);
            }
            catch {
                return string.Empty;
            }
        }

        protected bool SendNeedAuthorization(Request request)
        {
            return SendNeedAuthorization(request, "Basic");
        }
    }
}
