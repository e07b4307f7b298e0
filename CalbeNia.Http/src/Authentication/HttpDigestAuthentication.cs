/*
 * Checks HTTP Digest credentials by recomputing, from the stored plain-text password, the MD5
 * response the client should have sent and comparing it with the one in the header. The nonce,
 * uri, nc, cnonce and qop are all taken from the client's header as given. A failure at any step
 * sends a Digest 401 carrying a fresh random nonce and returns false.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace CalbeNia.Http.Authentication
{
    /// <summary>
    /// Digest HTTP Authentication
    /// </summary>
    public class HttpDigestAuthentication : HttpAuthentication
    {
        private RandomNumberGenerator random = RandomNumberGenerator.Create();

        /// <summary>
        /// Authenticate Request with Digest HTTP Authentication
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
            Dictionary<string, string> credential = ParseCredentials(authorization);
            if (credential == null || !credential.ContainsKey("username") || !credential.ContainsKey("response"))
                return SendNeedAuthorization(request);

            // Find account
            HttpAuthenticationAccount account = FindAccount(credential["username"]);
            // Hash yields lowercase hex, so the client's response is lowercased before the ordinal
            // comparison.
            if (account != null && GetResponse(account, request.MethodString, credential) == credential["response"].ToLowerInvariant())
                return true;

            return SendNeedAuthorization(request);
        }

        /// <summary>
        /// Read the fields of a Digest Authentication string
        /// </summary>
        /// <param name="authorization">Authorization header</param>
        /// <returns>Fields by name; null for another scheme</returns>
        protected Dictionary<string, string> ParseCredentials(string authorization)
        {
            // Splits once into the scheme and the rest; the scheme must be exactly "Digest",
            // case-sensitive.
            string[] parts = authorization.Trim().Split(new char[] { ' ' }, 2);
            if (parts == null || parts.Length < 2 || parts[0] != "Digest")
                return null;

            Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Each match is name=value, where the value is either a quoted string with backslash
            // escapes kept as written, or a run up to whitespace or a comma. For example,
            // username="u1", nc=00000001 gives username→u1 and nc→00000001. Names ignore case, and
            // a repeated name keeps its last value.
            foreach (Match field in Regex.Matches(parts[1], "(\\w+)\\s*=\\s*(?:\"((?:[^\"\\\\]|\\\\.)*)\"|([^\\s,]*))"))
                fields[field.Groups[1].Value] = field.Groups[2].Success ? field.Groups[2].Value : field.Groups[3].Value;
            return fields;
        }

        /// <summary>
        /// The response a client knowing the account's password sends (RFC 2617, MD5)
        /// </summary>
        protected string GetResponse(HttpAuthenticationAccount account, string method, Dictionary<string, string> credential)
        {
            string nonce, uri, qop, nc, cnonce;
            // Fields the client left out stay null and concatenate as empty text.
            credential.TryGetValue("nonce", out nonce);
            credential.TryGetValue("uri", out uri);
            credential.TryGetValue("nc", out nc);
            credential.TryGetValue("cnonce", out cnonce);
            // HA1 = MD5(user:realm:password) using the server's realm, not the one the client
            // echoed; HA2 = MD5(method:uri).
            string ha1 = Hash(account.Username + ":" + realm + ":" + account.Password);
            string ha2 = Hash(method + ":" + uri);
            // With qop present the response is MD5(HA1:nonce:nc:cnonce:qop:HA2), otherwise
            // MD5(HA1:nonce:HA2).
            return credential.TryGetValue("qop", out qop)
                ? Hash(ha1 + ":" + nonce + ":" + nc + ":" + cnonce + ":" + qop + ":" + ha2)
                : Hash(ha1 + ":" + nonce + ":" + ha2);
        }

        /// <summary>
        /// UTF-8 bytes hashed to 32 lowercase hex digits.
        /// </summary>
        private static string Hash(string value)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder hash = new StringBuilder();
                foreach (byte hex in md5.ComputeHash(Encoding.UTF8.GetBytes(value)))
                    hash.Append(hex.ToString("x2"));
                return hash.ToString();
            }
        }

        protected bool SendNeedAuthorization(Request request)
        {
            // The option string is appended after a space, giving a header of the form Digest
            // realm="Realm" , nonce="<32 hex digits>".
            return SendNeedAuthorization(request, "Digest", ", nonce=\"" + GenerateNonce() + "\"");
        }

        /// <summary>
        /// 16 bytes from the cryptographic generator, written as two hex digits each, 32 characters
        /// in all.
        /// </summary>
        protected string GenerateNonce()
        {
            byte[] buffer = new byte[16];
            random.GetBytes(buffer);

            StringBuilder nonce = new StringBuilder();
            foreach (byte hex in buffer)
                nonce.Append(hex.ToString("x02"));

            return nonce.ToString();
        }

        /// <summary>
        /// Copies up to the first double quote that is neither escaped by a backslash nor the very
        /// first character. For example, "abc"def returns "abc with the leading quote kept.
        /// </summary>
        protected string ReadQuotedString(string value)
        {
            StringBuilder output = new StringBuilder();
            char old = '\0';
            foreach (char ch in value) {
                if (ch == '\"' && old != '\\' && old != '\0')
                    break;

                output.Append(ch);
                old = ch;
            }
            return output.ToString();
        }
    }
}
