/*
 * Runs the synchronizer service end to end in two ways. The first test runs it under mono-service
 * in a separate process and watches its log files. The second test runs this assembly's own Main
 * in a new process; Main drives the engine domain manager and prints one line per stage for the
 * test to compare. The static constructor makes sure the synchronizer's tables exist before either
 * test runs, and Main repeats that step because it runs outside the test runner. Both paths use
 * the same connection switches, and Until polls a condition every 200 ms for up to 60 seconds.
 */
using System;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using LorvoNo.Synchronizer.Object.Server.Common;
using LorvoNo.Synchronizer.Object.Server.Common.Common;
using Xunit;

namespace LorvoNo.Synchronizer.Service.Tests
{
    /// <summary>The service against the CRM database stand-in with the synchronizer's tables; the licence-server stand-in refuses.</summary>
    public class ServiceTests
    {
        /// <summary>
        /// Connection settings for the local CRM database. The switches below repeat them, so the
        /// service logs in to the same schema whose tables SyncTables checks.
        /// </summary>
        const string Dsn = "LorvoNoCRM", Uid = "crm", Pwd = "crm", Schema = "crm7";
        /// <summary>
        /// /S12 gives server id 12 in the parser test, so /S4711 selects 4711, the number the log
        /// folder name below also carries.
        /// </summary>
        static readonly string[] Arguments = { "/DSN:" + Dsn, "/UID:" + Uid, "/PWD:" + Pwd, "/SCHEMA:" + Schema, "/S4711", "/INFO" };
        /// <summary>
        /// The build output four folders above the test's base directory, where the service exe
        /// lives. mono-service is pointed at it with -d.
        /// </summary>
        static readonly string Bin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../bin/Debug"));
        /// <summary>
        /// Per-user application data folder holding logfile.txt and logfile.Service.txt, which the
        /// first test reads through Log.
        /// </summary>
        static readonly string LogFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "LorvoNo SuperOffice Exchange Synchronizer EWS-4711");

        /// <summary>
        /// Runs once per test process before the first test touches the class.
        /// </summary>
        static ServiceTests() { SyncTables(); }

        /// <summary>The synchronizer's tables, made by the program's own path when missing.</summary>
        static void SyncTables()
        {
            ObjectServerInitializer.Initialize(false, "LorvoNo Synchronizer Service Tests");
            var dictionary = ObjectServerHelper.GetInstance().GetDictionaryService();
            dictionary.Login(Dsn, Uid, Pwd, Schema);
            using (var connection = new OdbcConnection("DSN=" + Dsn + ";UID=" + Uid + ";PWD=" + Pwd))
            {
                connection.Open();
                // GetTables names the synchronizer's tables. Only those missing from
                // information_schema in this schema are created, so existing tables keep their
                // rows.
                foreach (string table in dictionary.GetTables())
                {
                    // ODBC parameters are positional: the ? markers take the values in the order
                    // they are added, and the names @s and @t play no part.
                    var command = new OdbcCommand("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = ? AND table_name = ?", connection);
                    command.Parameters.AddWithValue("@s", Schema);
                    command.Parameters.AddWithValue("@t", table);
                    if (Convert.ToInt32(command.ExecuteScalar()) == 0)
                        dictionary.CreateTable(table, true);
                }
            }
        }

        /// <summary>
        /// Gives an empty string while the file does not exist yet, so Until can poll before the
        /// service has written anything.
        /// </summary>
        static string Log(string name)
        {
            string file = Path.Combine(LogFolder, name);
            return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
        }

        /// <summary>
        /// Checks every 200 ms and fails with the given description once 60 seconds pass without
        /// the condition holding. For example, a condition that turns true on the third check
        /// returns after about 400 ms.
        /// </summary>
        static void Until(Func<bool> condition, string what)
        {
            for (var wait = Stopwatch.StartNew(); !condition(); Thread.Sleep(200))
                Assert.True(wait.Elapsed < TimeSpan.FromSeconds(60), "timed out: " + what);
        }

