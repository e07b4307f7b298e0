/*
 * Fixed table of HTTP status codes and their reason phrases, filled once in the static constructor
 * and only read afterwards. Response(int) looks codes up here through GetStatus to build its
 * status line.
 */
using System;
using System.Collections.Generic;

namespace CalbeNia.Http
{
    /// <summary>
    /// Collection of Http Status Code
    /// </summary>
    public static class HttpStatusCodeCollection
    {
        /// <summary>
        /// Keyed by numeric code; each value's Code equals its key.
        /// </summary>
        private static SortedDictionary<int, HttpStatusCode> statusCodes;

        /// <summary>
        /// Static Construction
        /// </summary>
        static HttpStatusCodeCollection()
        {
            // Runs once before the first GetStatus call; assigning by index means a repeated code
            // would overwrite rather than throw.
            statusCodes = new SortedDictionary<int, HttpStatusCode>();

            // Success codes 200 to 207; every number in that range is listed.
            statusCodes[200] = new HttpStatusCode(200, "OK");
            statusCodes[201] = new HttpStatusCode(201, "Created");
            statusCodes[202] = new HttpStatusCode(202, "Accepted");
            statusCodes[203] = new HttpStatusCode(203, "Non-Authoritative Information");
            statusCodes[204] = new HttpStatusCode(204, "No Content");
            statusCodes[205] = new HttpStatusCode(205, "Reset Content");
            statusCodes[206] = new HttpStatusCode(206, "Partial Content");
            statusCodes[207] = new HttpStatusCode(207, "Multi-Status");

            // Redirection codes 300 to 307, all present.
            statusCodes[300] = new HttpStatusCode(300, "Multiple Choices");
            statusCodes[301] = new HttpStatusCode(301, "Moved Permanently");
            statusCodes[302] = new HttpStatusCode(302, "Found");
            statusCodes[303] = new HttpStatusCode(303, "See Other");
            statusCodes[304] = new HttpStatusCode(304, "Not Modified");
            statusCodes[305] = new HttpStatusCode(305, "Use Proxy");
            statusCodes[306] = new HttpStatusCode(306, "Switch Proxy");
            statusCodes[307] = new HttpStatusCode(307, "Temporary Redirect");

            // Client errors: 400 to 417 in full, then only the codes listed below, so for instance
            // 418 to 421 are absent.
            statusCodes[400] = new HttpStatusCode(400, "Bad Request");
            statusCodes[401] = new HttpStatusCode(401, "Unauthorized");
            statusCodes[402] = new HttpStatusCode(402, "Payment Required");
            statusCodes[403] = new HttpStatusCode(403, "Forbidden");
            statusCodes[404] = new HttpStatusCode(404, "Not Found");
            statusCodes[405] = new HttpStatusCode(405, "Method Not Allowed");
            statusCodes[406] = new HttpStatusCode(406, "Not Acceptable");
            statusCodes[407] = new HttpStatusCode(407, "Proxy Authentication Required");
            statusCodes[408] = new HttpStatusCode(408, "Request Timeout");
            statusCodes[409] = new HttpStatusCode(409, "Conflict");
            statusCodes[410] = new HttpStatusCode(410, "Gone");
            statusCodes[411] = new HttpStatusCode(411, "Length Required");
            statusCodes[412] = new HttpStatusCode(412, "Precondition Failed");
            statusCodes[413] = new HttpStatusCode(413, "Request Entity Too Large");
            statusCodes[414] = new HttpStatusCode(414, "Request-URI Too Long");
            statusCodes[415] = new HttpStatusCode(415, "Unsupported Media Type");
            statusCodes[416] = new HttpStatusCode(416, "Requested Range Not Satisfiable");
            statusCodes[417] = new HttpStatusCode(417, "Expectation Failed");
            statusCodes[422] = new HttpStatusCode(422, "Unprocessable Entity");
            statusCodes[423] = new HttpStatusCode(423, "Locked");
            statusCodes[424] = new HttpStatusCode(424, "Failed Dependency");
            // The reason text is stored with its trailing spaces, and Response.Send writes it into
            // the status line as is.
            statusCodes[425] = new HttpStatusCode(425, "Unordered Collection    ");
            statusCodes[426] = new HttpStatusCode(426, "Upgrade Required");
            statusCodes[449] = new HttpStatusCode(449, "Retry With");

            // Server errors: 500 to 507, 509 and 510; 508 is not listed.
            statusCodes[500] = new HttpStatusCode(500, "Internal Server Error");
            statusCodes[501] = new HttpStatusCode(501, "Not Implemented");
            statusCodes[502] = new HttpStatusCode(502, "Bad Gateway");
            statusCodes[503] = new HttpStatusCode(503, "Service Unavailable");
            statusCodes[504] = new HttpStatusCode(504, "Gateway Timeout");
            statusCodes[505] = new HttpStatusCode(505, "HTTP Version Not Supported");
            statusCodes[506] = new HttpStatusCode(506, "Variant Also Negotiates");
            statusCodes[507] = new HttpStatusCode(507, "Insufficient Storage");
            statusCodes[509] = new HttpStatusCode(509, "Bandwidth Limit Exceeded");
            statusCodes[510] = new HttpStatusCode(510, "Not Extended");
        }

        /// <summary>
        /// Get status by code number
        /// </summary>
        /// <param name="code">Code Number</param>
        /// <returns>Instance of HttpStatusCode or null</returns>
        public static HttpStatusCode GetStatus(int code)
        {
            // For example, GetStatus(404) gives the entry with reason Not Found. Any code outside
            // the table, such as 418, gives null, which the caller has to handle.
            HttpStatusCode result = null;
            if (statusCodes.TryGetValue(code, out result))
                return result;

            return null;
        }
    }
}
