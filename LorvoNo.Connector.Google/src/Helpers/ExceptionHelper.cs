/*
 * Reports whether an exception, or any exception nested inside it through InnerException, is a
 * WebException carrying an HTTP 401 Unauthorized response. The walk stops at the first match, and
 * a null exception or a chain without one gives false.
 */
using System;
using System.Net;

namespace LorvoNo.Connector.Google.Helpers
{
    public static class ExceptionHelper
    {
        public static bool IsUnauthorizedResponse(this Exception ex)
        {
            while (ex != null)
            {
                var webException = ex as WebException;
                if (webException != null)
                {
                    var httpWebResponse = webException.Response as HttpWebResponse;
                    if (httpWebResponse != null && httpWebResponse.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        return true;
                    }
                }

                ex = ex.InnerException;
            }

            return false;
        }
    }
}