        /// <summary>
        /// Started by mono-service, as start.sh starts it, the service logs, ends at its registration
        /// check, and a kill stops it through OnStop.
        /// </summary>
        [Fact]
        public void UnderMonoServiceItStopsAtTheRegistrationCheckAndAKillStopsIt()
        {
            // Old logs are removed so the checks below see only this run's lines.
            if (Directory.Exists(LogFolder)) Directory.Delete(LogFolder, true);
            string host = Path.Combine(Bin, "LorvoNo Synchronizer Service.exe");
            // The host executable is copied under the service's exe name on the first run and
            // reused afterwards. The copy then runs mono-service.exe with the arguments built
            // next.
            if (!File.Exists(host)) File.Copy(Process.GetCurrentProcess().MainModule.FileName, host);
            // A new lock file for each run. mono-service writes the service's process id into it,
            // and the kill below reads that id.
            string lockFile = Path.Combine(Path.GetTempPath(), "service-test-" + Guid.NewGuid().ToString("N") + ".lock");
            var start = new ProcessStartInfo(host, "/usr/lib/mono/4.5/mono-service.exe -d:\"" + Bin + "\" -l:\"" + lockFile + "\" LorvoNo.Synchronizer.Service.exe " + string.Join(" ", Arguments)) { UseShellExecute = false, WorkingDirectory = Bin };
            using (var service = Process.Start(start))
            {
                try
                {
                    // The service is expected to reach its registration check, log that it is not
                    // registered, and still be running afterwards.
                    Until(() => Log("logfile.txt").Contains("LorvoNo Synchronizer is not registered"), "the registration check");
                    Assert.Contains("Starting service", Log("logfile.Service.txt"));
                    Assert.False(service.HasExited);
                    // kill sends SIGTERM to the pid from the lock file. mono-service turns that
                    // signal into the service's stop, which must log Stopping service and let the
                    // process exit within 30 seconds.
                    Process.Start("kill", File.ReadAllText(lockFile).Trim()).WaitForExit();
                    Assert.True(service.WaitForExit(30000));
                    Assert.Contains("Stopping service", Log("logfile.Service.txt"));
                }
                finally
                {
                    // If an assertion fails first, the service is killed here so it does not
                    // outlive the test.
                    if (!service.HasExited) service.Kill();
                }
            }
        }

        /// <summary>
        /// The engine domain runs the service's Main, reports how it ended, is restarted after the
        /// restart timeout, and Stop unloads it. Run as a program of its own (Main below): under
        /// Mono a new domain takes the default domain's folder, which in the test runner is the runner's.
        /// </summary>
        [Fact]
        public void TheEngineDomainReportsItsEndAndIsRestarted()
        {
            string self = typeof(ServiceTests).Assembly.Location;
            // Runs this test assembly as a program under the current host, with its own folder as
            // the working directory. Standard output is read to the end before WaitForExit, so a
            // full pipe cannot block the child.
            var start = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, "\"" + self + "\"") { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Path.GetDirectoryName(self) };
            using (var program = Process.Start(start))
            {
                string output = program.StandardOutput.ReadToEnd();
                program.WaitForExit();
                // Lines starting with "20" are dropped. What remains must be exactly the four
                // lines Main writes, in this order.
                Assert.Equal(new[] { "domain SynchronizerEngine", "ended Stopped=True ExitCode=5", "restarted", "unloaded True" },
                    output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).Where(l => !l.StartsWith("20")).ToArray());
            }
        }

        /// <summary>
        /// Drives the engine domain manager one step at a time. It writes the domain's name, how
        /// the first run ended, that a new synchronizer replaced it, and whether Stop cleared the
        /// domain.
        /// </summary>
        public static int Main(string[] args)
        {
            SyncTables();
            // A one-second restart timeout keeps the restart well inside Until's 60-second limit.
            SynchronizerAppDomainManager.RestartTimeout = TimeSpan.FromSeconds(1);
            SynchronizerAppDomainManager.CreateDomain();
            // The first synchronizer is kept so that a restart shows up as a different instance.
            var first = SynchronizerAppDomainManager.Synchronizer;
            Console.WriteLine("domain " + SynchronizerAppDomainManager.Domain.FriendlyName);
            // Run returns once the service's Main ends. The test expects Stopped=True and
            // ExitCode=5 from that first instance.
            SynchronizerAppDomainManager.Run(Arguments);
            Console.WriteLine("ended Stopped=" + first.Stopped + " ExitCode=" + first.ExitCode);
            Until(() => SynchronizerAppDomainManager.Synchronizer != null && !ReferenceEquals(SynchronizerAppDomainManager.Synchronizer, first), "the restart");
            Console.WriteLine("restarted");
            // Stopping is set before Stop. Afterwards Domain is expected to be null, which prints
            // "unloaded True".
            SynchronizerAppDomainManager.Stopping = true;
            SynchronizerAppDomainManager.Stop();
            Console.WriteLine("unloaded " + (SynchronizerAppDomainManager.Domain == null));
            return 0;
        }
    }
}
