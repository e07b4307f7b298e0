/*
 * Integration tests that run StartupContext and the configuration classes against the local CRM
 * database, the object server, the COM login and the licence server. The constructor calls
 * Crm.Ready before each test, so the login associate exists and the object server is initialised.
 * Tests that expect a message box read Dialogs.Shown first and then wait for it to grow. WaitFor
 * is the shared poll and allows about 30 seconds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Text;
using System.Threading;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Licensing.Data;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using LorvoNo.Synchronizer.Configuration;
using LorvoNo.Synchronizer.Object.Server.Common;
using LorvoNo.Synchronizer.Object.Server.Common.Common;
using LorvoNo.Synchronizer.Object.Server.Interfaces;
using Xunit;

namespace LorvoNo.Synchronizer.Tests
{
    public class SynchronizerTests
    {
        public SynchronizerTests()
        {
            Crm.Ready();
        }

        [Fact]
        public void ParseArgumentsReadsTheSynchronizerSwitches()
        {
            // Values containing | are serialised by Save and passed after @SDK@. The assertions
            // expect each value back unchanged, and the server and database names, never set, back
            // as empty strings.
            var sdk = new StartupParameters { DatabaseDSN = "dsn|1", DatabasePrefix = "crm7", DatabaseUID = "uid", DatabasePWD = "p|w", Command = "CREATE", IsSeven = true, Is81 = false };
            // Switch names match regardless of case (/gc sets IsGoogleMode). /S12 gives server id
            // 12, /DEBUG sets the debug log level, and the two trailing words become user and
            // password.
            var sc = StartupContext.ParseArguments(new[] { "/DSN:LorvoNoCRM", "/UID:crm", "/PWD:crm", "/SCHEMA:crm7", "/S12", "/LNS", "/gc", "/P", "/E", "/DEBUG", "@SDK@" + sdk.Save(), "user", "secret" });

            Assert.True(sc.DatabaseManual);
            Assert.Equal(new[] { "LorvoNoCRM", "crm", "crm", "crm7" }, new[] { sc.DatabaseDSN, sc.DatabaseUID, sc.DatabasePWD, sc.DatabasePrefix });
            Assert.Equal(12, sc.ServerId);
            Assert.True(sc.IsLotusNotesMode && sc.IsGoogleMode && sc.LogLevelSet);
            Assert.False(sc.PersonalEdition);
            Assert.Equal(LorvoNo.Connector.Logger.Level.Debug, sc.LogLevel);
            Assert.Equal(new[] { "user", "secret" }, new[] { sc.User, sc.Password });
            Assert.Equal(new object[] { "dsn|1", "crm7", "uid", "p|w", "CREATE", true, false, "", "" },
                new object[] { sc.SdkParameters.DatabaseDSN, sc.SdkParameters.DatabasePrefix, sc.SdkParameters.DatabaseUID, sc.SdkParameters.DatabasePWD, sc.SdkParameters.Command, sc.SdkParameters.IsSeven, sc.SdkParameters.Is81, sc.SdkParameters.DatabaseServer, sc.SdkParameters.DatabaseName });
        }

        [Fact]
        public void CreateDatabaseConnectionOpensTheCrmDatabase()
        {
            var sc = StartupContext.ParseArguments(Crm.ManualArguments);
            DataProvider provider = sc.CreateDatabaseConnection();
            Assert.NotNull(provider);
            // Finding the associate that Crm's setup added shows the connection reaches the
            // expected database.
            Assert.NotNull(provider.Catalog.Associate.SelectAll().FirstOrDefault(a => a.Name == Crm.Login));
        }

        /// <summary>006 through the object server drops and creates the synchronizer's tables; TestSynchronizerTables follows.</summary>
        [Fact]
        public void DictionaryServiceDropsAndCreatesTheSynchronizerTables()
        {
            var sc = StartupContext.ParseArguments(Crm.ManualArguments);
            var dictionary = ObjectServerHelper.GetInstance().GetDictionaryService();
            dictionary.Login(sc.DatabaseDSN, sc.DatabaseUID, sc.DatabasePWD, sc.DatabasePrefix);
            string[] tables = dictionary.GetTables();
            Assert.Contains("syncusers", tables);

            // Only existing tables are dropped, so this also works when some are missing. With
            // every table gone, TestSynchronizerTables must report false.
            foreach (string table in tables)
                if (TableExists(table)) dictionary.DropTable(table);
            Assert.False(tables.Any(TableExists));
            Assert.False(sc.TestSynchronizerTables(sc.CreateDatabaseConnection()));

            foreach (string table in tables)
                dictionary.CreateTable(table, true);
            Assert.True(tables.All(TableExists));
            Assert.True(sc.TestSynchronizerTables(sc.CreateDatabaseConnection()));
        }

        static bool TableExists(string name)
        {
            return Convert.ToInt32(Crm.Scalar("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = ? AND table_name = ?", Crm.Schema, name)) > 0;
        }

        [Fact]
        public void UserConfigReadsBackWhatWasSaved()
        {
            var sc = StartupContext.ParseArguments(Crm.ManualArguments);
            DataProvider provider = sc.CreateDatabaseConnection();
            // A random owner id above 200000, so this run's rows are separate from others.
            int owner = 200000 + new Random().Next(100000000);

            // Values are written through this config. A second config on a new provider with the
            // flag true reads them back, so what it returns comes from the stored rows.
            var config = new UserConfig(new UserPreferenceProvider(provider, owner, false), 0);
            // ServerCount 2 gives indexes 0 and 1. Index 1 is stored in section
            // SO.Synchronizer.Ews.1, as the query below shows.
            config.TechnicalEwsSettings.ServerCount = 2;
            config.TechnicalEwsSettings.GetSettingsForIndex(1).Url = "https://127.0.0.1/EWS/Exchange.asmx";
            config.TechnicalEwsSettings.GetSettingsForIndex(1).Password = "pässword";
            config.SynchronizationDirectionSettings.SynchronizationDirection = SynchronizationDirection.BothWays;
            config.OptionsSettings.ShowAndSaveDebugInfo = true;
            config.ExternalSettings.SoftDelete = true;
            config.FollowUpSettings.DaysInFuture = 90;

            var read = new UserConfig(new UserPreferenceProvider(provider, owner, true), 0);
            TechnicalEwsSettings server = read.TechnicalEwsSettings.ServerSettings.Last();
            Assert.Equal(2, read.TechnicalEwsSettings.ServerSettings.Count());
            Assert.Equal("https://127.0.0.1/EWS/Exchange.asmx", server.Url);
            Assert.Equal("pässword", server.Password);
            // The stored value differs from the plain password, yet the read above returns it, so
            // it is transformed on save and restored on read.
            Assert.NotEqual("pässword", Crm.Scalar("SELECT prefvalue FROM crm7.userpreference WHERE owner_id = ? AND prefsection = ? AND prefkey = 'Password'", owner, "SO.Synchronizer.Ews.1"));
            Assert.Equal(SynchronizationDirection.BothWays, read.SynchronizationDirectionSettings.SynchronizationDirection);
            // SkipTasks was never set and reads back false.
            Assert.True(read.OptionsSettings.ShowAndSaveDebugInfo && read.ExternalSettings.SoftDelete && !read.ExternalSettings.SkipTasks);
            Assert.Equal(90, read.FollowUpSettings.DaysInFuture);
        }

        /// <summary>InitializeDatabase through the object server and the SuperOffice COM stand-in.</summary>
        [Fact]
        public void InitializeDatabaseRefusesAWrongPasswordAndGivesTheConnectionForTheRightOne()
        {
            // Two bare arguments are taken as login name and password.
            var wrong = StartupContext.ParseArguments(new[] { Crm.Login, "wrong" });
            int dialogs = Dialogs.Shown;
            // A wrong password fails, leaves DatabaseDSN unset and shows a message box.
            Assert.False(wrong.InitializeDatabase(false));
            Assert.Null(wrong.DatabaseDSN);
            WaitFor(() => Dialogs.Shown > dialogs);

            var sc = StartupContext.ParseArguments(new[] { Crm.Login, Crm.LoginPassword });
            // The right password fills in every connection value from the login alone, matching
            // Crm's constants and the database name superoffice.
            Assert.True(sc.InitializeDatabase(false));
            Assert.True(sc.IsSuperOfficeSeven);
            Assert.Equal(new[] { Crm.Dsn, Crm.Schema, Crm.Uid, Crm.Pwd, "superoffice" }, new[] { sc.DatabaseDSN, sc.DatabasePrefix, sc.DatabaseUID, sc.DatabasePWD, sc.DatabaseName });
            Assert.True(sc.AllowDictionarySDK);
            Assert.NotNull(sc.CreateDatabaseConnection());
        }

        /// <summary>CheckRegistration: object server, licence service, LicensingClient, licence-server stand-in. The shipped product data is unsigned, so the check stops at the product.</summary>
        [Fact]
        public void CheckRegistrationAnswersNotRegistered()
        {
            // The licensing log beside the program is deleted first, so the check reads only this
            // run's lines. It is read as UTF-16.
            string log = Path.Combine(DataStatics.GetMyDirectory(), "LorvoNo.Licensing.log");
            File.Delete(log);
            var sc = StartupContext.ParseArguments(Crm.ManualArguments);
            int dialogs = Dialogs.Shown;

            // The check fails, leaves Registered false and LicensedUsers 0, and shows a message
            // box.
            Assert.False(sc.CheckRegistration(sc.CreateDatabaseConnection(), false));
            Assert.False(sc.Registered);
            Assert.Equal(0, sc.LicensedUsers);
            WaitFor(() => Dialogs.Shown > dialogs);
            Assert.Contains("The product data '146' is not signed.", File.ReadAllText(log, Encoding.Unicode));
        }

        /// <summary>The object server exe, started by hand, serves IObjectServer over IPC to this process and ends on Shutdown.</summary>
        [Fact]
        public void ObjectServerExeServesOverIpc()
        {
            // A new ServerId makes the IPC port name unique to this run. The test's process id is
            // passed to the child as its parent.
            var param = new ObjectServerStartupParameters { ServerId = Guid.NewGuid().ToString(), ParentProcessId = Process.GetCurrentProcess().Id };
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LorvoNo.Synchronizer.Object.Server.exe");
            // The child gets two arguments: the saved parameters and the application name as
            // Base64 of its UTF-8 bytes.
            var child = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + param.Save() + " " + Convert.ToBase64String(Encoding.UTF8.GetBytes("LorvoNo Synchronizer Tests"))) { UseShellExecute = false });
            try
            {
                // The IpcChannel constructor without arguments registers a client-only channel,
                // which is enough to call the server.
                ChannelServices.RegisterChannel(new IpcChannel(), false);
                var server = (IObjectServer)Activator.GetObject(typeof(IObjectServer), "ipc://" + param.ServerId + "_ipc/ObjectServer");
                bool? isSeven = null;
                // The child may not be listening yet, so each failed call is swallowed and retried
                // until WaitFor gives up.
                WaitFor(() => { try { isSeven = server.GetDbService().IsSeven(); return true; } catch (Exception) { return false; } });
                Assert.True(isSeven);
                // Shutdown must end the child within 20 seconds. The finally kills it otherwise.
                server.Shutdown();
                Assert.True(child.WaitForExit(20000));
            }
            finally
            {
                if (!child.HasExited) child.Kill();
            }
        }

        /// <summary>
        /// Polls up to 150 times at 200 ms, about 30 seconds, then checks once more in the
        /// assertion, so a condition that turns true at the very end still passes.
        /// </summary>
        static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 150 && !condition(); i++) Thread.Sleep(200);
            Assert.True(condition());
        }
    }
}
