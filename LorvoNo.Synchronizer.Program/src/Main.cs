/*
 * Starts the synchronizer as a Windows Forms application. Main loads a native assembly and hands
 * off to Run, which performs ordered startup checks: it parses arguments, sets up logging, edition
 * and paths, serves a stop request, claims a named mutex, optionally publishes metrics over IPC
 * remoting, and initializes the object server and database. After checking tables and
 * registration, it runs the status form around the shared SynchronizerManager singleton. Each
 * failed step ends startup before anything later runs, and a conversion flag swaps the normal run
 * for a one-off rewrite of stored external identifiers. Localization and MessageControl wrap
 * resource strings and titled message boxes used around the program.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Reflection;
using System.Xml.Serialization;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Channels.Http;
using CalbeNia.DAL.Interface;

using LorvoNo.Connector;

// Lorvono Synchronizer Configuration
using LorvoNo.Synchronizer.Configuration;

// Lorvono SuperOffice Controls
using LorvoNo.SuperOffice.Controls;

// Lorvono SuperOffice Agent Namespaces
using LorvoNo.Connector.Agents.SuperOffice;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;

// Lorvono Exchange Namespaces
using LorvoNo.Connector.Exchange.MessagingApi.Identification;

// Lorvono Synchronizer Namespaces
using LorvoNo.Synchronizer.Core;
using LorvoNo.Synchronizer.Core.Metrics;
using LorvoNo.Synchronizer.Presentation.Forms;

namespace LorvoNo.Synchronizer
{
    /// <summary>
    /// The Synchronizer Executable
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Holds the single-instance mutex in a static field, so it stays referenced for the life
        /// of the process; it stays null if creation threw.
        /// </summary>
        private static Mutex applicationMutex;
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // Both calls must come before any window is created, since
            // SetCompatibleTextRenderingDefault throws once a window exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            try
            {
                // Loading by name makes a missing or unloadable native assembly fail here, before
                // any configuration or database work, with a warning instead of the generic fatal
                // error.
                Assembly.Load("LorvoNo.Exchange.Native");
            }
            catch (Exception ex)
            {
                MessageControl.ShowWarning("Unable to load necessary MAPI dependencies.\r\nPlease refer to the User Manual for more information.\r\nError:" + ex.Message);
                Application.Exit();
                return;
            }

            try
            {
                // Any exception escaping Run is shown with its full ToString text, after which
                // Main returns and the process ends.
                Run(args);
            }
            catch (Exception ex)
            {
                MessageControl.ShowError("Fatal error occurred! " + ex.ToString());
            }
        }

        private static void Run(string[] args)
        {
            // The parsed context carries every option used below, including the log level, the
            // stop flag and the conversion flag, and it is passed on to the manager later.
            StartupContext context = StartupContext.ParseArguments(args);

            // Set the logging level for the connectors
            Logger.LoggingLevel = context.LogLevel;
            // determine the synchronizer edition from the install directory
            context.DetermineEdition();
            // setup path helper
            context.SetupPathHelper();

            // A stop request is served before the single-instance check, so it still works while
            // another instance holds the mutex.
            if (context.StopSynchronizer)
            {
                context.StopSynchronizerSession();
                Application.Exit();
                return;
            }

            bool createdNew = false;
            try
            {
                // The mutex is created already owned by this thread when it is new; without a
                // Global prefix the name lives in the session namespace, so sessions on a
                // multi-user server do not see each other.
                applicationMutex = new Mutex(true, "{F501F656-D8D3-4c56-950C-76D3E1465317}", out createdNew);
            }
            catch
            {
                // do nothing - the application mutex might not be created correctly in a virtualized server
            }

            try
            {
                // WaitOne returns true at once when this thread already owns the mutex; if another
                // process holds it, the call waits 10 ms and returns false, and the startup stops.
                // An abandoned mutex throws instead, and the catch below lets startup continue.
                if (applicationMutex != null && !applicationMutex.WaitOne(10,false))
                {
                    MessageBox.Show("There's already an instance of the Synchronizer running!");
                    Application.Exit();
                    return;
                }
            }
            catch
            {
                //in some deployments this mutex always fails - we should not prevent application from starting in such situations
            }
            
            try
            {
                // The metrics endpoint is published only when the metrics assembly sits next to
                // the running executable, found through the main module path.
                if (File.Exists(Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "LorvoNo.Synchronizer.Client.Metrics.dll")))
                {
                    // The IPC port name is fixed, so a second registration with the same name
                    // fails and is swallowed; Singleton mode means one server object answers every
                    // remote call.
                    ChannelServices.RegisterChannel(new IpcChannel("SynchronizerClientMetrics_ipc"), false);
                    RemotingConfiguration.RegisterWellKnownServiceType(
                                                    typeof(SynchronizerClientMetrics),
                                                    "SynchronizerClientMetrics",
                                                    WellKnownObjectMode.Singleton);
                }
            }
            catch
            {
                // we can allow safe failure - this always fails on virtualized servers with several sessions
            }

            // The handler is attached only after the mutex and remoting steps, so exceptions
            // thrown earlier reach the catch in Main rather than this logger.
            AppDomain.CurrentDomain.UnhandledException += Log_UnhandledException;

            DataProvider provider = null;

            try
            {
                // The object server must be up before the database is touched; on failure the
                // error is shown and logged, and startup stops.
                LorvoNo.Synchronizer.Object.Server.Common.ObjectServerInitializer.Initialize(false, LorvoNo.Connector.ConfigurationPathHelper.ConfigurationName);

            }
            catch (Exception ex)
            {
                MessageControl.ShowError("Unable to initialize COM object server! " + ex.Message);
                Logger.Log(Logger.Level.Error, ex.ToString());
                Application.Exit();
                return;
            }

            // A false result ends startup without a message here, so any explanation has to come
            // from the context itself.
            if (!context.InitializeDatabase(false))
            {
                Application.Exit();
                return;
            }

            // The provider created here is the one connection shared by the table check,
            // identifier conversion, registration check and manager.
            provider = context.CreateDatabaseConnection();

            if (provider == null)
            {
                Application.Exit();
                return;
            }

            // The version flag is stored on the context before the context reaches the table check
            // and the manager.
            context.IsSuperOfficeSeven = provider.IsSeven;
            

            if (!context.TestSynchronizerTables(provider))
            {
                MessageBox.Show("Required synchronizer tables don't exist in the SuperOffice CRM Database. Please run Synchronizer Admin to setup the synchronizer");
                Application.Exit();
                return;
            }

            // Conversion mode rewrites identifiers and exits, so neither the registration check
            // nor the manager runs in that mode.
            if (context.ConvertIdentifiers)
            {
                ConvertIdentifiers(provider);

                Application.Exit();
                return;
            }

            try
            {
                // The same native assembly load and warning as in Main are repeated here, before
                // registration is checked and the manager starts.
                Assembly.Load("LorvoNo.Exchange.Native");
            }
            catch (Exception ex)
            {
                MessageControl.ShowWarning("Unable to load necessary MAPI dependencies.\r\nPlease refer to the User Manual for more information.\r\nError:" + ex.Message);
                Application.Exit();
                return;
            }

            try
            {
                // An unregistered result or an exception both end the process through
                // Environment.Exit with code 0, which stops it immediately instead of returning up
                // the call chain.
                if (!context.CheckRegistration(provider,true))
                {
                    MessageControl.ShowError("LorvoNo Synchronizer is not registered! Please start the Synchronizer Administrator or contact LorvoNo to register.");
                    Environment.Exit(0);
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageControl.ShowError("Unable to check registration of the LorvoNo Synchronizer! Please start the Synchronizer Administrator or contact LorvoNo to check the registration. " + ex.Message);
                Environment.Exit(0);
                return;
            }
            
            // The same singleton instance is reached again by the unhandled exception handler to
            // dump its state.
            SynchronizerManager manager = LorvoNo.Synchronizer.Core.SynchronizerManager.Instance;

            manager.Initialize(provider, context, false);

            // Application.Run blocks on the message loop until the status form closes, which ends
            // Run and then Main.
            Application.Run(new StatusForm(manager));
        }
        
        /// <summary>
        /// Runs for an unhandled exception on any thread of the domain; it logs the exception text
        /// at Info level and then asks the shared manager to dump its state.
        /// </summary>
        private static void Log_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.Log(Logger.Level.Info, "AppDomain", "UnhandledExeption", e.ExceptionObject.ToString());

            SynchronizerManager manager = LorvoNo.Synchronizer.Core.SynchronizerManager.Instance;
            manager.Dump();
        }

        

        /// <summary>
        /// Rewrites ExternalId and ExternalInstanceId on the four sync tables from base64 binary
        /// identifiers to MessageIdByteCollection strings, using a byte layout chosen by the user's
        /// Exchange or Outlook answer.
        /// </summary>
        private static void ConvertIdentifiers(DataProvider provider)
        {
            try
            {
                ProgressBarControl progressForm = ProgressBarControl.Show("Converting identifiers...");
                progressForm.SetStatus(-1, -1, "Converting identifiers...");

                // Yes selects the 24-byte Exchange layout below; No selects the layout of at least
                // 70 bytes.
                bool isExchange = MessageBox.Show("Are you using the synchronizer in Exchange mode (click Yes)?\r\nIf you're running the synchronizer in Outlook mode, please select No", "Exchange?", MessageBoxButtons.YesNo) == DialogResult.Yes;

                // All rows with a non-empty ExternalId are read into these lists before any update
                // is written; rows with a null or empty id are never touched.
                List<Syncsoapp> appointments = new List<Syncsoapp>();
                List<Syncsotask> tasks = new List<Syncsotask>();
                List<Syncsocontact> contacts = new List<Syncsocontact>();
                List<Syncselection> selections = new List<Syncselection>();

                foreach (Syncsoapp app in provider.Catalog.Syncsoapp.SelectAll())
                {
                    if (!string.IsNullOrEmpty(app.ExternalId))
                        appointments.Add(app);
                }

                foreach (Syncsotask task in provider.Catalog.Syncsotask.SelectAll())
                {
                    if (!string.IsNullOrEmpty(task.ExternalId))
                        tasks.Add(task);
                }

                foreach (Syncsocontact contact in provider.Catalog.Syncsocontact.SelectAll())
                {
                    if (!string.IsNullOrEmpty(contact.ExternalId))
                        contacts.Add(contact);
                }

                foreach (Syncselection selection in provider.Catalog.Syncselection.SelectAll())
                {
                    if (!string.IsNullOrEmpty(selection.ExternalId))
                        selections.Add(selection);
                }

                foreach (Syncsoapp app in appointments)
                {
                    byte[] data = null;
                    try
                    {
                        // Text that is not valid base64 leaves data null, so the row keeps its
                        // ExternalId but is still saved with an empty ExternalInstanceId.
                        data = Convert.FromBase64String(app.ExternalId);
                    }
                    catch (Exception) { }

                    string newId = app.ExternalId;
                    string newInstanceId = string.Empty;
                    if (isExchange)
                    {
                        // Only input of exactly 24 bytes is converted: the whole 24 bytes become
                        // the new ExternalId and the second element of Splice with boundary 20
                        // becomes the instance id; any other length keeps the old id.
                        if (data != null && data.Length == 24)
                        {
                            byte[][] splice = IdentifierResolver.Splice(data, 20);

                            newId = new MessageIdByteCollection(data).ToString();

                            newInstanceId = new MessageIdByteCollection(splice[1]).ToString();
                        }
                    }
                    else
                    {
                        // Inputs of 70 bytes or more are converted: the second element of Splice
                        // with boundaries 46 and 68 becomes the id, and the third element of
                        // Splice with boundaries 46, 62 and 68 becomes the instance id. A 69-byte
                        // value would keep its old id.
                        if (data != null && data.Length >= 70)
                        {
                            byte[][] splice = IdentifierResolver.Splice(data, 46, 68);
                            byte[][] splice2 = IdentifierResolver.Splice(data, 46, 62, 68);

                            newId = new MessageIdByteCollection(splice[1]).ToString();
                            newInstanceId = new MessageIdByteCollection(splice2[2]).ToString();
                        }
                    }

                    // Both fields are written back even when no conversion applied, which clears
                    // any earlier instance id.
                    app.ExternalId = newId;
                    app.ExternalInstanceId = newInstanceId;

                    // Each row is saved on its own, so an exception part way leaves earlier rows
                    // converted and later ones untouched.
                    provider.Catalog.Syncsoapp.Update(app);

                    // DoEvents pumps messages between rows so the progress form keeps painting
                    // during the loop.
                    Application.DoEvents();
                }

                // Tasks follow the same decoding, length rules and per-row update as appointments.
                foreach (Syncsotask task in tasks)
                {
                    byte[] data = null;
                    try
                    {
                        data = Convert.FromBase64String(task.ExternalId);
                    }
                    catch (Exception) { }

                    string newId = task.ExternalId;
                    string newInstanceId = string.Empty;

                    if (isExchange)
                    {
                        if (data != null && data.Length == 24)
                        {
                            byte[][] splice = IdentifierResolver.Splice(data, 20);

                            newId = new MessageIdByteCollection(data).ToString();

                            newInstanceId = new MessageIdByteCollection(splice[1]).ToString();
                        }
                    }
                    else
                    {
                        if (data != null && data.Length >= 70)
                        {
                            byte[][] splice = IdentifierResolver.Splice(data, 46, 68);
                            byte[][] splice2 = IdentifierResolver.Splice(data, 46, 62, 68);

                            newId = new MessageIdByteCollection(splice[1]).ToString();
                            newInstanceId = new MessageIdByteCollection(splice2[2]).ToString();
                        }
                    }

                    task.ExternalId = newId;
                    task.ExternalInstanceId = newInstanceId;

                    provider.Catalog.Syncsotask.Update(task);

                    Application.DoEvents();
                }

                // Contacts follow the same decoding, length rules and per-row update as
                // appointments.
                foreach (Syncsocontact contact in contacts)
                {
                    byte[] data = null;
                    try
                    {
                        data = Convert.FromBase64String(contact.ExternalId);
                    }
                    catch (Exception) { }

                    string newId = contact.ExternalId;
                    string newInstanceId = string.Empty;

                    if (isExchange)
                    {
                        if (data != null && data.Length == 24)
                        {
                            byte[][] splice = IdentifierResolver.Splice(data, 20);

                            newId = new MessageIdByteCollection(data).ToString();

                            newInstanceId = new MessageIdByteCollection(splice[1]).ToString();
                        }
                    }
                    else
                    {
                        if (data != null && data.Length >= 70)
                        {
                            byte[][] splice = IdentifierResolver.Splice(data, 46, 68);
                            byte[][] splice2 = IdentifierResolver.Splice(data, 46, 62, 68);

                            newId = new MessageIdByteCollection(splice[1]).ToString();
                            newInstanceId = new MessageIdByteCollection(splice2[2]).ToString();
                        }
                    }

                    contact.ExternalId = newId;
                    contact.ExternalInstanceId = newInstanceId;

                    provider.Catalog.Syncsocontact.Update(contact);

                    Application.DoEvents();
                }

                // Selections follow the same decoding, length rules and per-row update as
                // appointments.
                foreach (Syncselection selection in selections)
                {
                    byte[] data = null;
                    try
                    {
                        data = Convert.FromBase64String(selection.ExternalId);
                    }
                    catch (Exception) { }

                    string newId = selection.ExternalId;
                    string newInstanceId = string.Empty;

                    if (isExchange)
                    {
                        if (data != null && data.Length == 24)
                        {
                            byte[][] splice = IdentifierResolver.Splice(data, 20);

                            newId = new MessageIdByteCollection(data).ToString();

                            newInstanceId = new MessageIdByteCollection(splice[1]).ToString();
                        }
                    }
                    else
                    {
                        if (data != null && data.Length >= 70)
                        {
                            byte[][] splice = IdentifierResolver.Splice(data, 46, 68);
                            byte[][] splice2 = IdentifierResolver.Splice(data, 46, 62, 68);

                            newId = new MessageIdByteCollection(splice[1]).ToString();
                            newInstanceId = new MessageIdByteCollection(splice2[2]).ToString();
                        }
                    }

                    selection.ExternalId = newId;
                    selection.ExternalInstanceId = newInstanceId;

                    provider.Catalog.Syncselection.Update(selection);

                    Application.DoEvents();
                }

                Application.DoEvents();
                progressForm.Close();
            }
            catch (Exception ex)
            {
                // On any failure the user sees the message, the error and stack trace are logged
                // at Info level, and the completion message is skipped.
                MessageBox.Show("Unable to convert identifiers\r\nError: " + ex.Message);
                Logger.Log(Logger.Level.Info, "ConvertIdentifiers", "Error: " + ex.Message);
                Logger.Log(Logger.Level.Info, "ConvertIdentifiers", "StackTrace: " + ex.StackTrace);
                return;
            }

            MessageBox.Show("Conversion of identifiers completed!");
        }

        /// <summary>
        /// Tests write access by creating and deleting an access.test file; any exception gives
        /// false. An existing file of that name is overwritten and then removed.
        /// </summary>
        private static bool HasWriteAccessToFolder(string folderPath)
        {
            string testFile = Path.Combine(folderPath, "access.test");
            try
            {
                // Attempt to create a test file in the folder. 
                // This will raise an exception if the folder is read only or not accessible. 
                using (FileStream fs = new FileStream(testFile, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                { 
                }

                // Deleting before returning true means the finally block normally finds nothing
                // left to clean up.
                File.Delete(testFile);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                // Cleanup errors are swallowed so the result already chosen is still returned.
                try
                {
                    if (File.Exists(testFile))
                    {
                        File.Delete(testFile);
                    }
                }
                catch { }
            }
        }
    }
    #region Localization
    /// <summary>
    /// Messages control
    /// </summary>
    public static class Localization
    {
        /// <summary>
        /// Created once by the static constructor on first use of the class and shared by every
        /// lookup.
        /// </summary>
        private static System.Resources.ResourceManager resourceManager;

        static Localization()
        {
            // The resource base name must match the embedded resource in the executing assembly,
            // or lookups fail at runtime.
            resourceManager = new System.Resources.ResourceManager("LorvoNo.Synchronizer.Messages", System.Reflection.Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// Gets a message content from the resource file
        /// </summary>
        public static string GetString(string name)
        {
            // ResourceManager.GetString returns null for a name that is not in the resources.
            return resourceManager.GetString(name);
        }

        /// <summary>
        /// Gets a formatted message from the resource file
        /// </summary>
        public static string Format(string name, params object[] args)
        {
            // A missing resource name gives a null format string, which makes string.Format throw
            // ArgumentNullException.
            return string.Format(GetString(name), args);
        }

        /// <summary>
        /// Shows a message contained in a resource
        /// </summary>
        /// <param name="name">Resource name</param>
        public static void Show(string name)
        {
            MessageBox.Show(GetString(name));
        }

        /// <summary>
        /// Shows a message contained in a resource formatted with args
        /// </summary>
        /// <param name="name">Resource name</param>
        /// <param name="args">Formatting args</param>
        public static void Show(string name, params object[] args)
        {
            // A call with only a name binds to the overload without args, so this one is reached
            // only when formatting arguments are given.
            MessageBox.Show(Format(name, args));
        }
    }
    #endregion

    #region MessageControl
    /// <summary>
    /// Message control
    /// </summary>
    public static class MessageControl{

        /// <summary>
        /// Warning messages
        /// </summary>
        /// <param name="message">Message</param>
        /// <returns>Dialog result</returns>
        public static DialogResult ShowWarning(string message){

            // Every warning uses the same program caption with a single OK button and a warning
            // icon.
            return MessageBox.Show(message,"LorvoNo Synchronizer",MessageBoxButtons.OK,MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Error messages Show
        /// </summary>
        /// <param name="message">Message</param>
        /// <returns>Dialog result</returns>
        public static DialogResult ShowError(string message){

            // Errors use the same caption and OK button as warnings, with the error icon.
            return MessageBox.Show(message,"LorvoNo Synchronizer",MessageBoxButtons.OK,MessageBoxIcon.Error);
        }
    }
    #endregion
}
