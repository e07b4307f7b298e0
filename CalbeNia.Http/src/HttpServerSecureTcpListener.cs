using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace CalbeNia.Http
{
    /// <summary>
    /// HTTPS Listener (SSL)
    /// </summary>
    public class HttpServerSecureTcpListener : HttpServerTcpListener
    {        
        protected X509Certificate certificate;

        /// <summary>
        /// Server Certificate
        /// </summary>
        public X509Certificate Certificate
        {
            get { return certificate; }
            set { certificate = value; }
        }

        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="server">Server Pointer</param>
        public HttpServerSecureTcpListener(HttpServer server)
            : this(server, 443)
        {
        }

        /// <summary>
        /// Construction with port
        /// </summary>
        /// <param name="server">Server Pointer</param>
        /// <param name="port">Port</param>
        public HttpServerSecureTcpListener(HttpServer server, int port)
            : base(server, port)
        {
        }

        /// <summary>
        /// Authenticate client over SSL and handle its request
        /// </summary>
        /// <param name="state">TcpClient Status</param>
        protected override void RequestHandler(object state)
        {
            using (TcpClient client = (TcpClient)state) {
                SslStream stream = new SslStream(client.GetStream());

                try {
                    stream.AuthenticateAsServer(certificate);
                }
                catch
                {
                    return;
                }
                server.HandleRequest(stream);
            }
        }

        /// <summary>
        /// Load Certificate from file
        /// </summary>
        /// <param name="x509cert">Filename</param>
        public void LoadCertificateFromFile(string x509cert)
        {
            certificate = new X509Certificate2(x509cert);
        }
    }
}
