/*
 * Routes every call on a Google API service through Execute, so failures are handled in one place.
 * When a request is rejected as unauthorized, the shared authenticator's token is invalidated
 * before the exception is rethrown. Any other exception is logged and rethrown. No call is retried
 * here.
 */
using Google.Apis.Authentication.OAuth2;
using Google.Apis.Discovery;
using Google.Apis.Requests;
using Google.GData.Client;
using Google.GData.Contacts;
using LorvoNo.Connector.Google.Helpers;
using System;
using System.Net;

namespace LorvoNo.Connector.Google
{
    public class GoogleServiceWrapper<T> where T : IRequestProvider
    {
        T _service;
        GoogleAuthenticator _authenticator;

        public T Service
        {
            get { return _service; }
        }

        public GoogleServiceWrapper(GoogleAuthenticator authenticator, T instance)
        {
            _authenticator = authenticator;
            _service = instance;
        }

        public void Execute(Action<T> method)
        {
            // Adapts a void call to the generic overload, and the true result is discarded.
            Execute((svc) => { method(svc); return true; });
        }

        public U Execute<U>(Func<T, U> method)
        {
            try
            {
                return method(_service);
            }
            catch (global::Google.GoogleApiRequestException e)
            {
                // Treats the call as unauthorized when either the status code says so or the inner
                // exception passes the IsUnauthorizedResponse check.
                if (e.HttpStatusCode == HttpStatusCode.Unauthorized
                    || e.InnerException.IsUnauthorizedResponse())
                {
                    Logger.Log(Logger.Level.Info, "GoogleServiceWrapper", typeof(T).Name, "Authorization token invalid or expired");
                    _authenticator.InvalidateToken();
                }

                // The bare rethrow keeps the stack trace, and the general catch below does not see
                // this exception, so it is not logged twice.
                throw;
            }
            catch (Exception e)
            {
                Logger.Log(Logger.Level.Info, "GoogleServiceWrapper", typeof(T).Name, "Unable to complete request: " + e.ToString());
                throw;
            }
        }
    }
}
