/*
 * Tests reading users from an Offline Address Book and from Exchange contacts. The test builds a
 * book in memory and serves it, with an index, from a local HttpListener thread. It then runs this
 * assembly's Main in a child process started from a renamed copy of the running executable, and
 * compares the child's stdout lines with the users it built. Finally it saves a contact through
 * EWS and checks the users that a session without an OAB URL returns.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using LorvoNo.Connector.Exchange.Proxy;
using LorvoNo.Connector.Exchange.Proxy.Factory;
using Microsoft.Exchange.WebServices.Data;
using Xunit;

namespace LorvoNo.Connector.Agents.Exchange.Tests
{
    public class OfflineAddressBookTests : IDisposable
    {
        private readonly Harness h = new Harness();

        /// <summary>
        /// xUnit makes a new instance for each test and calls Dispose after it, so h lives for one
        /// test only.
        /// </summary>
        public void Dispose() { h.Dispose(); }

        private static IExchangeSession Session(string oabUrl)
        {
            // Only oabUrl varies between sessions: Main passes the served index URL, and the
            // test's second half passes null.
            return ExchangeProxyFactory.CreateExchangeWebServicesSession(false, Harness.Url, oabUrl, Harness.Admin, Harness.Password, "", true, false, false, 0, null, false, TimeSpan.FromMinutes(1), false, null);
        }

        /// <summary>
        /// Run as a program (through a copy of mono named after it): lists the users of the
        /// Offline Address Book at args[0], one "name|email|aliases" a line.
        /// </summary>
        public static int Main(string[] args)
        {
            foreach (var user in Session(args[0]).GetAllUsers(true, null))
                Console.WriteLine(user.DisplayName + "|" + user.Email + "|" + string.Join(",", user.Aliases ?? new string[0]));
            return 0;
        }

        /// <summary>
        /// An OAB v4 full details file with display name, SMTP alias and proxy addresses, in the
        /// LZX container with its one block stored uncompressed.
        /// </summary>
        private static byte[] AddressBook(params string[][] users)
        {
            var data = new MemoryStream();
            var w = new BinaryWriter(data);
            // Three property tags follow, each with a zero word after it; each record below writes
            // two strings and then a counted list, in this order.
            uint[] properties = { 0x3001001F, 0x39FE001F, 0x800F101F };
            w.Write(0x20u); w.Write(1u); w.Write((uint)users.Length); w.Write(0u);
            w.Write(0u);
            w.Write((uint)properties.Length);
            foreach (var p in properties) { w.Write(p); w.Write(0u); }
            w.Write(4u);
            foreach (var user in users)
            {
                w.Write(0u); w.Write((byte)0xE0);
                w.Write(Encoding.UTF8.GetBytes(user[0] + "\0" + user[1] + "\0"));
                // Each user array is name, email, then aliases, so the alias count is Length - 2:
                // Ann's four entries give 2.
                w.Write((byte)(user.Length - 2));
                foreach (var alias in user.Skip(2)) w.Write(Encoding.UTF8.GetBytes(alias + "\0"));
            }
            var body = data.ToArray();
            var file = new MemoryStream();
            var f = new BinaryWriter(file);
            // The container header repeats the body length, and the body follows unchanged.
            f.Write(3u); f.Write(1u); f.Write((uint)body.Length); f.Write((uint)body.Length);
            f.Write(0u); f.Write((uint)body.Length); f.Write((uint)body.Length); f.Write(0u);
            f.Write(body);
            return file.ToArray();
        }

        [Fact]
        public void UsersComeFromTheOfflineAddressBookAndFromTheContactsWithResolveName()
        {
            var book = AddressBook(new[] { "Ann Berg", "ann@test.local", "SMTP:ann@test.local", "smtp:anna@test.local" }, new[] { "Service", "svc@test.local", "SMTP:svc@test.local" });
            // A port the system hands out as free, as the other test projects take theirs.
            var free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            // Stopping the probe frees the port so HttpListener can bind it; only the number is
            // kept.
            free.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/OAB/");
            listener.Start();
            // The reader asks for the index, then the full set.
            var server = new Thread(() =>
            {
                // Closing the listener in the finally block ends a GetContext that is still
                // waiting with one of the caught exceptions, so the thread exits quietly.
                try
                {
                    for (int served = 0; served < 2; served++)
                    {
                        var context = listener.GetContext();
                        // A path ending in OAB.xml gets an index naming full.lzx; any other path
                        // gets the book bytes.
                        var content = context.Request.Url.AbsolutePath.EndsWith("OAB.xml") ? Encoding.UTF8.GetBytes("<OAB><OAL><Full>full.lzx</Full></OAL></OAB>") : book;
                        context.Response.OutputStream.Write(content, 0, content.Length);
                        context.Response.Close();
                    }
                }
                catch (HttpListenerException) { }
                catch (ObjectDisposedException) { }
            });
            server.Start();

            try
            {
                var bin = Path.GetDirectoryName(typeof(OfflineAddressBookTests).Assembly.Location);
                var host = Path.Combine(h.Root, "OAB Users");
                Directory.CreateDirectory(h.Root);
                // The child runs a copy of the current executable named OAB Users, beside copies
                // of oabgendec.exe and every DLL from the test output folder.
                File.Copy(Process.GetCurrentProcess().MainModule.FileName, host);
                foreach (var file in new[] { "oabgendec.exe" }.Concat(Directory.GetFiles(bin, "*.dll").Select(Path.GetFileName)))
                    File.Copy(Path.Combine(bin, file), Path.Combine(h.Root, file));
                // The quoted assembly path is the program to run, and the URL becomes Main's
                // args[0].
                var start = new ProcessStartInfo(host, "\"" + Path.Combine(h.Root, "LorvoNo.Connector.Agents.Exchange.Tests.dll") + "\" http://127.0.0.1:" + port + "/OAB/oab.xml")
                { UseShellExecute = false, RedirectStandardOutput = true };
                string output;
                using (var program = Process.Start(start))
                {
                    // Reading all output before WaitForExit keeps a full pipe from blocking the
                    // child.
                    output = program.StandardOutput.ReadToEnd();
                    program.WaitForExit();
                }
                // RemoveEmptyEntries drops the empty piece after the final newline.
                Assert.Equal(new[] { "Ann Berg|ann@test.local|SMTP:ann@test.local,smtp:anna@test.local", "Service|svc@test.local|SMTP:svc@test.local" },
                    output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
            }
            finally
            {
                // Waits up to five seconds for the server thread before closing the listener.
                server.Join(5000);
                listener.Close();
            }

            // Saves a contact named Ann Berg, with Harness.Ann as its email, to the Contacts
            // folder of the Harness.Admin account.
            var own = new Contact(new ExchangeService(TimeZoneInfo.Utc) { Url = new Uri(Harness.Url), Credentials = new WebCredentials(Harness.Admin, Harness.Password) }) { GivenName = "Ann", Surname = "Berg" };
            own.EmailAddresses[EmailAddressKey.EmailAddress1] = Harness.Ann;
            own.Save(WellKnownFolderName.Contacts);
            // Without an OAB URL the session must list Harness.Ann and then Harness.Admin, and the
            // second must be named Service.
            var users = Session(null).GetAllUsers(false, null).ToList();
            Assert.Equal(new[] { Harness.Ann, Harness.Admin }, users.Select(u => u.Email));
            Assert.Equal("Service", users[1].DisplayName);
        }
    }
}
