/*
 * Runs an HttpServer on a loopback port and drives it with HttpWebRequest. Each test picks a free
 * port and attaches a Request handler that builds a Response and calls Send. It starts the server
 * and checks what the client gets back: the echoed body, a 500 page when the handler throws, a
 * port that closes on Stop and reopens on Start, and digest authentication that passes only the
 * registered password.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CalbeNia.Http;
using CalbeNia.Http.Authentication;
using Xunit;

namespace CalbeNia.Http.Tests
{
    public class HttpServerTests
    {
        /// <summary>
        /// Binding port 0 lets the system pick a free port; the listener is stopped at once so
        /// HttpServer can bind that number.
        /// </summary>
        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// HttpWebRequest throws WebException on 4xx and 5xx statuses, so the catch takes the
        /// response from the exception and the 500 and 401 replies can still be read.
        /// </summary>
        private static string Post(int port, string body, out System.Net.HttpStatusCode status)
        {
            var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + port + "/dts");
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            using (var s = request.GetRequestStream()) s.Write(bytes, 0, bytes.Length);
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException ex) { response = (HttpWebResponse)ex.Response; }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                status = response.StatusCode;
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void PostedBodyReachesTheHandlerAndItsResponseComesBack()
        {
            int port = FreePort();
            var server = new HttpServer(port);
            Request seen = null;
            string seenBody = null;
            server.Request += (s, request) =>
            {
                seen = request;
                // Read may return fewer bytes than asked, so the loop runs until all
                // Content-Length bytes are in.
                var buffer = new byte[int.Parse(request.Headers["Content-Length"])];
                int read = 0;
                while (read < buffer.Length) read += request.Stream.Read(buffer, read, buffer.Length - read);
                seenBody = Encoding.UTF8.GetString(buffer);
                var response = new Response(200);
                response.ResponseHeaders["Content-Type"] = "text/xml";
                response.SetResponseStream("<ok>" + seenBody + "</ok>");
                response.Send(request);
            };
            server.Start();

            System.Net.HttpStatusCode status;
            string answer = Post(port, "Data=abc%3D", out status);

            Assert.Equal(System.Net.HttpStatusCode.OK, status);
            // The body reaches the handler still URL-encoded, %3D included.
            Assert.Equal("<ok>Data=abc%3D</ok>", answer);
            Assert.Equal(RequestMethod.Post, seen.Method);
            Assert.Equal("/dts", seen.GetRequestUriPurified());
        }

        [Fact]
        public void AHandlerThatThrowsGivesTheServerError()
        {
            int port = FreePort();
            var server = new HttpServer(port);
            // The exception escapes the handler, and the server must answer with status 500 and
            // its own error text.
            server.Request += (s, request) => { throw new IOException("broken"); };
            server.Start();

            System.Net.HttpStatusCode status;
            string answer = Post(port, "Data=x", out status);

            Assert.Equal(System.Net.HttpStatusCode.InternalServerError, status);
            Assert.StartsWith("The server cannot serve your request!", answer);
        }

        [Fact]
        public void StopClosesTheListenerAndStartOpensItAgain()
        {
            int port = FreePort();
            var server = new HttpServer(port);
            server.Request += (s, request) => { var response = new Response(200); response.SetResponseStream("again"); response.Send(request); };
            server.Start();
            server.Stop();
            // The pause gives the stopped listener time to close before the checks.
            System.Threading.Thread.Sleep(200);

            // A refused connection shows that nothing listens, and binding a new listener on all
            // addresses shows that the port is free; the same server instance must then serve
            // again after Start.
            Assert.Throws<SocketException>(() => new TcpClient().Connect(IPAddress.Loopback, port));
            var again = new TcpListener(IPAddress.Any, port);
            again.Start();
            again.Stop();

            server.Start();
            System.Net.HttpStatusCode status;
            Assert.Equal("again", Post(port, "Data=x", out status));
            server.Stop();
        }

        [Fact]
        public void DigestAuthenticationAcceptsTheAccountsDigestOnly()
        {
            int port = FreePort();
            var server = new HttpServer(port);
            var digest = new HttpDigestAuthentication();
            digest.Accounts.Add(new HttpAuthenticationAccount("anna", "pw"));
            server.Request += (s, request) =>
            {
                // On false the handler sends nothing itself, so the 401 that the wrong password
                // gets is not written here.
                if (!digest.Authenticate(request)) return;
                var response = new Response(200);
                response.SetResponseStream("welcome");
                response.Send(request);
            };
            server.Start();

            foreach (var password in new[] { "pw", "wrong" })
            {
                var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + port + "/dts");
                // With credentials set, HttpWebRequest answers the server's digest challenge by
                // sending the request again.
                request.Credentials = new NetworkCredential("anna", password);
                HttpWebResponse response;
                try { response = (HttpWebResponse)request.GetResponse(); }
                catch (WebException ex) { response = (HttpWebResponse)ex.Response; }
                using (response)
                    Assert.Equal(password == "pw" ? System.Net.HttpStatusCode.OK : System.Net.HttpStatusCode.Unauthorized, response.StatusCode);
            }
            server.Stop();
        }
    }
}
