/*
 * Starts the Synchronizer Administrator, which either shows its main window or changes the
 * synchronizer tables in the SuperOffice database. Main checks that the native Exchange assembly
 * loads and then hands over to Run. Run parses the arguments and sets up logging, paths, remoting
 * leases and the object server, then picks one mode: the SDK run that creates or drops tables, a
 * table-creation run, a time zone warning, or the interactive start. The interactive start does
 * not change tables in-process; StartSDK launches a second copy of the program with the saved
 * parameters, and a named mutex orders the two processes. The static Do* methods do the table work
 * through the SDD component for 8.1 and the Dictionary SDK otherwise, sharing the progress bar
 * fields with SDKProgressCallback.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Remoting.Lifetime;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;
using System.Data.SqlClient;

using LorvoNo.Connector.Agents.SuperOffice.SDD;

using LorvoNo.SuperOffice.Controls;

using LorvoNo.Synchronizer.Administrator.Presentation.Forms;
using LorvoNo.Synchronizer.Core;
using LorvoNo.Connector;

using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls;
using LorvoNo.Synchronizer.Configuration;
using LorvoNo.Synchronizer.Object.Server.Common;

namespace LorvoNo.Synchronizer.Administrator
{
    static class Program
    {
        /// <summary>
        /// Single-instance mutex, shared by the UI instance check and by the SDK run's wait for the
        /// instance that launched it; it stays null if creation failed.
        /// </summary>
        private static Mutex applicationMutex;
        /// <summary>
        /// Chooses the "Creating" or "Dropping" label in SDKProgressCallback; each Do* method sets
        /// it before showing the bar.
        /// </summary>
        private static bool progressBarCreating;
        /// <summary>
        /// Progress window opened by the Do* methods, closed by them on success, and updated
        /// through SDKProgressCallback.
        /// </summary>
        private static ProgressBarControl progressBar;

        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The handler is only hooked without a debugger, so under a debugger unhandled
            // exceptions still break there instead of producing a message box and report file.
            if (!Debugger.IsAttached)
            {
                AppDomain.CurrentDomain.UnhandledException += UnhandledException;
            }

            // Loading the native Exchange assembly up front turns a missing MAPI install into a
            // clear warning before any other work is done.
            try
            {
               Assembly.Load("LorvoNo.Exchange.Native");
            }
            catch (Exception ex)
            {
               MessageControl.ShowWarning("Unable to load necessary MAPI dependencies.\r\nPlease refer to the User Manual for more information.\r\nError:" + ex.Message);
               Application.Exit();

                return;
            }

            // Under a debugger Run is called without a catch so the debugger stops at the throwing
            // line; otherwise any escaping exception ends in a single fatal error box with the
            // full ToString text.
            if (Debugger.IsAttached)
            {
                Run(args);
            }
            else
            {
                try
                {
                    Run(args);
                }
                catch (Exception ex)
                {
                    MessageControl.ShowError("Fatal error occurred! " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Setup order matters: the mutex is taken first, then the arguments set logging, edition
        /// and paths, and only after the object server starts does the mode branching begin; every
        /// branch ends by returning from here, which ends the process.
        /// </summary>
        static void Run(string[] args)
        {
            var createNew = false;
            try
            {
                // initiallyOwned only takes effect when this call creates the mutex, so the first
                // instance owns it from here on. A later instance must wait for it below. The name
                // has no Global prefix, so it is scoped to the user's session.
                applicationMutex = new Mutex(true, "{5CC1FE98-9C15-43e6-B8A5-15CF6BEC8786}", out createNew);
            }
            catch { }

            StartupContext startupContext = StartupContext.ParseArguments(args);
            // Set before any other step so that everything logged from here on uses the requested
            // level.
            Logger.LoggingLevel = startupContext.LogLevel;

            startupContext.DetermineEdition();
            startupContext.SetupPathHelper();

            // Lease for the remoting access
            LifetimeServices.LeaseTime = TimeSpan.FromSeconds(20);
            LifetimeServices.RenewOnCallTime = TimeSpan.FromSeconds(5);

            try
            {
                // A failed start of the object server ends the program, because every later
                // database and SDK step goes through it.
                ObjectServerInitializer.Initialize(false, ConfigurationPathHelper.ConfigurationName);
            }
            catch (Exception ex)
            {
                MessageControl.ShowError("Unable to initialize COM object server! " + ex.Message);
                Logger.Log(Logger.Level.Error, ex.ToString());

                Application.Exit();

                return;
            }

            // The SDK run is the relaunched copy that StartSDK starts: it waits for the mutex,
            // copies the connection settings and creates or drops the tables without showing the
            // main UI.
            if (startupContext.SdkParameters != null)
            {
                try
                {
                    // Waits up to 120000 ms (two minutes) for the launching instance to exit and
                    // free the mutex; on timeout it quits without touching any table. If the owner
                    // ended without releasing, WaitOne throws AbandonedMutexException, which the
                    // empty catch absorbs, so the run goes on.
                    if (applicationMutex != null && !applicationMutex.WaitOne(120000, false))
                    {
                        Application.Exit();
                        return;
                    }
                }
                catch { }

                // The values are copied into startupContext because the Do* methods read the
                // connection settings only from there.
                startupContext.DatabaseDSN = startupContext.SdkParameters.DatabaseDSN;
                startupContext.DatabasePrefix = startupContext.SdkParameters.DatabasePrefix;
                startupContext.DatabaseUID = startupContext.SdkParameters.DatabaseUID;
                startupContext.DatabasePWD = startupContext.SdkParameters.DatabasePWD;
                startupContext.DatabaseName = startupContext.SdkParameters.DatabaseName;
                startupContext.DatabaseServer = startupContext.SdkParameters.DatabaseServer;
                startupContext.IsSuperOfficeSeven = startupContext.SdkParameters.IsSeven;
                startupContext.IsSuperOffice81 = startupContext.SdkParameters.Is81;

                // Only the exact text "drop" drops; any other command, "create" included, creates
                // the tables.
                if (startupContext.SdkParameters.Command == "drop")
                {
                    if (startupContext.IsSuperOffice81)
                    {
                        DoDropSyncTables(startupContext);
                    }
                    else
                    {
                        DoDropSyncTablesOld(startupContext);
                    }
                }
                else
                {
                    if (startupContext.IsSuperOffice81)
                    {
                        DoCreateSyncTables(startupContext);
                    }
                    else
                    {
                        DoCreateSyncTablesOld(startupContext);
                    }
                }

                Application.Exit();
                return;
            }
            else if (startupContext.CreateSyncTables)
            {
                // The database is only initialized here when no password was supplied, and a
                // failed initialization ends the run before any table is created.
                if (string.IsNullOrWhiteSpace(startupContext.DatabasePWD))
                {
                    if (!startupContext.InitializeDatabase(true))
                    {
                        Application.Exit();
                        return;
                    }
                }

                // As in the child below: the SDD component serves SuperOffice 8.1, the Dictionary
                // SDK the older versions.
                if (startupContext.IsSuperOffice81)
                {
                    DoCreateSyncTables(startupContext);
                }
                else
                {
                    DoCreateSyncTablesOld(startupContext);
                }

                // Unlike the other branches, this one returns without calling Application.Exit;
                // returning from Run ends the process anyway.
                return;
            }
            else if (startupContext.TimeZoneWarning)
            {
                var warning = new TimeZoneWarning();
                warning.ShowDialog();

                Application.Exit();
                return;
            }

            try
            {
                // A null mutex (creation failed, as on virtualized servers) does not block the start.
                // The 10 ms wait only lets an abandoned or free mutex be taken, so a live second UI
                // instance is refused.
                if (applicationMutex != null && !applicationMutex.WaitOne(10, false))
                {
                    MessageControl.ShowWarning("There's already an instance of the Synchronizer Administrator running!");
                    Application.Exit();

                    return;
                }
            }
            catch { }

            // Past this point every step needs a live database; a failed initialization or a null
            // data provider ends the program.
            if (!startupContext.InitializeDatabase(true))
            {
                Application.Exit();

                return;
            }

            DataProvider DAL = startupContext.CreateDatabaseConnection();
            if (DAL == null)
            {
                Application.Exit();
                return;
            }

            // The live connection decides the SuperOffice 7 flag, overriding whatever the
            // arguments set.
            startupContext.IsSuperOfficeSeven = DAL.IsSeven;

            // After the activation dialog closes, activation is checked a second time, so closing
            // it without activating still ends the program.
            if (!startupContext.IsActivated(DAL))
            {
                SuperOfficeActivation activation = new SuperOfficeActivation(startupContext, DAL);
                activation.ShowDialog();
                if (!startupContext.IsActivated(DAL))
                {
                    MessageControl.ShowError("The Synchronizer has not been activated!\r\nPlease restart the Synchronizer Admin and follow the activation procedure!");
                    Application.Exit();
                    return;
                }
            }

            // The drop is handed to a second process launched by StartSDK; this instance exits
            // right after launching it and releases the mutex that the second process waits for.
            if (startupContext.DeleteSyncTables)
            {
                if (MessageBox.Show("Are you sure you want to completely delete the SuperOffice Synchronizer tables?", "Are you sure?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    startupContext.DeleteAllDatabaseSettings(DAL);
                    StartSDK(startupContext, true);
                }

                Application.Exit();
                return;
            }

            // When the tables are missing and the user agrees, creating them needs manual database
            // login or the allowDictionarySDK right. The program exits in every case, because the
            // new tables only exist after the second process has run.
            if (!startupContext.TestOrCreateSynchronizerTables(DAL))
            {
                if (MessageBox.Show("Required synchronizer tables cannot be found in current SuperOffice Database.\r\nDo you want to create them?", "Create synchronizer tables?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    if (!startupContext.DatabaseManual && !startupContext.AllowDictionarySDK)
                    {
                        MessageControl.ShowWarning("Required tables for synchronizer in SuperOffice Database cannot be created. Current SuperOffice associate has insufficient rights (needs allowDictionarySDK right)");
                    }
                    else
                    {
                        StartSDK(startupContext, false);
                    }
                }

                Application.Exit();
                return;
            }

            try
            {
                // Reads the installed Internet Explorer version from a throwaway WebBrowser
                // control so the registry value matches what the machine can render.
                int browserVersion;
                using (var ie = new WebBrowser())
                    browserVersion = ie.Version.Major;

                int versionCode;
                // These are Internet Explorer FEATURE_BROWSER_EMULATION values that pick the
                // document mode for WebBrowser controls in this exe; for example an installed IE 9
                // gives 9999, and anything below IE 8 gets the IE 7 mode 7000.
                if (browserVersion >= 11)
                    versionCode = 11001;
                else if (browserVersion == 10)
                    versionCode = 10001;
                else if (browserVersion == 9)
                    versionCode = 9999;
                else if (browserVersion == 8)
                    versionCode = 8888;
                else
                    versionCode = 7000;

                // The key is per user under HKCU and keyed by this process's exe name, so it takes
                // effect without admin rights.
                var rk = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION", true);
                if (rk == null)
                    rk = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION");

                rk.SetValue(Process.GetCurrentProcess().ProcessName + ".exe", versionCode, RegistryValueKind.DWord);
                rk.Close();
            }
            catch (Exception ex)
            {
                // A failure is only reported in Google mode, where the embedded browser is used
                // for authentication; otherwise it is silently ignored.
                if (startupContext.IsGoogleMode)
                {
                    MessageControl.ShowWarning("Unable to set latest IE version for Google Authentication.\r\nError:" + ex.Message);
                }
            }

            try
            {
               // Loads the native Exchange assembly again right before the main form; a failure
               // ends the program with the same warning as at startup.
               Assembly.Load("LorvoNo.Exchange.Native");
            }
            catch (Exception ex)
            {
               MessageControl.ShowWarning("Unable to load necessary MAPI dependencies.\r\nPlease refer to the User Manual for more information.\r\nError:" + ex.Message);
               Application.Exit();

               return;
            }

            var mainForm = new MainForm(DAL, startupContext);
            // The main form runs as a modal dialog with its own message loop; when it closes, Run
            // returns and the process ends.
            mainForm.ShowDialog();
        }

        /// <summary>
        /// Only a FileLoadException for an assembly whose name contains ".Exchange" gets the MAPI
        /// warning. Other FileLoadExceptions get no message or dump. Every other exception object
        /// gets a warning and a report file if it is an Exception, and then always a synchronizer
        /// dump.
        /// </summary>
        static void UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is FileLoadException)
            {
                if ((e.ExceptionObject as FileLoadException).FileName.Contains(".Exchange"))
                {
                    MessageControl.ShowWarning("Unable to load necessary MAPI dependencies.\r\nPlease refer to the User Manual for more information.");
                    Application.Exit();

                    return;
                }
            }
            else
            {
                if (e.ExceptionObject is Exception)
                {
                    MessageControl.ShowWarning("An unhandled exception has occurred, please report this error!\r\nError: " + (e.ExceptionObject as Exception).Message);

                    ReportException(e.ExceptionObject as Exception);
                }

                SynchronizerManager.Instance.Dump();
            }
        }

        /// <summary>
        /// Writes a report file with the message, stack trace and full text, plus the exception
        /// serialized with DataContractSerializer as Base64; if serialization fails the data
        /// section stays empty.
        /// </summary>
        static void ReportException(Exception ex)
        {
            string exceptionData = string.Empty;
            try
            {
                MemoryStream ms = new MemoryStream();
                DataContractSerializer serializer = new DataContractSerializer(ex.GetType());

                serializer.WriteObject(ms, ex);
                ms.Flush();

                exceptionData = Convert.ToBase64String(ms.ToArray());
            }
            catch
            {
            }

            try
            {
                // The name is rpt_ followed by the current tick count, so each report gets its own
                // file in the working directory; any write failure is swallowed.
                var exceptionFilePath = "rpt_" + DateTime.Now.Ticks + ".err";
                using (FileStream stream = File.OpenWrite(exceptionFilePath))
                {
                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        writer.WriteLine("==== LorvoNo Synchronizer " + SynchronizerManager.VersionString + " - Error Report @ " + DateTime.UtcNow.ToString() + " ====");
                        writer.WriteLine();
                        writer.WriteLine("Error: " + ex.Message);
                        writer.WriteLine("StackTrace: " + ex.StackTrace);
                        writer.WriteLine("Exception; " + ex.ToString());
                        writer.WriteLine();
                        writer.WriteLine("==== Exception Data ====");
                        writer.WriteLine(exceptionData);
                        writer.Flush();
                    }

                    stream.Close();
                }
            }
            catch { }
        }

        public static bool StartSDK(StartupContext startupContext, bool drop)
        {
            StartupParameters parameters = new StartupParameters();
            parameters.DatabaseDSN = startupContext.DatabaseDSN;
            parameters.DatabasePrefix = startupContext.DatabasePrefix;
            // An SDK-specific login, when set, takes precedence over the normal database login.
            parameters.DatabaseUID = startupContext.SdkDatabaseUID ?? startupContext.DatabaseUID;
            parameters.DatabasePWD = startupContext.SdkDatabasePWD ?? startupContext.DatabasePWD;
            parameters.DatabaseName = startupContext.DatabaseName;
            parameters.DatabaseServer =  startupContext.DatabaseServer;
            parameters.IsSeven = startupContext.IsSuperOfficeSeven;
            parameters.Is81 = startupContext.IsSuperOffice81;
            parameters.Command = drop ? "drop" : "create";

            var arguments = "@SDK@" + parameters.Save();
            // Under Mono the process is the runtime, named after the program by the start script;
            // the child is started as that script starts it, with the exe before its arguments.
            if (Type.GetType("Mono.Runtime") != null)
            {
                arguments = "\"" + Assembly.GetEntryAssembly().Location + "\" " + arguments;
            }
            var startInfo = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, arguments);

            // Only the command is traced, not the saved parameters, which include the database
            // password.
            Trace.WriteLine(string.Format("CommandLine: {0} @SDK@ {1}", startInfo.FileName, parameters.Command));

            var createProcess = Process.Start(startInfo);
            if (createProcess == null)
            {
                MessageControl.ShowWarning("Unable to start dictionary sdk to modify SuperOffice Database");

                return false;
            }

            return true;
        }

        /// <summary>
        /// The index is zero-based as the loops pass it; with three tables the first call shows
        /// index 0 of count 3.
        /// </summary>
        public static void SDKProgressCallback(string table, int index, int count)
        {
            if (progressBar != null)
                progressBar.SetStatus(index, count, progressBarCreating ? "Creating table " + table : "Dropping table " + table);
        }

        /// <summary>
        /// The Dictionary SDK path for versions before 8.1. It logs in first and returns false at
        /// once if that fails. Every table the SDK lists is then created with the current table
        /// prefix, and the SuperOffice 7 flag is passed to each CreateTable call.
        /// </summary>
        public static bool DoCreateSyncTablesOld(StartupContext startupContext)
        {
            Object.Server.Interfaces.SuperOffice.ISuperOfficeDictionaryService dictionarySDK = GetDictionarySDK(startupContext);
            if (dictionarySDK == null)
            {
                return false;
            }

            try
            {
                progressBarCreating = true;
                progressBar = ProgressBarControl.Show("Creating synchronizer tables...");

                string[] tables = dictionarySDK.GetTables();
                // The prefix is set after GetTables and before the first CreateTable, so every
                // table in the loop gets it.
                dictionarySDK.TablePrefix = startupContext.TablePrefix;

                for (int i = 0; i < tables.Length; i++)
                {
                    SDKProgressCallback(tables[i], i, tables.Length);
                    dictionarySDK.CreateTable(tables[i], startupContext.IsSuperOfficeSeven);
                }
            }
            catch (Exception ex)
            {
                MessageControl.ShowWarning("Unable to create synchronizer table tables: \r\n" + ex.Message + "\r\nStart synchronizer administrator with option /DELETESYNCTABLES to delete old sychronizer tables.");
                return false;
            }

            progressBar.Close();

            TimeZoneWarning warning = new TimeZoneWarning();
            warning.ShowDialog();

            MessageControl.ShowInfo("Synchronizer tables are successfully created! Please re-start the synchronizer administrator.");

            return true;
        }

        /// <summary>
        /// The 8.1 path builds a SQL Server connection string from server, database, user and
        /// password, and hands it with the database prefix to the SDD component as an Apply
        /// request.
        /// </summary>
        public static bool DoCreateSyncTables(StartupContext startupContext)
        {
            try
            {
                progressBarCreating = true;
                progressBar = ProgressBarControl.Show("Creating synchronizer tables...");

                var cons = new SqlConnectionStringBuilder
                {
                    DataSource = startupContext.DatabaseServer,
                    InitialCatalog = startupContext.DatabaseName,
                    UserID = startupContext.DatabaseUID,
                    Password = startupContext.DatabasePWD
                };
                var connection = cons.ToString();
                var prefix = startupContext.DatabasePrefix;
                SddComponentAccessor.Instance.Value(new SddComponentAccessor.Context { Apply = new [] { connection, prefix } });
            }
            catch (Exception ex)
            {
                MessageControl.ShowWarning("Unable to create synchronizer table tables: \r\n" + ex.Message + "\r\nStart synchronizer administrator with option /DELETESYNCTABLES to delete old sychronizer tables.");
                return false;
            }

            progressBar.Close();

            TimeZoneWarning warning = new TimeZoneWarning();
            warning.ShowDialog();

            return true;
        }

        /// <summary>
        /// Mirrors DoCreateSyncTables but hands the same connection string and prefix over as a
        /// Drop request; unlike the older path it deletes no ICS folder.
        /// </summary>
        public static bool DoDropSyncTables(StartupContext startupContext)
        {
            try
            {
                progressBarCreating = true;
                progressBar = ProgressBarControl.Show("Dropping synchronizer tables...");

                var cons = new SqlConnectionStringBuilder
                {
                    DataSource = startupContext.DatabaseServer,
                    InitialCatalog = startupContext.DatabaseName,
                    UserID = startupContext.DatabaseUID,
                    Password = startupContext.DatabasePWD
                };
                var connection = cons.ToString();
                var prefix = startupContext.DatabasePrefix;
                SddComponentAccessor.Instance.Value(new SddComponentAccessor.Context { Drop = new[] { connection, prefix } });
            }
            catch (Exception ex)
            {
                MessageControl.ShowWarning("Unable to drop synchronizer table tables: \r\n" + ex.Message + "\r\n");
                return false;
            }

            progressBar.Close();

            return true;
        }

        /// <summary>
        /// Drops every table the Dictionary SDK lists, then deletes the ICS folder under the
        /// configuration path.
        /// </summary>
        public static bool DoDropSyncTablesOld(StartupContext startupContext)
        {
            Object.Server.Interfaces.SuperOffice.ISuperOfficeDictionaryService dictionarySDK = GetDictionarySDK(startupContext);
            if (dictionarySDK == null)
            {
                return false;
            }

            try
            {
                progressBarCreating = false;
                progressBar = ProgressBarControl.Show("Dropping synchronizer tables...");

                string[] tables = dictionarySDK.GetTables();
                dictionarySDK.TablePrefix = startupContext.TablePrefix;

                for (int i = 0; i < tables.Length; i++)
                {
                    SDKProgressCallback(tables[i], i, tables.Length);
                    dictionarySDK.DropTable(tables[i]);
                }
            }
            catch (Exception ex)
            {
                MessageControl.ShowWarning("Unable to delete synchronizer table tables: \r\n" + ex.Message);
                return false;
            }

            // Failing to delete the ICS state files only gives a warning; the method still reports
            // success because the tables are already gone.
            try
            {
                string icsFolder = Path.Combine(ConfigurationPathHelper.GetPath(), "ICS");

                if (Directory.Exists(icsFolder))
                {
                    Directory.Delete(icsFolder, true);
                }
            }
            catch (Exception ex)
            {
                MessageControl.ShowWarning("Unable to delete synchronizer ICS state files: \r\n" + ex.Message);
            }

            MessageControl.ShowInfo("All synchronizer tables are successfully deleted!\r\nPlease re-start the synchronizer administrator.");

            return true;
        }

        /// <summary>
        /// Gets the dictionary service from the object server and logs it in with the DSN, user,
        /// password and prefix; any failure shows the registration hint and returns null, which
        /// both Old methods treat as a failure.
        /// </summary>
        public static Object.Server.Interfaces.SuperOffice.ISuperOfficeDictionaryService GetDictionarySDK(StartupContext startupContext)
        {
            Object.Server.Interfaces.SuperOffice.ISuperOfficeDictionaryService dictionarySDK = null;
            try
            {
                dictionarySDK = Object.Server.Common.Common.ObjectServerHelper.GetInstance().GetDictionaryService();
                dictionarySDK.Login(startupContext.DatabaseDSN, startupContext.DatabaseUID, startupContext.DatabasePWD, startupContext.DatabasePrefix);
            }
            catch (Exception ex)
            {
                MessageControl.ShowWarning("Unable to connect to database with SuperOffice Dictionary SDK:\r\n" + ex.Message + "\r\n\r\nIs the SODictionarySDK.DLL registered? If not please register SODictionarySDK.dll. \r\nUse the following command: REGSVR32 \"c:\\program files\\superoffice\\SODictionarySDK.dll\"");
                return null;
            }

            return dictionarySDK;
        }

        /// <summary>
        /// Tests write access by creating and deleting access.test in the folder; FileMode.Create
        /// overwrites an existing file of that name, and the finally block removes it again if
        /// deleting it inside the try failed.
        /// </summary>
        private static bool HasWriteAccessToFolder(string folderPath)
        {
            var filePath = Path.Combine(folderPath, "access.test");
            try
            {
                using (new FileStream(filePath, FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite))
                {}

                File.Delete(filePath);
                return true;
            }
            catch (Exception)
            {
                return false;
            } finally {
                try
                {
                    if (File.Exists(filePath)) { File.Delete(filePath); }
                }
                catch { }
            }
        }

    }
}
