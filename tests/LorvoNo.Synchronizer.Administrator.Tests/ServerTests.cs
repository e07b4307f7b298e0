/*
 * Prepares the mail back ends the administrator tests talk to and gives them shared helpers. The
 * Servers static constructor runs once on first use. It fills an EWS store through ExchangeStandIn
 * and the EWS API, writes MAPI profile and address-list files, adds two Domino users by running
 * DominoServer.exe under mono, and creates one folder per Google account; each back end is pointed
 * at its folder through an environment variable. Servers.Domino keeps a DominoServer.exe serving
 * on a free loopback port while ServerTests runs, as that class's fixture. The tests then add
 * servers through the Technical Settings dialogs and link CRM users to mailboxes in each mode.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration;
using LorvoNo.Synchronizer.Administrator.Presentation.Forms;
using LorvoNo.Synchronizer.Administrator.Presentation.Linking;
using Microsoft.Exchange.WebServices.Data;
using Microsoft.Exchange.WebServices.StandIn;
using Xunit;

namespace LorvoNo.Synchronizer.Administrator.Tests
{
    /// <summary>The mail servers' stand-ins: EWS, MAPI and Google in files, Domino as a process of its own while the tests run.</summary>
    public static class Servers
    {
        /// <summary>
        /// There is one folder per test process, named by its process id, so concurrent runs keep
        /// separate stores.
        /// </summary>
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "admin-tests-" + Process.GetCurrentProcess().Id);
        /// <summary>
        /// Picked once, when the class is initialized; both the serving process and the dialog in
        /// AddDominoServer use this same number.
        /// </summary>
        public static readonly int DominoPort = FreePort();
        public const string Sync = "sync@lorvono.test", Password = "secret", DominoAdmin = "CN=Sync Admin/O=Acme";

        static Servers()
        {
            // Set before any EWS call below, so the store path is in place when they run.
            Environment.SetEnvironmentVariable("EWS_STANDIN_STORE", Path.Combine(Folder, "ews"));
            // Adds the sync account and one user mailbox, both with the shared Password.
            ExchangeStandIn.AddUser(Sync, Password, "Sync", true);
            ExchangeStandIn.AddUser("ann@lorvono.test", Password, "Ann Lee", false);
            // Signs in as the sync account and saves one contact whose e-mail address matches the
            // user mailbox added above.
            var service = new ExchangeService { Credentials = new WebCredentials(Sync, Password), Url = new Uri("https://127.0.0.1/EWS/Exchange.asmx") };
            var contact = new Contact(service) { DisplayName = "Ann Lee" };
            contact.EmailAddresses[EmailAddressKey.EmailAddress1] = new EmailAddress("ann@lorvono.test");
            contact.Save(WellKnownFolderName.Contacts);

            var mapi = Path.Combine(Folder, "mapi");
            Directory.CreateDirectory(mapi);
            Environment.SetEnvironmentVariable("LORVONO_EXCHANGE_NATIVE_STORE", mapi);
            // One '|'-separated profile line whose first field, "Sync", is the profile name the
            // tests later store as MailProfile.
            File.WriteAllText(Path.Combine(mapi, "profiles.txt"), "Sync|" + Password + "|" + Sync + "|Exchange\n");
            // The address list has two '|'-separated lines: the sync account and one user.
            File.WriteAllText(Path.Combine(mapi, "gal.txt"), "Sync|sync|" + Sync + "\nAnn Lee|ann|ann@lorvono.test\n");

            // Each adduser run is awaited, so both users exist in the store before the server is
            // started on it.
            Run("adduser --store \"" + DominoStore + "\" --name \"" + DominoAdmin + "\" --password " + Password).WaitForExit();
            Run("adduser --store \"" + DominoStore + "\" --name \"CN=Ann Lee/O=Acme\" --password x --fullname \"Ann Lee\" --email ann@lorvono.test --mailfile mail/alee.nsf --server MAIL/ACME").WaitForExit();

            // The Google stand-in's store: an account is a folder named for its address.
            Environment.SetEnvironmentVariable("GOOGLE_STANDIN_STORE", Path.Combine(Folder, "google"));
            // Each folder name is an account address; these two are the link points the /GC test
            // expects, in this order.
            foreach (var account in new[] { "ann@lorvono.test", "bob@lorvono.test" })
                Directory.CreateDirectory(Path.Combine(Folder, "google", account));
        }

        /// <summary>
        /// Although it is declared after the static constructor, this initializer runs before the
        /// constructor's body, as all static field initializers do, so the adduser calls above
        /// already see it.
        /// </summary>
        static readonly string DominoStore = Path.Combine(Folder, "domino");

        /// <summary>
        /// Has no body; calling it only makes sure the static constructor has run.
        /// </summary>
        public static void Ready() { }

        /// <summary>The Domino stand-in serving while a test class runs.</summary>
        public class Domino : IDisposable
        {
            /// <summary>
            /// The serving process starts when xUnit creates the fixture, which happens once for
            /// the ServerTests class.
            /// </summary>
            readonly Process server = Run("serve --port " + DominoPort + " --store \"" + DominoStore + "\"");

            public Domino()
            {
                // Also kills the server when the test process exits without disposing the fixture.
                AppDomain.CurrentDomain.ProcessExit += (s, e) => Dispose();
                // Gives the server 1.5 s to start before the first test connects.
                Thread.Sleep(1500);
            }

            public void Dispose()
            {
                // Kills only a process that is still running, since Process.Kill throws on a
                // process that has exited.
                if (!server.HasExited) server.Kill();
            }
        }

        static Process Run(string arguments)
        {
            // Runs DominoServer.exe from Admin.Root's bin/Debug under mono with the given
            // arguments, with output and error redirected.
            var process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Admin.Root, "bin/Debug/DominoServer.exe") + "\" " + arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            // Output and error are read asynchronously and dropped, so a full pipe cannot block
            // the child process.
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        static int FreePort()
        {
            // Port 0 lets the OS pick a free loopback port; the listener is stopped at once and
            // only the number is kept.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>A main window in Lotus Notes mode with no Domino servers configured yet.</summary>
        internal static JobTests.MainWindow DominoWindow()
        {
            // Deletes the whole technical-settings selection section for every owner before the
            // window opens in /LNS mode.
            Admin.Execute("DELETE FROM admtest.userpreference WHERE prefsection = ?", TechnicalSettings.SectionSelectionName);
            return JobTests.Window("/LNS");
        }

        /// <summary>Adds the Domino stand-in as directory server through the Technical Settings page's dialog, and saves it.</summary>
        internal static UserBoundConfigurationControl AddDominoServer(JobTests.MainWindow window)
        {
            var page = (UserSelectionGroupControl)window.Show("Technical Settings");
            // The handler acts only on the Lotus Notes server form and returns false for any other
            // form.
            Dialogs.Handle = form =>
            {
                var dialog = form as LotusNotesServerSettingsForm;
                if (dialog == null) return false;
                // Points the dialog at the servlet path on DominoPort and signs in as DominoAdmin.
                dialog.ServerAddress = "http://127.0.0.1:" + DominoPort + "/servlet/std";
                dialog.Authentication = 1;
                dialog.UserName = DominoAdmin;
                dialog.Password = Password;
                dialog.UseAsDirectoryServer = true;
                dialog.AcceptButton.PerformClick();
                return true;
            };
            // Calls the page's private add-server handler; the dialog it opens is filled and
            // accepted by the handler above.
            Admin.Call(page.InnerControl, "btnAddServer_Click", null, EventArgs.Empty);
            // Cleared before Save, so later dialogs are not filled in by this handler.
            Dialogs.Handle = null;
            Assert.True(page.Save());
            // The caller gets back the saved inner control, with the new server in its grid.
            return (UserBoundConfigurationControl)page.InnerControl;
        }
    }

    /// <summary>
    /// IClassFixture makes xUnit create one Servers.Domino before the first test of this class and
    /// dispose it after the last.
    /// </summary>
    public class ServerTests : IClassFixture<Servers.Domino>
    {
        public ServerTests()
        {
            // Forces the Servers setup and then empties the message queue, as in RuleTests.
            Servers.Ready();
            Dialogs.Take();
        }

        /// <summary>The EWS server dialog of the Technical Settings page: autodiscover, test, add; the page saves the server.</summary>
        [Fact]
        public void EwsServerDialogAutodiscoversTestsAndAddsAServer()
        {
            Admin.Ui(() =>
            {
                using (var window = JobTests.Window(""))
                {
                    var page = (UserSelectionGroupControl)window.Show("Technical Settings");
                    Dialogs.Handle = form =>
                    {
                        var dialog = form as EwsServerSettingsForm;
                        if (dialog == null) return false;
                        dialog.ServerName = "EWS stand-in";
                        dialog.UserName = Servers.Sync;
                        dialog.Password = Servers.Password;
                        // Autodiscover fills in the URL from the user name, since none is typed;
                        // then the connection is tested and OK is pressed, all while the dialog is
                        // shown.
                        Admin.Call(dialog, "btnAutoDiscoverEWS_Click", null, EventArgs.Empty);
                        Admin.Call(dialog, "btnTestConnection_Click", null, EventArgs.Empty);
                        Admin.Call(dialog, "btnOk_Click", null, EventArgs.Empty);
                        return true;
                    };
                    Admin.Call(page.InnerControl, "btnAddServer_Click", null, EventArgs.Empty);
                    Dialogs.Handle = null;
                    var messages = Dialogs.Take();
                    // The second argument prints every collected message if the success text is
                    // missing.
                    Assert.True(messages.Contains("Connection established to Exchange Web Services successfully!"), string.Join("|", messages));
                    Assert.True(page.Save());

                    // Reads the servers back through a fresh provider for owner 0; the new server
                    // is the last in the list.
                    var saved = new TechnicalEwsSettings(new UserPreferenceProvider(window.Context.Provider, 0, true)).ServerSettings.Last();
                    Assert.Equal(new[] { "EWS stand-in", Servers.Sync }, new[] { saved.ServerName, saved.UserName });
                    Assert.StartsWith("https://127.0.0.1/", saved.Url);
                }
            });
        }

        /// <summary>The Lotus Notes Technical Settings page tests its server against the Domino stand-in.</summary>
        [Fact]
        public void DominoPageTestsItsServer()
        {
            Admin.Ui(() =>
            {
                using (var window = Servers.DominoWindow())
                {
                    var page = Servers.AddDominoServer(window);
                    var grid = Admin.Find<DataGridView>(page).First();
                    // The server just added is the grid's last row; because CurrentCell must be a
                    // visible cell, the first visible cell of that row is chosen.
                    grid.CurrentCell = grid.Rows[grid.Rows.Count - 1].Cells.Cast<DataGridViewCell>().First(c => c.Visible);
                    // Tests the server of the current row.
                    Admin.Call(page, "btnTestServer_Click", null, EventArgs.Empty);
                    var messages = Dialogs.Take();
                    Assert.True(messages.Contains("Successfully connected to Lotus Notes server!"), string.Join("|", messages));
                }
            });
        }

        /// <summary>The user synchronization page lists the CRM users and a provider's mailboxes and saves a link to syncusers.</summary>
        [Theory]
        [InlineData("")]
        [InlineData("/MAPI")]
        [InlineData("/LNS")]
        [InlineData("/GC")]
        public void UserSynchronizationPageLinksAUserToAMailbox(string mode)
        {
            Admin.Ui(() =>
            {
                // Each mode starts with no syncusers rows.
                Admin.Execute("DELETE FROM admtest.syncusers");
                // Settings are written for owner 0 through a connection of their own before the
                // window opens, so the page reads them when it loads.
                var system = new UserPreferenceProvider(Admin.Startup().CreateDatabaseConnection(), 0, false);
                // Only EWS mode ("") needs a server: entry 0 is filled in and ServerCount is set
                // to 1 so that it counts.
                if (mode == "")
                {
                    var ews = new TechnicalEwsSettings(system);
                    var server = ews.GetSettingsForIndex(0);
                    server.Url = "https://127.0.0.1/EWS/Exchange.asmx";
                    server.UserName = Servers.Sync;
                    server.Password = Servers.Password;
                    ews.ServerCount = 1;
                }
                // The Google domain and the MAPI profile are written in every mode.
                new TechnicalGoogleSettings(system).DomainName = "lorvono.test";
                new TechnicalSettings(system).MailProfile = "Sync";
                new TechnicalSettings(system).Password = "";

                // /LNS uses DominoWindow, which has no Domino servers yet, so one can be added
                // below.
                using (var window = mode == "/LNS" ? Servers.DominoWindow() : JobTests.Window(mode))
                {
                    if (mode == "/LNS")
                    {
                        Servers.AddDominoServer(window);
                        // Stays set for the rest of the /LNS run and is cleared after the window
                        // closes.
                        Dialogs.Answer = "A";
                    }
                    if (mode == "/GC")
                        Dialogs.Handle = form =>
                        {
                            // The Google sign-in form is matched by type name; its private 'email'
                            // and 'code' text boxes are reached by reflection and set to the sync
                            // address before OK is pressed.
                            if (form.GetType().Name != "GoogleOAuth2Form") return false;
                            foreach (var box in new[] { "email", "code" })
                                ((TextBox)form.GetType().GetField(box, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Text = Servers.Sync;
                            ((Button)form.AcceptButton).PerformClick();
                            return true;
                        };
                    var page = (UserSynchronizationSettingsConfigurationControl)((SingleGroupControl)window.Show("User Synchronization Settings")).InnerControl;
                    // In every mode, the rows list the CRM users in this order.
                    Assert.Equal(new[] { "Ann Lee", "Bob Stone" }, page.Rows.Select(r => r.User));

                    // Link points load from the provider the page selected for the mode; on
                    // failure, the collected messages become the assertion text.
                    Assert.True(page.LoadLinkPoints(page.SelectedProvider), string.Join("|", Dialogs.Take()));
                    Dialogs.Handle = null;
                    if (mode == "/GC") Assert.Equal(new[] { "ann@lorvono.test", "bob@lorvono.test" }, page.LinkPoints.Select(p => p.SmtpAddress));
                    // Under /GC the first user's link point is named "ann"; in the other modes it
                    // carries the full display name.
                    var ann = page.LinkPoints.Single(p => p.DisplayName == (mode == "/GC" ? "ann" : "Ann Lee"));
                    page.Link(page.Rows[0], ann);
                    page.Save();

                    var row = window.Context.Provider.Catalog.Syncusers.SelectAssociate(window.Context.UserConfigItems[0].Id);
                    // The saved row keeps the link point's account address as UserstoreId and its
                    // SMTP address as UserstoreName.
                    Assert.Equal(new[] { ann.AccountAddress, ann.SmtpAddress }, new[] { row.UserstoreId, row.UserstoreName });
                    Assert.Equal(1, row.OptCalendar);
                    Assert.Equal(-1, row.LsSoAppInsert);
                }
                // Cleared after the window is closed, so the answer does not carry over to later
                // tests.
                Dialogs.Answer = null;
            });
        }
    }
}
