/*
 * Plain-TCP listener that binds every local address on the given port and accepts clients on its
 * own thread while running is set. Each connection goes to the thread pool, where RequestHandler
 * passes its network stream to HttpServer.HandleRequest and closes the client afterwards.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace CalbeNia.Http
{
    /// <summary>
    /// TCP Listener (Normal HTTP) ^_^
    /// </summary>
    public class HttpServerTcpListener : HttpServerListener
    {
        protected int port;
        protected TcpListener listener;

        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="server">Server Pointer</param>
        public HttpServerTcpListener(HttpServer server)
            : this(server, 80)
        {
        }

        /// <summary>
        /// Construction with port
        /// </summary>
        /// <param name="server">Server Pointer</param>
        /// <param name="port">Port</param>
        public HttpServerTcpListener(HttpServer server, int port)
            : base(server)
        {
            // The port must be set before Initialize, which builds the TcpListener from it.
            this.port = port;
            Initialize();
        }

        protected override void Initialize()
        {
            base.Initialize();

            listener = new TcpListener(new IPEndPoint(IPAddress.Any, port));
        }

        public override void Start()
        {
            // The socket starts listening, with a backlog of 50 pending connections, before the
            // accept thread runs.
            listener.Start(50);
            base.Start();
        }

        public override void Stop()
        {
            // running is cleared before the socket stops, so the exception AcceptTcpClient then
            // throws passes the filter below and ends the loop.
            base.Stop();
            listener.Stop();
        }

        protected override void ListenerHandler()
        {
            while (running)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (System.Exception) when (!running)
                {
                    break;
                }
                // Each client runs on a pool thread, so a slow request doesn't hold up accepting
                // the next one.
                ThreadPool.QueueUserWorkItem(RequestHandler, client);
            }
        }

        protected virtual void RequestHandler(object state)
        {
            using ( TcpClient client = (TcpClient)state )
                server.HandleRequest(client.GetStream());
        }
    }
}
