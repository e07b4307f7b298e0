using System;

namespace CalbeNia.Http
{
    /// <summary>
    /// Request HTTP Protocol Version
    /// </summary>
    public enum RequestProtocolVersion
    {
        Unknown,
        Http10,
        Http11
    }

    /// <summary>
    /// Request HTTP Protocol Version Parser
    /// </summary>
    public static class RequestProtocolVersionParser
    {
        /// <summary>
        /// Try to parse protocol name
        /// </summary>
        /// <param name="name">Protocol Name</param>
        /// <param name="version">Protocol Version</param>
        /// <returns>True on success</returns>
        public static bool TryParseProtocolVersion(string name, out RequestProtocolVersion version)
        {
            switch (name.ToUpper())
            {
                case "HTTP/1.0":
                    version = RequestProtocolVersion.Http10;
                    return true;

                case "HTTP/1.1":
                    version = RequestProtocolVersion.Http11;
                    return true;

                default:
                    version = RequestProtocolVersion.Unknown;
                    return false;
            }
        }
    }
}
