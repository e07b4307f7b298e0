/*
 * Reads the request line and headers of an HTTP request, one line at a time from a RequestStream,
 * into a Request. The Request's State drives each step, and parsing stops at the blank line after
 * the headers, leaving any body unread in the stream.
 */
using System;

namespace CalbeNia.Http
{
    /// <summary>
    /// Request State Enum
    /// </summary>
    public enum RequestParserState
    {
        Request,
        Headers,
        /// <summary>
        /// Headers are done; any body is still in the stream.
        /// </summary>
        Data,
        Completed,
        /// <summary>
        /// Stops parsing; ParseRequest then returns null.
        /// </summary>
        Invalid
    }

    /// <summary>
    /// Holds no state of its own; all progress is kept on the Request being filled.
    /// </summary>
    public class RequestParser
    {
        /// <summary>
        /// Parse a Http Request
        /// </summary>
        /// <param name="stream">RequestStream</param>
        /// <returns>Instance or null</returns>
        public Request ParseRequest(RequestStream stream)
        {
            Request parsing = new Request();

            do
            {
                string line = stream.ReadLine();
                // End of stream before the headers finish, or a bare LF blank line, which ReadLine
                // also reports as null, ends with no request.
                if (line == null)
                    return null;

                // parsing
                ParseLine(parsing, line);

                // check
                if (parsing.State == RequestParserState.Invalid)
                    return null;
            } while (parsing.State != RequestParserState.Data);

            // create response stream
            parsing.Stream = stream;

            // your're done!
            return parsing;
        }

        protected void ParseLine(Request request, string line)
        {
            // States other than Request and Headers leave the line unused.
            switch (request.State)
            {
            case RequestParserState.Request:
                request.State = ParseRequestHeader(request, line);
                break;

            case RequestParserState.Headers:
                request.State = ParseHeaders(request, line);
                break;
            }
        }

        protected RequestParserState ParseRequestHeader(Request request, string line)
        {
            // <Request Method> <Request URI> <Http Protocol Version>
            string[] parts = line.Trim().Split(' ', '\t');
            // Needs exactly one space or tab between the three fields, since a doubled separator
            // adds an empty part and fails here. For example, GET /index.html HTTP/1.1 splits into
            // three.
            if (parts.Length != 3)
                return RequestParserState.Invalid;

            // (1) parse method
            request.MethodString = parts[0];

            RequestMethod method;
            if (!RequestMethodParser.TryParseMethod(parts[0], out method))
                return RequestParserState.Invalid;

            request.Method = method;

            // (2) parse request URI
            request.RequestURI = parts[1];

            // (3) parse protocol version
            RequestProtocolVersion protocol;
            if (!RequestProtocolVersionParser.TryParseProtocolVersion(parts[2], out protocol))
                return RequestParserState.Invalid;

            request.ProtocolVersion = protocol;

            return RequestParserState.Headers;
        }

        protected RequestParserState ParseHeaders(Request request, string line)
        {
            // empty line -> end of line
            if (line.Length < 1)
                return RequestParserState.Data;

            // A line starting with a space or tab continues the previous header. Its leading
            // whitespace is dropped and it is appended with no separator, so value "a" followed by
            // line " b" becomes "ab".
            if (" \t".IndexOf(line[0]) >= 0)
            {
                // extend header
                if (string.IsNullOrEmpty(request.LastParsedHeader))
                    return RequestParserState.Invalid;

                request.Headers[request.LastParsedHeader] += line.TrimStart();
            } else {
                if (line.Length < 2)
                    return RequestParserState.Invalid;

                // read new header
                string[] header = line.Split(new char[]{':'}, 2);
                // Splits at the first colon only, so Host: example.com:8080 keeps the port in the
                // value.
                if (header.Length < 2)
                    return RequestParserState.Invalid;

                request.LastParsedHeader = header[0].Trim();
                // A repeated header name replaces the earlier value; names match ignoring case.
                request.Headers[request.LastParsedHeader] = header[1].TrimStart();
            }

            // back to headers stage
            return RequestParserState.Headers;
        }
    }
}
