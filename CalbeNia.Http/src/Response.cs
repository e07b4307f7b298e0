using System;
using System.Text;
using System.Collections.Generic;
using System.IO;

namespace CalbeNia.Http
{
    /// <summary>
    /// Http Response Instance
    /// </summary>
    public class Response
    {
        private int responseCode = 200;
        private string responseReason = "OK";
        private RequestHeaderCollection responseHeaders = new RequestHeaderCollection();
        private Stream responseStream;

        /// <summary>
        /// Response Code
        /// </summary>
        public int ResponseCode
        {
            get { return responseCode; }
            set { responseCode = value; }
        }

        /// <summary>
        /// Response Reason
        /// </summary>
        public string ResponseReason
        {
            get { return responseReason; }
            set { responseReason = value; }
        }

        /// <summary>
        /// Response Data/Body Stream
        /// </summary>
        public Stream ResponseStream
        {
            get { return responseStream; }
            set { responseStream = value; }
        }

        /// <summary>
        /// Response Headers
        /// </summary>
        public RequestHeaderCollection ResponseHeaders
        {
            get { return responseHeaders; }
            set { responseHeaders = value; }
        }

        /// <summary>
        /// Construction
        /// </summary>
        public Response()
        {
        }

        /// <summary>
        /// Construction with HttpStatusCode
        /// </summary>
        /// <param name="code">HttpStatusCode Instance</param>
        public Response(HttpStatusCode code)
        {
            responseCode = code.Code;
            responseReason = code.Reason;
        }
        
        /// <summary>
        /// Construction with HttpStatusCode value
        /// </summary>
        /// <param name="responseCode">Code Value</param>
        public Response(int responseCode)
            : this(HttpStatusCodeCollection.GetStatus(responseCode))
        {
        }

        /// <summary>
        /// Set Response Stream from buffer
        /// </summary>
        /// <param name="buffer">Data buffer</param>
        public void SetResponseStream(string buffer)
        {
            responseStream = new MemoryStream(new UTF8Encoding(false).GetBytes(buffer));
            responseStream.Position = 0;
        }

        /// <summary>
        /// Send Response to requested client stream
        /// </summary>
        /// <param name="request"></param>
        public void Send(Request request)
        {
            Send(request.Stream);
        }

        /// <summary>
        /// Send Response to requested destination stream
        /// </summary>
        /// <param name="destination">Destination</param>
        public void Send(Stream destination)
        {
            BufferedStream stream = new BufferedStream(destination);

            // Defualt headers
            SetDefaultHeaders();

            // Status
            WriteLine(stream, "HTTP/1.1 " + responseCode + " " + responseReason);

            // Headers
            foreach (KeyValuePair<string, string> pair in responseHeaders)
                WriteLine(stream, pair.Key + ": " + pair.Value);

            if (responseStream != null && responseHeaders.ContainsKey("Content-Length") == false) {
                try {
                    WriteLine(stream, "Content-Length: " + (responseStream.Length - responseStream.Position));
                }
                catch {
                }
            }

            WriteLine(stream, "");

            // Response Body
            SendResponseStream(stream);

            stream.Flush();
        }

        protected void SendResponseStream(Stream stream)
        {
            if (responseStream != null)
            {
                byte[] buffer = new byte[4096];
                while (true) {
                    int bytesRead = responseStream.Read(buffer, 0, buffer.Length);
                    if (bytesRead <= 0)
                        break;

                    stream.Write(buffer, 0, bytesRead);
                }
            }
        }

        /// <summary>
        /// Various default headers
        /// </summary>
        protected void SetDefaultHeaders()
        {
            responseHeaders.SetDefault("Server", "calbeNia HTTP.NET Server");
            responseHeaders.SetDefault("Date", DateTime.Now.ToString());
            responseHeaders.SetDefault("Content-Type", "text/plain; charset=utf-8");
        }

        /// <summary>
        /// Send single line
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="line">Line</param>
        protected void WriteLine(Stream stream, string line)
        {
            Write(stream, line + "\r\n");
        }

        /// <summary>
        /// Write buffer to stream
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="value">Buffer</param>
        protected void Write(Stream stream, string value)
        {
            byte[] buffer = Encoding.ASCII.GetBytes(value);
            stream.Write(buffer, 0, buffer.Length);
        }
    }
}
