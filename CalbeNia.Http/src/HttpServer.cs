using System.IO;
using System.Collections.Generic;

namespace CalbeNia.Http
{
    /// <summary>
    /// Http Server class
    /// </summary>
    public class HttpServer
    {
        protected List<HttpServerListener> listeners = new List<HttpServerListener>();
        protected HttpServerRequestDelegate requestDelegate;

        /// <summary>
        /// List of available Listeners
        /// </summary>
        public List<HttpServerListener> Listeners
        {
            get { return listeners; }
        }

        /// <summary>
        /// On Request event (Server Processor Entry)
        /// </summary>
        public event HttpServerRequestDelegate Request
        {
            add
            {
                requestDelegate += value;
            }
            remove
            {
                requestDelegate -= value;
            }
        }

        /// <summary>
        /// Construction
        /// </summary>
        public HttpServer() { }

        /// <summary>
        /// Construction, assign server with normal http listener
        /// </summary>
        /// <param name="port">Port</param>
        public HttpServer(int port)
        {
            listeners.Add(new HttpServerTcpListener(this, port));
        }

        /// <summary>
        /// Starting all listener
        /// </summary>
        public void Start()
        {
            foreach (HttpServerListener l in listeners)
                l.Start();
        }

        /// <summary>
        /// Stoping all listener
        /// </summary>
        public void Stop()
        {
            foreach (HttpServerListener l in listeners)
                l.Stop();
        }

        internal void HandleRequest(Stream stream)
        {
            using (stream)
            {
                RequestParser parser = new RequestParser();
                Request request = parser.ParseRequest(new RequestStream(stream));

                // Request Processing
                try
                {
                    if (requestDelegate != null)
                        requestDelegate(this, request);
                }
                catch
                {
                    Response response = new Response(500);

                    response.SetResponseStream("The server cannot serve your request!\r\nPlease try again at a later moment.");
                    response.Send(stream);
                }
            }
        }
    }
}
