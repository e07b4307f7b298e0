/*
 * Sends a SonoTransaction to a Lotus Notes server as an HTTP POST with one form field, "Data",
 * which holds the XML either encrypted and Base64-encoded or URL-encoded. The reply is turned back
 * into a SonoTransaction. If the request is rejected with 401 or 407, or the reply is the Domino
 * login page, the call retries once, using Basic authentication or a form login. Two static
 * caches, keyed by server, user and password, share state across calls: a cookie container that
 * carries the form-login session cookie into later requests, and a Basic-auth timestamp. A Basic
 * success less than 10 minutes old makes later calls send the header straight away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using Alnerix.Common.Utils;
using Lorvono.LotesNotes.Synchronizer.Data.Entities;


namespace LorvoNo.Connector.Lotus.Notes
{
    public class LotusNotesTransactionDispatcher
    {
        /// <summary>
        /// Selects how a dispatch authenticates. None sends no credentials, Basic adds an
        /// Authorization header, and Form runs PerformLogin before the request.
        /// </summary>
        public enum AuthenticationType
        {
            None,
            Basic,
            Form
        }
        /// <summary>
        /// Read by LotusNotesTransactionServer as well, so the sending and receiving sides must
        /// agree on whether bodies are encrypted.
        /// </summary>
        public static bool UseEncryption = true;
        /// <summary>
        /// The key and IV below are given to LotusNotesEncryption for outgoing requests, for
        /// decrypting replies, and by the server class for incoming data.
        /// </summary>
        public static string EncryptionKey = "YOUR_ENCRYPTION_KEY_HERE";
        public static string EncryptionIV = "12345678";


        /// <summary>
        /// Holds the time of the last request that succeeded with Basic authentication for one
        /// server/user/password key.
        /// </summary>
        internal class ServerAuthenticationCache
        {
            public DateTime LastRequest;
        }
        /// <summary>
        /// Keyed by GetServerHashCode. It is only read or written while holding a lock on its
        /// SyncRoot. Entries are never removed; stale ones are just ignored.
        /// </summary>
        private static readonly SortedDictionary<string, ServerAuthenticationCache> serverAuthCache =
            new SortedDictionary<string, ServerAuthenticationCache>();
        /// <summary>
        /// One container per key, so the session cookie that PerformLogin receives is sent on every
        /// later dispatch with the same credentials.
        /// </summary>
        private static readonly SortedDictionary<string, CookieContainer> serverCookieCache =
            new SortedDictionary<string, CookieContainer>();
        /// <summary>
        /// Both flags are reset at the start of every call to the main overload, including the
        /// nested retry, so they describe only the last attempt.
        /// </summary>
        public static bool LastTransactionAuthBasicFailed;
        public static bool LastTransactionAuthFormFailed;

        /// <summary>
        /// Uses a default timeout of 10000 ms.
        /// </summary>
        public static SonoTransaction DispatchTransaction(string serverAddress, string userName, string password, SonoTransaction transaction)
        {
            return DispatchTransaction(serverAddress, userName, password, transaction, 10000);
        }
        /// <summary>
        /// Logs the transaction and starts the authentication sequence at None with nesting level
        /// 0.
        /// </summary>
        public static SonoTransaction DispatchTransaction(string serverAddress, string userName, string password, SonoTransaction transaction, int timeout)
        {
            Logger.Log(Logger.Level.Debug, "LotusNotesTransferServer", "Sending transaction " + transaction.TransactionNumber + " type " + transaction.TransactionType + " action " + transaction.GetActionName() + " to lotus notes server: " + serverAddress);
            return DispatchTransaction(serverAddress, userName, password, transaction, AuthenticationType.None, 0, timeout);
        }

        /// <summary>
        /// Returns the deserialized reply, or a new empty SonoTransaction when the reply body is
        /// empty. It returns null for a non-200 status, a failed retry, or any exception.
        /// nestedLevel limits retries to one: a level-0 call may recurse at level 1, and a level-1
        /// call never recurses again.
        /// </summary>
        public static SonoTransaction DispatchTransaction(string serverAddress, string userName, string password, SonoTransaction transaction, AuthenticationType authType, int nestedLevel, int timeout)
        {
            String responseString = null;
            LastTransactionAuthBasicFailed = false;
            LastTransactionAuthFormFailed = false;
            try
            {
                var httpWebRequest = (HttpWebRequest)WebRequest.Create(serverAddress );
                // Requests to the same address share one connection group.
                httpWebRequest.ConnectionGroupName = serverAddress;
                // Attaching the shared container means cookies set by an earlier form login are
                // sent with this request.
                httpWebRequest.CookieContainer = GetCookieContainer(serverAddress, userName, password);
                httpWebRequest.Timeout = timeout;
                httpWebRequest.Pipelined = false;
                httpWebRequest.KeepAlive = false;

                // convert transaction to string
                var transactionString = XmlSerializerHelper.SerializeObject(transaction);

                String parameters = null;

                // The Base64 text is placed in the body without URL-escaping. ParseTransaction
                // reads it the same way, without unescaping, and splits only on the first '=' so
                // padding survives.
                if (UseEncryption)
                {
                    var le = new LotusNotesEncryption(EncryptionKey, EncryptionIV);
                    parameters = "Data=" + Convert.ToBase64String(le.Encrypt(transactionString));
                }
                else parameters = "Data=" + HttpUtility.UrlEncode(transactionString).Replace("+", "%20");

                // A Basic success cached within the last 10 minutes overrides the authType passed
                // in, including Form.
                if (ServerNeedsBasicAuthentication(serverAddress, userName, password))
                    authType = AuthenticationType.Basic;
                switch (authType)
                {
                    case AuthenticationType.Basic:
                        // Sends "user:password" in ASCII, Base64-encoded. For example, user "a"
                        // and password "b" give "Basic YTpi".
                        httpWebRequest.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(userName + ":" + password)));
                        break;
                    case AuthenticationType.Form:
                        // PerformLogin stores the session cookie in the same container already
                        // attached to this request. A failed login is only logged, and the request
                        // is still sent.
                        var loginSucceeded = PerformLogin(serverAddress, userName, password);
                        if (!loginSucceeded)
                            Logger.Log(Logger.Level.Error, "LotusNotesTransferServer", "Unable to login via Form Authentication on server: " + serverAddress);
                        break;
                }

                // UTF-8 without a byte-order mark, so the body starts exactly with "Data=".
                var body = new UTF8Encoding(false).GetBytes(parameters);

                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
                httpWebRequest.ContentLength = body.Length;
                using (var requestStream = httpWebRequest.GetRequestStream())
                {
                    requestStream.Write(body, 0, body.Length);
                    requestStream.Flush();
                }
                using (var httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                // GetResponse throws a WebException for most error statuses, so this branch only
                // sees other non-200 statuses that did not throw.
                if (httpWebResponse.StatusCode != HttpStatusCode.OK)
                {
                    Logger.Log(Logger.Level.Error, "LotusNotesTransferServer", "Error response from lotus notes: " + httpWebResponse.StatusCode + " " + httpWebResponse.StatusDescription);
                    httpWebResponse.Close();
                    return null;
                }
                // The Basic timestamp is refreshed only after a 200 response, so a rejected Basic
                // attempt never makes later calls skip straight to Basic.
                if (authType == AuthenticationType.Basic)
                    SetServerNeedsBasicAuthentication(serverAddress, userName, password);
                using (var reader = new StreamReader(httpWebResponse.GetResponseStream()))
                    responseString = reader.ReadToEnd();
                httpWebResponse.Close();
                if (!String.IsNullOrEmpty(responseString))
                {
                    // Check if login required returned (due to wrong or expired session key)
                    if (responseString.Contains("/names.nsf?Login"))
                    {
                        // The first login-page reply triggers one retry with Form authentication.
                        // A second one sets LastTransactionAuthFormFailed and returns null.
                        if (nestedLevel < 1) // nested request not performed yet
                            return DispatchTransaction(serverAddress, userName, password, transaction, AuthenticationType.Form, nestedLevel + 1, timeout);
                        LastTransactionAuthFormFailed = true;
                        Logger.Log(Logger.Level.Error, "LotusNotesTransferServer", "Unable to login via Form Authentication: " + httpWebResponse.StatusDescription + " on server: " + serverAddress);
                        Logger.Log(Logger.Level.Debug, "LotusNotesTransferServer", "Response: " + responseString);
                        return null;
                    }

                    // The reply is decrypted with the same key and IV used for the request. A
                    // reply that is not valid Base64 throws and ends in the general catch with
                    // null.
                    if (UseEncryption)
                    {
                        var le = new LotusNotesEncryption(EncryptionKey, EncryptionIV);
                        responseString = le.Decrypt(Convert.FromBase64String(responseString));
                    }


                    return XmlSerializerHelper.DeserializeObject<SonoTransaction>(responseString);
                }
                // An empty body is logged but still returns a non-null transaction, so callers
                // that only test for null treat it as delivered.
                Logger.Log(Logger.Level.Error, "LotusNotesTransferServer", "Warning, empty response string!");
                return new SonoTransaction();
                }
            }
            catch (WebException ex)
            {
                // A WebException with a response means the server answered with an error status.
                // LastTransactionAuthBasicFailed is set for every such status, not only the
                // authentication ones.
                if (ex.Response != null)
                {
                    Logger.Log(Logger.Level.Error, "LotusNotesTransferServer", "Sending authorization");
                    
                   
                    var resp = (HttpWebResponse)ex.Response;
                    var statusCode = resp.StatusCode;
                    resp.Close();
                    LastTransactionAuthBasicFailed = true;
                    switch (statusCode)
                    {
                        case HttpStatusCode.OK:
                            break;
                        // 401 and 407 both retry once with Basic. If the retry also fails, its own
                        // call logs the error and returns null.
                        case HttpStatusCode.Unauthorized:
                            if (nestedLevel < 1) // nested request not performed yet
                                return DispatchTransaction(serverAddress, userName, password, transaction, AuthenticationType.Basic, nestedLevel + 1, timeout);
                            break;
                        case HttpStatusCode.ProxyAuthenticationRequired:
                            if (nestedLevel < 1) // nested request not performed yet
                                return DispatchTransaction(serverAddress, userName, password, transaction, AuthenticationType.Basic, nestedLevel + 1, timeout);
                            break;
                        default:
                            break;
                    }
                }
                Logger.Log(Logger.Level.Error, "LotusNotesTransferServer", "Unable to commit transaction to server: " + ex.Message);
                Logger.Log(Logger.Level.Debug, "LotusNotesTransferServer", "Stacktrace: " + ex);
                Logger.Log(Logger.Level.Debug, "LotusNotesTransferServer", "Response: " + responseString);

                return null;
            }
            catch (Exception ex)
            {
                Logger.Log(Logger.Level.Error, "LotusNotesTransferServer", "Unable to commit transaction to server: " + ex.Message);
                Logger.Log(Logger.Level.Debug, "LotusNotesTransferServer", "Stacktrace: " + ex);
                Logger.Log(Logger.Level.Debug, "LotusNotesTransferServer", "Response: " + responseString);
                return null;
            }
        }

        private static string GetServerHashCode(string serverAddress, string userName, string password)
        {
            return serverAddress + ":://@" + userName + ":://@" + password;
        }
        /// <summary>
        /// Creates a container on first use for a key and returns that same instance on every later
        /// call.
        /// </summary>
        private static CookieContainer GetCookieContainer(string serverAddress, string userName, string password)
        {
            lock (((ICollection)serverCookieCache).SyncRoot)
            {
                var hashKey = GetServerHashCode(serverAddress, userName, password);
                CookieContainer result = null;
                if (serverCookieCache.TryGetValue(hashKey, out result)) return result;
                result = new CookieContainer();
                serverCookieCache[hashKey] = result;
                return result;
            }
        }

        /// <summary>
        /// Returns true only if a Basic success was recorded for this key within the last 10
        /// minutes. For example, a success 9 minutes ago gives true and one 11 minutes ago gives
        /// false.
        /// </summary>
        private static bool ServerNeedsBasicAuthentication(string serverAddress, string userName, string password)
        {
            lock (((ICollection)serverAuthCache).SyncRoot)
            {
                var hashKey = GetServerHashCode(serverAddress, userName, password);
                ServerAuthenticationCache result;
                if (!serverAuthCache.TryGetValue(hashKey, out result)) return false;
                if (DateTime.Now - result.LastRequest > TimeSpan.FromMinutes(10)) return false;
                return true;
            }
        }

        /// <summary>
        /// Creates the entry on first success, then only refreshes its timestamp.
        /// </summary>
        private static void SetServerNeedsBasicAuthentication(string serverAddress, string userName, string password)
        {
            lock (((ICollection)serverAuthCache).SyncRoot)
            {
                var hashKey = GetServerHashCode(serverAddress, userName, password);
                ServerAuthenticationCache result;
                if (!serverAuthCache.TryGetValue(hashKey, out result))
                {
                    result = new ServerAuthenticationCache();
                    serverAuthCache[hashKey] = result;
                }
                result.LastRequest = DateTime.Now;
            }
        }

        private static bool PerformLogin(string serverAddress, string username, String password)
        {
            try
            {
                var uri = new Uri(serverAddress);
                uri = new Uri(uri.Scheme + "://" + uri.Host + ":" + uri.Port + "/names.nsf?Login");

                var httpWebRequest = (HttpWebRequest)WebRequest.CreateDefault(uri);
                httpWebRequest.ConnectionGroupName = serverAddress;
                httpWebRequest.CookieContainer = GetCookieContainer(serverAddress, username, password);
                httpWebRequest.KeepAlive = false;
                httpWebRequest.Pipelined = false;
                var parameters = new StringBuilder();
                parameters.Append("username=" + HttpUtility.UrlEncode(username));
                parameters.Append("&password=" + HttpUtility.UrlEncode(password));
                parameters.Append("&redirectto=");
                var body = Encoding.UTF8.GetBytes(parameters.ToString());
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
                httpWebRequest.ContentLength = body.Length;
                var requestStream = httpWebRequest.GetRequestStream();
                requestStream.Write(body, 0, body.Length);
                requestStream.Flush();
                var response = (HttpWebResponse)httpWebRequest.GetResponse();
                // The body is read and discarded; only the Set-Cookie header decides the result.
                new StreamReader(response.GetResponseStream()).ReadToEnd();
                var cookie = response.Headers[HttpResponseHeader.SetCookie];
                response.Close();
                return (!String.IsNullOrEmpty(cookie));
            }
            catch (Exception ex)
            {
                Logger.Log(Logger.Level.Debug, "Unable to login via Form authentication: " + ex);
                Logger.Log(Logger.Level.Debug, "Server address: " + serverAddress + " username: " + username);
            }
            return false;
        }

    }
}
