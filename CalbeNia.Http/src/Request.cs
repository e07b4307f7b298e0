using System;
using System.Collections.Generic;

namespace CalbeNia.Http
{
    /// <summary>
    /// Http Request class
    /// </summary>
    public class Request
    {
        private RequestParserState state;
        private RequestMethod method;
        private string methodString;
        private string requestUri;
        private RequestProtocolVersion protocolVersion;
        private RequestHeaderCollection headers = new RequestHeaderCollection();
        private string lastParsedHeader;
        private RequestStream stream;

        /// <summary>
        /// Current state of request parsing
        /// </summary>
        public RequestParserState State
        {
            get { return state; }
            internal set { state = value; }
        }

        /// <summary>
        /// Method of this request (in Enum)
        /// </summary>
        public RequestMethod Method
        {
            get { return method; }
            internal set { method = value; }
        }

        /// <summary>
        /// Current Request method (in string)
        /// </summary>
        public string MethodString
        {
            get { return methodString; }
            internal set { methodString = value; }
        }

        /// <summary>
        /// Request URI
        /// </summary>
        public string RequestURI
        {
            get { return requestUri; }
            internal set { requestUri = value; }
        }

        /// <summary>
        /// Request Protocol version (Http 1.0/1.1)
        /// </summary>
        public RequestProtocolVersion ProtocolVersion
        {
            get { return protocolVersion; }
            internal set { protocolVersion = value; }
        }

        /// <summary>
        /// List of Request Headers
        /// </summary>
        public RequestHeaderCollection Headers
        {
            get { return headers; }
            internal set { headers = value; }
        }

        /// <summary>
        /// Stream Instance to Client
        /// </summary>
        public RequestStream Stream
        {
            get { return stream; }
            internal set { stream = value; }
        }

        internal string LastParsedHeader
        {
            get { return lastParsedHeader; }
            set { lastParsedHeader = value; }
        }

        /// <summary>
        /// Construction
        /// </summary>
        public Request()
        {
        }

        /// <summary>
        /// Fetch request URI into proper format
        /// </summary>
        /// <returns>Purified request URI</returns>
        public string GetRequestUriPurified()
        {
            if (string.IsNullOrEmpty(requestUri))
                return "/";

            if (requestUri[0] != '/')
                return "/" + requestUri;

            return requestUri;
        }
    }
}
