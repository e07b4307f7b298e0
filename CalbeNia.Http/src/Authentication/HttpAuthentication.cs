/*
 * Base for schemes that check a request's Authorization header against an in-memory account list.
 * Subclasses implement Authenticate and look users up with FindAccount. On failure they call
 * SendNeedAuthorization, which writes the 401 challenge to the client itself and yields false.
 */
using System.Collections.Generic;

namespace CalbeNia.Http.Authentication
{
    public abstract class HttpAuthentication
    {
        protected string realm = "Realm";
        protected List<HttpAuthenticationAccount> accounts = new List<HttpAuthenticationAccount>();

        /// <summary>
        /// List of Authenticated accounts
        /// </summary>
        public List<HttpAuthenticationAccount> Accounts
        {
            get { return accounts; }
            set { accounts = value; }
        }

        /// <summary>
        /// Realm
        /// </summary>
        public string Realm
        {
            get { return realm; }
            set { realm = value; }
        }

        /// <summary>
        /// Authenticate Request
        /// </summary>
        /// <param name="request">Request</param>
        /// <returns>Will return true on authenticated client</returns>
        public abstract bool Authenticate(Request request);

        /// <summary>
        /// Builds the challenge header from the scheme, the realm and the options joined by spaces.
        /// For example, Basic with no options gives: Basic realm="Realm". It then writes a 401 with
        /// a short text body to the request's stream.
        /// </summary>
        protected virtual bool SendNeedAuthorization(Request request, string algorithm, params string[] options)
        {
            string opt = string.Empty;
            if (options != null && options.Length > 0)
                opt = " " + string.Join(" ", options);

            Response response = new Response(401);
            response.ResponseHeaders["WWW-Authenticate"] = algorithm + " realm=\"" + realm + "\"" + opt;
            response.SetResponseStream("You're unauthorized to view this page without proper credentials");
            response.Send(request);

            // Always false, so Authenticate can return this call directly as its failed result.
            return false;
        }

        /// <summary>
        /// Linear scan with case-sensitive string equality; the first account with that name wins,
        /// and null means no such user.
        /// </summary>
        protected HttpAuthenticationAccount FindAccount(string name)
        {
            foreach (HttpAuthenticationAccount account in accounts)
                if (account.Username == name)
                    return account;

            return null;
        }
    }
}
