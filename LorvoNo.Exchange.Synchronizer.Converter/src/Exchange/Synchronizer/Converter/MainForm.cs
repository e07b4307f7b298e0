using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Exchange.Synchronizer.Conv;
using LorvoNo.Exchange.Synchronizer.Conv.Definition;
using LorvoNo.Exchange.Synchronizer.Converter.Data;
using LorvoNo.Exchange.Synchronizer.Converter.Engine.Exporter;
using LorvoNo.Exchange.Synchronizer.Converter.Engine.Mapper;
using LorvoNo.SuperOffice.Controls;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls;


namespace LorvoNo.Exchange.Synchronizer.Converter
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Command-line startup options; PersonalEdition and ServerId are checked against each
        /// opened catalog and passed to the backup import.
        /// </summary>
        private StartupContext _context = null;
        /// <summary>
        /// Time of the last LoadSyncUsers attempt; MinValue makes the very first call pass the 500
        /// ms throttle.
        /// </summary>
        private DateTime _lastAssociateLoad = DateTime.MinValue;
        /// <summary>
        /// Counts calls to ScrollLogToLastLine so the message loop is pumped only on every tenth
        /// call.
        /// </summary>
        private int _logRefresh = 0;
        /// <summary>
        /// Number of lines shown in txtLog, capped at 500 by LogMessage and reset only by Clear
        /// log.
        /// </summary>
        private int _lineCount = 0;
        /// <summary>
        /// Path of the temporary mirror file; null until the first message is written and again
        /// after Clear log deletes it.
        /// </summary>
        private string _logFileName = null;
        /// <summary>
        /// Open writer on _logFileName; null when closed, which makes the next LogMessageToFile
        /// create a fresh temporary file.
        /// </summary>
        private StreamWriter _logFileWriter = null;

        public MainForm()
        {
            // Must run first, since the lines below reach lblAssociate and cmbAssociate, which it
            // creates.
            InitializeComponent();

            // GetCommandLineArgs returns the program path as element 0 followed by the arguments;
            // the parsed context is kept for the whole session.
            _context = StartupContext.ParseArguments(Environment.GetCommandLineArgs());
            // The associate picker is only used in Personal Edition, where a backup is taken for
            // one selected sync user; otherwise both controls are hidden, SelectedItem stays null
            // and the import uses associate 0.
            if(!_context.PersonalEdition)
            {
                this.lblAssociate.Visible = false;
                this.cmbAssociate.Visible = false;
            }
        }

        /// <summary>
        /// Empty handler that the designer subscribes to groupBox2's Enter event; deleting it also
        /// requires removing that subscription in InitializeComponent, or the build fails.
        /// </summary>
        private void groupBox1_Enter(object sender, EventArgs e)
        {
        }

        private void groupBox1_Enter_1(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Writes the catalog as XML to a file chosen in saveFileDialog1; if the dialog is
        /// cancelled nothing is written and the method returns normally.
        /// </summary>
        private void SaveCatalog(DefinitionCatalog catalog)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(DefinitionCatalog));

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // FileMode.Create truncates an existing file, so choosing the previous backup file
                // overwrites it.
                using (Stream s = new FileStream(saveFileDialog1.FileName, FileMode.Create, FileAccess.ReadWrite))
                {
                    serializer.Serialize(s, catalog);
                }
            }
        }

        /// <summary>
        /// Reads a catalog chosen in openFileDialog1. Cancelling throws an ApplicationException
        /// instead of returning, so each caller's surrounding catch reports "No backup file
        /// selected!" and stops that step.
        /// </summary>
        private DefinitionCatalog OpenCatalog()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(DefinitionCatalog));

            DefinitionCatalog catalog = null;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                using (Stream s = new FileStream(openFileDialog1.FileName, FileMode.Open, FileAccess.ReadWrite))
                {
                    // A malformed or foreign XML file makes Deserialize throw, which reaches the
                    // caller's catch the same way as a cancelled dialog.
                    catalog = (DefinitionCatalog)serializer.Deserialize(s);
                }
            }
            else
            {
                throw new ApplicationException("No backup file selected!");
            }

            return catalog;
        }

        /// <summary>
        /// Backup step: reads the synchronizer state from the database through StateProvider.Import
        /// and saves it as an XML catalog, which is the input for Convert and for the backup
        /// export.
        /// </summary>
        private void btnImportV2_Click(object sender, EventArgs e)
        {

            try
            {
                // Disabling the button and pumping messages with DoEvents lets the disabled state
                // paint before the long blocking work starts; the finally below re-enables it on
                // every exit, including the early return.
                btnImportV2.Enabled = false;
                Application.DoEvents();

                Syncusers user = cmbAssociate.SelectedItem as Syncusers;
                // In Personal Edition a backup is per associate, so nothing is imported without a
                // selection; outside it the picker is hidden and user stays null.
                if (_context.PersonalEdition && user == null)
                {
                    MessageBox.Show("No SuperOffice Synchronization users selected! Please select a associate to backup");
                    return;
                }

                ProgressBarControl p = null;

                try
                {
                    // p is closed on both paths; setting it to null after the normal Close stops
                    // the catch from closing it a second time if a later line throws.
                    p = ProgressBarControl.Show("Importing Synchronizer Database");

                    LorvoNo.Connector.Agents.SuperOffice.DAL.DataProvider provider = new LorvoNo.Connector.Agents.SuperOffice.DAL.DataProvider();
                    provider.OpenODBC(cmbDSN.Text, txtUserName.Text, txtPassword.Text, txtSchema.Text);

                    LorvoNo.Exchange.Synchronizer.Converter.Engine.State.StateProvider state = new LorvoNo.Exchange.Synchronizer.Converter.Engine.State.StateProvider();
                    // A null selection maps to associate 0, which given the check above only
                    // happens outside Personal Edition; the server rank from the command line is
                    // passed along.
                    DefinitionCatalog catalog = state.Import(provider, user != null ? user.AssociateId.Value : 0, _context.ServerId);

                    XmlSerializer serializer = new XmlSerializer(typeof(DefinitionCatalog));

                    // Same serialization as SaveCatalog, inlined; cancelling the dialog skips the
                    // write.
                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        using (Stream s = new FileStream(saveFileDialog1.FileName, FileMode.Create, FileAccess.ReadWrite))
                        {
                            serializer.Serialize(s, catalog);
                        }
                    }

                    p.Close();
                    p = null;

                    MessageControl.ShowInfo("The Synchronizer Database has been backed up!");
                }
                catch (Exception exe)
                {
                    if (p != null)
                    {
                        p.Close();
                    }

                    // The full exception with its stack goes to Trace; the user sees only the
                    // message.
                    Trace.WriteLine("Error: " + exe.ToString());
                    MessageBox.Show("Unable to import Synchronizer database: " + exe.Message);
                }
            }
            finally
            {
                btnImportV2.Enabled = true;
            }
        }

        /// <summary>
        /// Keeps the log box at its last line and the UI responsive during long runs; needScroll is
        /// true only when LogMessage has replaced the whole Text, which moves the caret back to the
        /// start.
        /// </summary>
        private void ScrollLogToLastLine(bool needScroll)
        {
            if (needScroll)
            {
                txtLog.SelectionStart = txtLog.Text.Length;
                txtLog.ScrollToCaret();
            }

            // The post-increment compares the old value, so DoEvents runs on calls 1, 11, 21 and
            // so on: _logRefresh values 0, 10, 20 give remainder 0.
            if (_logRefresh++ % 10 == 0)
            {
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Closes the mirror writer, which flushes its buffered lines to disk, and with delete also
        /// removes the file. Errors, including File.Delete being handed a null name when no message
        /// was ever logged, are swallowed by the empty catch.
        /// </summary>
        private void CloseLogFile(bool delete)
        {
            try
            {
                if (_logFileWriter != null)
                {
                    _logFileWriter.Dispose();
                    _logFileWriter = null;
                }

                if (delete)
                {
                    File.Delete(_logFileName);
                    _logFileName = null;
                }
            }
            catch { }
        }

        /// <summary>
        /// Appends one timestamped line to the temporary mirror file, creating it on first use.
        /// Path.GetTempFileName creates an empty unique file and append mode keeps it. Any I/O
        /// error is ignored so that logging never interrupts a conversion.
        /// </summary>
        private void LogMessageToFile(string msg)
        {
            try
            {
                if(_logFileWriter == null)
                {
                    _logFileName = Path.GetTempFileName();
                    _logFileWriter = new StreamWriter(_logFileName, true);
                }

                // The round-trip "o" format of UtcNow gives an ISO 8601 timestamp ending in Z, so
                // times in the file are UTC while the handlers' own log lines use local
                // DateTime.Now.
                _logFileWriter.WriteLine(DateTime.UtcNow.ToString("o") + ": " + msg);
                
            }
            catch { }
        }

        /// <summary>
        /// Shows a message in txtLog and mirrors it to the file. It may be called from any thread:
        /// calls from other threads are re-posted to the UI thread with BeginInvoke, which returns
        /// without waiting, so the message appears once the UI thread processes it.
        /// </summary>
        private void LogMessage(string msg)
        {
            // If this is called by a different thread then the form generated, execute this message again on the correct thread using an "anonymous method"
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => { LogMessage(msg); }));
                return; // Don't execute the rest of this method
            }

            // The file write happens only on the UI-thread pass, so each message is written once
            // and the writer is only touched from the UI thread.
            LogMessageToFile(msg);

            // Cap on the visible lines only; the mirror file keeps every line.
            const int maxLines = 500;

            if (_lineCount >= maxLines)
            {
                // We are close to max capacity, remove the first line!

                string cur = txtLog.Text;
                // Only the first line break is searched, so a msg with embedded line breaks counts
                // as one line and the box can hold more than 500 physical lines.
                int idx = cur.IndexOf(Environment.NewLine);

                // When the text has no line break the message is not added to the box, though it
                // was already written to the file.
                if (idx >= 0)
                {
                    txtLog.Text = cur.Substring(idx + Environment.NewLine.Length) + msg + Environment.NewLine;
                }

                // Replacing Text resets the caret, hence the explicit scroll; the append branch
                // passes false because AppendText leaves the caret at the end.
                ScrollLogToLastLine(true);
            }
            else
            {
                txtLog.AppendText(msg + Environment.NewLine);
                ScrollLogToLastLine(false);
                _lineCount++;
            }
        }


        /// <summary>
        /// Appends the assembly file version to the designer's "Version: " text, hands LogMessage
        /// to ConversionLogger as its OnLogMessage callback and fills the DSN list. Indexing [0]
        /// assumes the attribute exists; without it Load throws.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            lblVersion.Text += ((AssemblyFileVersionAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true)[0]).Version;

            ConversionLogger.OnLogMessage = LogMessage;

            LoadODBCSources();
        }

        /// <summary>
        /// Lists ODBC data source names into cmbDSN and preselects the first. A failure is only
        /// traced, leaving the combo empty; its default drop-down style still lets the user type a
        /// DSN.
        /// </summary>
        private void LoadODBCSources()
        {
            try
            {
                cmbDSN.Items.Clear();
                foreach (string source in OdbcManager.ListODBCsources())
                {
                    cmbDSN.Items.Add(source);
                }

                if (cmbDSN.Items.Count > 0)
                {
                    cmbDSN.SelectedIndex = 0;
                }
            }
            catch (Exception exe)
            {
                Trace.WriteLine("Unable to load ODBC sources: " + exe.ToString());
            }
        }

        /// <summary>
        /// Empty handler subscribed by the designer to label1's Click event; removing it needs that
        /// subscription removed too.
        /// </summary>
        private void label1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Fills the EWS and OAB URL boxes through Autodiscover for an email address the user
        /// confirms, passing null where the URL variant passes an Autodiscover service URL.
        /// </summary>
        private void btnEwsAutodiscover_Click(object sender, EventArgs e)
        {
            // Show input form to get user email address

            if (string.IsNullOrEmpty(txtEwsUserName.Text))
            {
                MessageControl.ShowError("No username or password given!");
                return;
            }

            // Make valid email address
            if (string.IsNullOrEmpty(emailAddress))
            {
                // A default address is built only while the shared field is empty: a username
                // containing @ is used as is, otherwise @ and the Domain box text are appended.
                // Later clicks offer the last address entered instead.
                if (!txtEwsUserName.Text.Contains("@"))
                {
                    emailAddress = txtEwsUserName.Text + "@" + txtEwsDomain.Text;
                }
                else
                {
                    emailAddress = txtEwsUserName.Text;
                }
            } 

            // An empty reply cancels the lookup; otherwise the reply replaces the remembered
            // address for both Autodiscover buttons.
            string newEmailAddress = InputBox.Show("Enter email address of sync user", emailAddress);

            if(string.IsNullOrEmpty(newEmailAddress))
            {
                MessageControl.ShowError("No email address given. Autodiscover cancelled!");
                return;
            }
            else
            {
                emailAddress = newEmailAddress;
            }

            try
            {
                var result = ExchangeProxyFactory.AutoDiscoverExchangeWebServices(emailAddress, txtEwsUserName.Text, txtEwsPassword.Text, txtEwsDomain.Text, null);

                // Both URLs empty counts as failure and goes to the catch's message; if only one
                // is found it is accepted and the other box is set empty.
                if(string.IsNullOrEmpty(result.EwsUrl) && string.IsNullOrEmpty(result.OabUrl))
                {
                    throw new ApplicationException("Unable to determine Exchange Web Services url via AutoDiscover, please enter urls manually");
                }

                txtEwsUrl.Text = result.EwsUrl;
                txtEwsOabUrl.Text = result.OabUrl;
            }
            catch (Exception exe)
            {
                Trace.WriteLine("Autodiscover failed: " + exe);
                MessageControl.ShowError("Unable to autodiscover EWS settings, please enter service urls manually!" + Environment.NewLine + "Error: " + exe.Message);
            }
        }

        /// <summary>
        /// Shared by both Autodiscover handlers, so an address typed in either becomes the default
        /// in the next prompt; it lives only for the session.
        /// </summary>
        private string emailAddress;
        /// <summary>
        /// Last Autodiscover service URL entered; null until first entered, then offered as the
        /// default of the next URL prompt.
        /// </summary>
        private string autodiscoverUrl;

        /// <summary>
        /// Same flow as btnEwsAutodiscover_Click, with a second prompt for the Autodiscover service
        /// URL that is passed as the last argument; an empty reply to either prompt cancels.
        /// </summary>
        private void btnEwsAutoDiscoverUrl_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtEwsUserName.Text))
            {
                MessageControl.ShowError("No username or password given!");
                return;
            }

            // Make valid email address
            if(string.IsNullOrEmpty(emailAddress))
            {
                if (!txtEwsUserName.Text.Contains("@"))
                {
                    emailAddress = txtEwsUserName.Text + "@" + txtEwsDomain.Text;
                }
                else
                {
                    emailAddress = txtEwsUserName.Text;
                }
            }

            string newEmailAddress = InputBox.Show("Enter email address of sync user", emailAddress);

            if (string.IsNullOrEmpty(newEmailAddress))
            {
                MessageControl.ShowError("No email address given. Autodiscover cancelled!");
                return;
            }
            else
            {
                emailAddress = newEmailAddress;
            }

            // Input autodiscover service url

            string newAutodiscoverUrl = InputBox.Show("Enter AutoDiscover service url (https://domain/autodiscover/)", autodiscoverUrl);

            if (string.IsNullOrEmpty(newAutodiscoverUrl))
            {
                MessageControl.ShowError("No autodiscover service url given. Autodiscover cancelled!");
                return;
            }
            else
            {
                emailAddress = newEmailAddress;
                autodiscoverUrl = newAutodiscoverUrl;

            }

            try
            {
                var result = ExchangeProxyFactory.AutoDiscoverExchangeWebServices(emailAddress, txtEwsUserName.Text, txtEwsPassword.Text, txtEwsDomain.Text, autodiscoverUrl);

                txtEwsUrl.Text = result.EwsUrl;
                txtEwsOabUrl.Text = result.OabUrl;
            }
            catch (Exception exe)
            {
                Trace.WriteLine("Autodiscover failed: " + exe);
                MessageControl.ShowError("Unable to autodiscover EWS settings, please enter service urls manually!" + Environment.NewLine + "Error: " + exe.Message);
            }
        }

        /// <summary>
        /// Tests EWS and then, if an OAB URL is entered, the offline address book, each in its own
        /// try, so a failed EWS test still lets the OAB test run and each result gets its own
        /// message.
        /// </summary>
        private void btnEwsTest_Click(object sender, EventArgs e)
        {
            try
            {
                // rbDelegation.Checked carries the delegation or impersonation choice; both radio
                // buttons sit in groupBox1, so exactly one is checked.
                ExchangeProxyFactory.TestExchangeWebServicesConnection(false, txtEwsUrl.Text, txtEwsUserName.Text, txtEwsPassword.Text, txtEwsDomain.Text, true, rbDelegation.Checked, string.Empty);
                MessageControl.ShowInfo("Connection established to Exchange Web Services successfully!");
            }
            catch (Exception exe)
            {
                Trace.WriteLine("Unable to connect to ews: " + exe);
                MessageControl.ShowError("Cannot connect to Exchange Web Services: " + exe.Message);
            }

            if (!string.IsNullOrEmpty(txtEwsOabUrl.Text))
            {
                // Test OAB service


                try
                {
                    ExchangeProxyFactory.TestExchangeWebServicesOfflineAddressBook(txtEwsOabUrl.Text, txtEwsUserName.Text, txtEwsPassword.Text, txtEwsDomain.Text, true);
                    MessageControl.ShowInfo("Connection established to Offline Address Book successfully!");
                }
                catch (Exception exe)
                {
                    Trace.WriteLine("Unable to connect to oab: " + exe);
                    MessageControl.ShowError("Cannot connect to Exchange Offline Address book: " + exe.Message);
                }
            }
        }

       /// <summary>
       /// Conversion step: loads a backup catalog, logs into MAPI with the profile stored in its
       /// settings, builds a list of EWS users, matches each catalog user's UserStoreId to an EWS
       /// account, runs ExchangeUserMapper for each matched user and logs what stayed unconverted.
       /// It then stores the EWS settings in the catalog and saves it to a new file marked
       /// Converted.
       /// </summary>
       private void btnConvertV2_Click(object sender, EventArgs e)
        {
            try
            {
                btnConvertV2.Enabled = false;
                Application.DoEvents();
                DefinitionCatalog catalog = null;
                LorvoNo.Connector.Agents.SuperOffice.DAL.DataProvider provider = null;

                // These header lines go out before anything is opened, so the log shows the chosen
                // DSN and URLs even when opening fails.
                ConversionLogger.Log("Starting conversion @ {0}", DateTime.Now.ToString());
                ConversionLogger.Log("");
                ConversionLogger.Log("DSN: {0}", cmbDSN.Text);
                ConversionLogger.Log("EWS Url: {0}", txtEwsUrl.Text);
                ConversionLogger.Log("OAB Url: {0}", txtEwsOabUrl.Text);
                ConversionLogger.Log("");

                try
                {
                    provider = new LorvoNo.Connector.Agents.SuperOffice.DAL.DataProvider();
                    provider.OpenODBC(cmbDSN.Text, txtUserName.Text, txtPassword.Text, txtSchema.Text);

                    // Cancelling the file dialog throws here and lands in the catch below, which
                    // returns.
                    catalog = OpenCatalog();

                    // Reconverting an already converted catalog needs an explicit Yes; any other
                    // answer returns, and the finally re-enables the button.
                    if (catalog.Converted && MessageBox.Show("The V2 Synchronizer database backup is already converted. Are you want to continue?", "Continue", MessageBoxButtons.YesNo) != DialogResult.Yes)
                    {
                        return;
                    }

                    // A nonzero PersonalAssociateId marks a Personal Edition catalog, which is
                    // accepted only when the converter also runs in that mode.
                    if(catalog.PersonalAssociateId != 0 && !_context.PersonalEdition)
                    {
                        MessageBox.Show("Catalog is generated using Personal Edition mode. Please restart the converter in Personal Edition mode, if you want to continue the conversion");
                        return;
                    }

                    // && binds tighter than ||, so this is three refusal cases: catalog rank -1
                    // means no rank and requires none on the command line, and a rank of 0 or more
                    // requires the same value. E.g. catalog 2 with rank 2 passes; catalog 2 with
                    // rank 3 or none, or catalog -1 with any rank, is refused.
                    if(catalog.ServerId >= 0 && !_context.ServerId.HasValue || catalog.ServerId == -1 && _context.ServerId.HasValue || catalog.ServerId >= 0 && catalog.ServerId != _context.ServerId)
                    {
                        MessageBox.Show("Catalog is generated using a server rank (" + catalog.ServerId + "). Please restart the converter with the correct server rank, if you want to continue the conversion");
                        return;
                    }
                }
                catch (Exception exe)
                {
                    Trace.WriteLine("Error: " + exe.ToString());
                    MessageBox.Show("Unable to open Synchronizer Backup or Synchronizer database: " + exe.Message);
                    return;
                }

                // Settings object read for the MAPI profile and written with the EWS settings:
                // system-wide, or for Personal Edition catalogs the settings of the user whose
                // AssociateId equals PersonalAssociateId.
                var settings = catalog.SystemWideSettings;

                if (catalog.PersonalAssociateId != 0)
                {
                    settings = catalog.Users.Find(u => u.AssociateId == catalog.PersonalAssociateId).Settings;
                }

                ProgressBarControl p = null;
                try
                {
                    // The MAPI session is disposed at the end of this using, before the EWS
                    // settings are written, so every MAPI call of the conversion must stay inside
                    // it.
                    using (LorvoNo.Connector.Exchange.Interface.Backend session = new LorvoNo.Connector.Exchange.Interface.Backend(false))
                    {
                        ConversionLogger.Log("MAPI Profile: {0}", settings.Get("SO.Synchronizer.Technical", "MailProfile", "<UNKNOWN>"));

                        // Login uses an empty profile name when the key is missing, while the log
                        // line above shows the "<UNKNOWN>" default instead.
                        if (!session.Login(settings.Get("SO.Synchronizer.Technical", "MailProfile", "")))
                        {
                            throw new ApplicationException("Cannot login to MAPI profile!");
                        }

                        LorvoNo.Connector.Exchange.Interface.MessageStoreDescription defaultStore = null;

                        LorvoNo.Connector.Exchange.Interface.MessageStoreDescription[] messageStores = session.GetMessageStores(false);
                        // The first store flagged IsDefaultStore is taken as the synchronization
                        // user's root store.
                        foreach (LorvoNo.Connector.Exchange.Interface.MessageStoreDescription store in messageStores)
                        {
                            if (store.IsDefaultStore)
                            {
                                defaultStore = store;
                                break;
                            }
                        }

                        // A failure here is logged and thrown; the outer catch reports it and no
                        // catalog is saved.
                        if (!session.OpenRootMessageStore(defaultStore.Id, false))
                        {
                            ConversionLogger.Log("Cannot open root message store of MAPI synchronization user: " + defaultStore.Id);
                            throw new Exception("Unable to open root message of the synchronization user: " + defaultStore.Id);
                        }

                        // The progress window opened here is closed before the result dialogs, or
                        // by the outer catch on failure.
                        p = ProgressBarControl.Show("Matching V2 user(s) to EWS users");

                        // One EWS session serves both the user discovery and every
                        // ExchangeUserMapper.Convert call below.
                        var ewsSession = Converter.Engine.Mapper.ExchangeProxyFactory.CreateExchangeWebServicesSession(false, txtEwsUrl.Text, txtEwsOabUrl.Text, txtEwsUserName.Text, txtEwsPassword.Text, txtEwsDomain.Text, true, rbDelegation.Checked, null);

                        List<ExchangeUserDetails> users = new List<ExchangeUserDetails>();

                        // Two ways to build the user list: unchecked, EWS supplies the users,
                        // first with true and, if that throws, with false, which the warning
                        // describes as the synchronization user's Contacts folder; checked, the
                        // MAPI global address list is read and only entries whose Email equals a
                        // catalog UserStoreId are kept.
                        if(!chkUseSmtpAddress.Checked)
                        {
                            try
                            {
                                // ServicePointManager's callback is process-wide; this one accepts
                                // a server certificate only when there are no SSL policy errors
                                // and stays in place for all later HTTPS requests of the process.
                                ServicePointManager.ServerCertificateValidationCallback = (s, cert, chain, err) => err == SslPolicyErrors.None;

                                // The progress callback only traces a percentage, e.g. 0.5 is
                                // written as 50.
                                users = ewsSession.GetAllUsers(true, userProgress =>
                                {
                                    Trace.WriteLine("Loading users: " + (int)(userProgress * 100));
                                }).ToList();
                            }
                            catch (Exception exe)
                            {
                                Trace.WriteLine("OAB: " + exe);
                                ConversionLogger.Log("Exchange Offline Address Book is unavailable! Using synchronizer user's Contacts folder instead." + Environment.NewLine + "Error: " + exe.ToString());
                                MessageControl.ShowWarning("Exchange Offline Address Book is unavailable! Using synchronizer user's Contacts folder instead." + Environment.NewLine + "Error: " + exe.Message);
                                // null is the signal for the fallback below; an empty list from a
                                // successful call does not trigger it.
                                users = null;
                            }

                            if (users == null)
                            {
                                users = ewsSession.GetAllUsers(false, userProgress =>
                                {
                                    Trace.WriteLine("Loading users: " + (int)(userProgress * 100));
                                }).ToList();
                            }
                        }
                        else
                        {
                            // user smtp address to match to the domain users

                            try
                            {
                                // ab and iterator are disposed by their using blocks even when a
                                // batch read throws.
                                LorvoNo.Connector.Exchange.Interface.AddressBook ab = session.GetAddressBook();

                                using (ab)
                                {
                                    ConversionLogger.Log("MAPI: Loading Global Address Book, can take a while");

                                    using (LorvoNo.Connector.Exchange.Interface.AddressBookIterator iterator = ab.GetGAL())
                                    {
                                        int userCount = 0;

                                        // create hash for fast lookups
                                        var usersMap = catalog.Users.Distinct(new UserDefinition()).ToDictionary(item => item.UserStoreId);

                                        do
                                        {
                                            // Reads the address list in batches of 20 until a null
                                            // or empty batch breaks the loop, which is the only
                                            // exit from the do-while.
                                            LorvoNo.Connector.Exchange.Interface.AddressBookUser[] batch = iterator.NextMessageBatch(20);

                                            if (batch == null || batch.Length < 1)
                                            {
                                                break;
                                            }

                                            foreach (LorvoNo.Connector.Exchange.Interface.AddressBookUser user in batch)
                                            {
                                                userCount++;

                                                // Every 500 entries a progress line is logged and
                                                // messages are pumped, since a large address list
                                                // keeps the UI thread busy for long.
                                                if (userCount % 500 == 0)
                                                {
                                                    ConversionLogger.Log("MAPI: Loaded " + userCount + " users.");
                                                    Application.DoEvents();
                                                }

                                                UserDefinition matchingUser;
                                                if (usersMap.TryGetValue(user.Email, out matchingUser))
                                                {
                                                    // ExchangeAccount keeps the address-book Email, the
                                                    // same value as the matched UserStoreId, so the
                                                    // case-insensitive lookup below finds this entry;
                                                    // the SMTP address becomes both AccountName and
                                                    // Email.
                                                    users.Add(new ExchangeUserDetails()
                                                                  {
                                                                      AccountName = user.SmtpEmail,
                                                                      DisplayName = user.Name,
                                                                      Email = user.SmtpEmail,
                                                                      ExchangeAccount = user.Email
                                                                  });
                                                }
                                            }
                                        } while (true);

                                    }
                                }

                                ConversionLogger.Log("MAPI: Address book loaded, matching e-mail addresses");
                                Application.DoEvents();
                            }
                            catch (Exception exe)
                            {
                                // A failed address-list read keeps the users added so far and
                                // carries on, so catalog users not yet reached end up unmatched.
                                Trace.Write("MAPI: " + exe);
                                ConversionLogger.Log("Unable to load email addresses from MAPI profile for all synchronizer users. " + Environment.NewLine + "Error: " + exe.ToString());
                                MessageControl.ShowWarning("Unable to load email addresses from MAPI profile for all synchronizer users. " + Environment.NewLine + "Error: " + exe.ToString());
                            }
                        }

                        // Keyed by ExchangeAccount ignoring case, so a UserStoreId differing only
                        // in case still matches; Distinct runs first because ToDictionary throws
                        // on duplicate keys.
                        var exchangeUsersHash = users.Distinct(new ExchangeUserDetails()).ToDictionary(item => item.ExchangeAccount,StringComparer.OrdinalIgnoreCase);

                        // foundAllUsers and foundOneUser decide the outcome: no match aborts
                        // without saving, some unmatched gives a warning, all matched continues.
                        // hasUnconvertedItems only chooses the wording of the completion message.
                        bool foundAllUsers = true;
                        bool foundOneUser = false;
                        bool hasUnconvertedItems = false;

                        ConversionLogger.Log("");
                        ConversionLogger.Log("Matching MAPI users to EWS users:");

                        foreach (UserDefinition sourceUser in catalog.Users)
                        {
                            p.SetStatus(catalog.Users.IndexOf(sourceUser), catalog.Users.Count, "Matching user: " + sourceUser.UserStoreName);

                            ExchangeUserDetails matchingEwsUser;
                            if (exchangeUsersHash.TryGetValue(sourceUser.UserStoreId, out matchingEwsUser))
                            {
                                ConversionLogger.Log(" - " + matchingEwsUser.DisplayName + " (" + sourceUser.UserStoreId + " --> " + matchingEwsUser.AccountName + ")");

                                // Setting ConvertedUserStoreId marks the user as matched, and the
                                // loops below select users by whether it is empty; store id and
                                // email address both take the EWS AccountName.
                                sourceUser.ConvertedUserStoreId = matchingEwsUser.AccountName;
                                sourceUser.ConvertedEmailAddress = matchingEwsUser.AccountName;
                                sourceUser.ConvertedUserStoreName = matchingEwsUser.DisplayName + " (" + matchingEwsUser.AccountName + ")";
                                foundOneUser = true;
                            }
                            else
                            {
                                foundAllUsers = false;
                                ConversionLogger.Log(" ! Could not match user: " + sourceUser.UserStoreName + " account: " + sourceUser.UserStoreId
                                    + " associate: " + sourceUser.AssociateId + " rank: " + sourceUser.Rank);
                                Trace.WriteLine("Could not match user: " + sourceUser.UserStoreName + " id: " + sourceUser.UserStoreId + " associate: " + sourceUser.AssociateId + " rank: " + sourceUser.Rank);
                            }
                        }

                        ConversionLogger.Log("");
                        ConversionLogger.Log("Converting synchronized items:");
                        ConversionLogger.Log("");

                        // Only matched users are converted, and each one's MAPI store is still
                        // opened by its original UserStoreId.
                        foreach (UserDefinition sourceUser in catalog.Users.Where(u => !string.IsNullOrEmpty(u.ConvertedUserStoreId)))
                        {
                            p.SetStatus(catalog.Users.IndexOf(sourceUser), catalog.Users.Count, "Converting user: " + sourceUser.ConvertedUserStoreName);

                            ConversionLogger.Log("Converting user: " + sourceUser.ConvertedUserStoreName);

                            LorvoNo.Connector.Exchange.Interface.MessageStore store = session.OpenMessageStore(sourceUser.UserStoreId, false);
                            // A using statement accepts a null store and then skips Dispose, so
                            // the null check inside runs without an exception.
                            using (store)
                            {
                                if (store == null)
                                {
                                    ConversionLogger.Log("- WARNING: Unable to open MAPI user store, skipping user!");
                                    hasUnconvertedItems = true;
                                    continue;
                                }

                                ExchangeUserMapper mapper = new ExchangeUserMapper();
                                // Items whose ConvertedExternalId is still empty after this call
                                // are listed as unconverted below.
                                mapper.Convert(ewsSession, session, store, sourceUser);
                            }
                        }

                        ConversionLogger.Log("");
                        ConversionLogger.Log("Unconverted users: ");

                        // Users with an empty ConvertedUserStoreId were not matched above and were
                        // skipped by the conversion loop.
                        foreach (UserDefinition sourceUser in catalog.Users.Where(u => string.IsNullOrEmpty(u.ConvertedUserStoreId)))
                        {
                            hasUnconvertedItems = true;
                            ConversionLogger.Log(" ! " + sourceUser.UserStoreName + " (WARNING: Could not match MAPI user to EWS user automatically)");
                        }

                        ConversionLogger.Log("");
                        ConversionLogger.Log("Unconverted items: ");

                        // For matched users, each appointment, task, contact and selection member
                        // left with an empty ConvertedExternalId is logged; tasks are logged by
                        // their AppointmentId field.
                        foreach (UserDefinition sourceUser in catalog.Users.Where(u => !string.IsNullOrEmpty(u.ConvertedUserStoreId)))
                        {
                            foreach (AppointmentDefinition appointment in sourceUser.Appointments.Where(a => string.IsNullOrEmpty(a.ConvertedExternalId)))
                            {
                                hasUnconvertedItems = true;
                                ConversionLogger.Log(" ! Associate: " + sourceUser.AssociateId + " Appointment: " + appointment.AppointmentId);
                            }

                            foreach (TaskDefinition task in sourceUser.Tasks.Where(a => string.IsNullOrEmpty(a.ConvertedExternalId)))
                            {
                                hasUnconvertedItems = true;
                                ConversionLogger.Log(" ! Associate: " + sourceUser.AssociateId + " Task: " + task.AppointmentId);
                            }

                            foreach (ContactDefinition contact in sourceUser.Contacts.Where(a => string.IsNullOrEmpty(a.ConvertedExternalId)))
                            {
                                hasUnconvertedItems = true;
                                ConversionLogger.Log(" ! Associate: " + sourceUser.AssociateId + " Contact: " + contact.ContactId + " Person: " + contact.PersonId);
                            }

                            foreach (SelectionDefinition member in sourceUser.Selections.Where(a => string.IsNullOrEmpty(a.ConvertedExternalId)))
                            {
                                hasUnconvertedItems = true;
                                ConversionLogger.Log(" ! Associate: " + sourceUser.AssociateId + " Selection: " + member.SelectionId + " Member: " + member.SelectionMemberId + " Contact: " + member.ContactId + " Person: " + member.PersonId);
                            }
                        }

                        p.Close();

                        // With no match at all the method returns here, before Converted is set
                        // and before anything is saved; the using disposes the session and the
                        // finally re-enables the button.
                        if (!foundAllUsers)
                        {
                            if (!foundOneUser)
                            {
                                ConversionLogger.Log("None of the V2 users could be match! Conversion aborted.");
                                MessageControl.ShowWarning("None of the V2 users could be matched! Conversion aborted.");
                                return;
                            }
                            else
                            {
                                ConversionLogger.Log("WARNING: Not all V2 users could be matched! These users will not be converted automatically.");
                                MessageControl.ShowWarning("Not all V2 users could be matched! These users will not be converted automatically.");
                            }
                        }

                        ConversionLogger.Log("");
                        ConversionLogger.Log("Conversion completed @ {0}", DateTime.Now.ToString());

                        if (hasUnconvertedItems)
                        {
                            MessageControl.ShowInfo("Conversion completed!" + Environment.NewLine + "NOTE: Warning messages or unconverted items have occurred during conversion, please check the logfile to make sure everything is in order." + Environment.NewLine + Environment.NewLine + "Ready to save conversion database to a file.");
                        }
                        else
                        {
                            MessageControl.ShowInfo("Conversion completed! Ready to save conversion database to a file.");
                        }

                        // Set only after a run that matched at least one user; the converted
                        // export requires this flag and conversion asks before running again on
                        // it.
                        catalog.Converted = true;
                    }

                    // Save EWS connection settings

                    settings.Set("SO.Synchronizer.Ews", "Url", txtEwsUrl.Text);
                    // Together with the Url line above, these store the EWS connection in the
                    // chosen settings object; the password is stored through
                    // ExchangeScramble.Scramble and Delegation as "1" or "0".
                    settings.Set("SO.Synchronizer.Ews", "OabUrl", txtEwsOabUrl.Text);
                    settings.Set("SO.Synchronizer.Ews", "UserName", txtEwsUserName.Text);
                    settings.Set("SO.Synchronizer.Ews", "Domain", txtEwsDomain.Text);
                    settings.Set("SO.Synchronizer.Ews", "Password", ExchangeScramble.Scramble(txtEwsPassword.Text));
                    settings.Set("SO.Synchronizer.Ews", "Delegation", (rbDelegation.Checked ? "1" : "0"));

                    // Catalogs with a server rank also get a per-server copy of the same settings
                    // in a section named from the rank minus one, e.g. rank 1 writes Rank 1 into
                    // SO.Synchronizer.Ews.0.
                    if(catalog.ServerId >= 0)
                    {
                        string serverPath = "SO.Synchronizer.Ews." + (catalog.ServerId - 1);

                        settings.Set(serverPath, "Rank", catalog.ServerId);

                        settings.Set(serverPath, "Url", txtEwsUrl.Text);
                        settings.Set(serverPath, "OabUrl", txtEwsOabUrl.Text);
                        settings.Set(serverPath, "UserName", txtEwsUserName.Text);
                        settings.Set(serverPath, "Domain", txtEwsDomain.Text);
                        settings.Set(serverPath, "Password", ExchangeScramble.Scramble(txtEwsPassword.Text));
                        settings.Set(serverPath, "Delegation", (rbDelegation.Checked ? "1" : "0"));
                    }


                    // ImportDsn records the DSN used for this conversion; the export handlers ask
                    // for confirmation when the selected DSN differs from it.
                    catalog.ImportDsn = cmbDSN.Text;
                    // SaveCatalog writes nothing if its dialog is cancelled.
                    SaveCatalog(catalog);

                    MessageControl.ShowInfo("Done!");
                }
                catch (Exception exe)
                {
                    // Covers failures from MAPI login through saving and closes the progress
                    // window if it is still open.
                    if (p != null)
                    {
                        p.Close();
                    }

                    Trace.WriteLine("OAB: " + exe);
                    ConversionLogger.Log("Error: " + exe.ToString());
                    MessageControl.ShowWarning("Unable to load Exchange Web Services users." + Environment.NewLine + "Error: " + exe.Message);
                }
            }
            finally
            {
                btnConvertV2.Enabled = true;
            }
        }

       /// <summary>
       /// Empty handler subscribed by the designer to groupBox3's Enter event; removing it needs
       /// that subscription removed too.
       /// </summary>
       private void groupBox3_Enter(object sender, EventArgs e)
       {

       }

        /// <summary>
        /// Converted export: opens the database and a catalog, requires Converted and the same
        /// edition and server-rank checks as conversion, then after the DSN check and two Yes/No
        /// confirmations passes the catalog to SuperOfficeStateExporter with true as the last
        /// argument.
        /// </summary>
        private void btnExportV3Database_Click(object sender, EventArgs e)
        {
            try
            {
                btnExportV3Database.Enabled = false;

                Application.DoEvents();



                DefinitionCatalog catalog = null;
                LorvoNo.Connector.Agents.SuperOffice.DAL.DataProvider provider = null;

                

                ConversionLogger.Log("Exporting conversion database to SuperOffice database @ {0}", DateTime.Now.ToString());
                ConversionLogger.Log("");
                ConversionLogger.Log("DSN: " + cmbDSN.Text);
                ConversionLogger.Log("");

                try
                {
                    provider = new LorvoNo.Connector.Agents.SuperOffice.DAL.DataProvider();
                    provider.OpenODBC(cmbDSN.Text, txtUserName.Text, txtPassword.Text, txtSchema.Text);

                    catalog = OpenCatalog();

                    // Null covers a file whose content deserializes to nothing; an unconverted
                    // backup is refused here and belongs in the backup export.
                    if (catalog == null || !catalog.Converted)
                    {
                        MessageControl.ShowError("The selected database is not (yet) converted. Export cancelled.");
                        return;
                    }

                    if (catalog.PersonalAssociateId != 0 && !_context.PersonalEdition)
                    {
                        MessageBox.Show("Catalog is generated using Personal Edition mode. Please restart the converter in Personal Edition mode, if you want to continue the conversion");
                        return;
                    }

                    if (catalog.ServerId >= 0 && !_context.ServerId.HasValue || catalog.ServerId == -1 && _context.ServerId.HasValue || catalog.ServerId >= 0 && catalog.ServerId != _context.ServerId)
                    {
                        MessageBox.Show("Catalog is generated using a server rank (" + catalog.ServerId + "). Please restart the converter with the correct server rank, if you want to continue the conversion");
                        return;
                    }
                }
                catch (Exception exe)
                {
                    Trace.WriteLine("Error: " + exe.ToString());
                    MessageBox.Show("Unable to open Synchronizer Backup or Synchronizer database: " + exe.Message);
                    return;
                }

                // A different DSN is allowed only after an explicit Yes, since ImportDsn holds the
                // DSN selected when the catalog was converted.
                if (catalog.ImportDsn != cmbDSN.Text)
                {
                    if(
                        MessageBox.Show("The DSN used for the conversion database (" + catalog.ImportDsn + ") is different than the currently selected DSN." + Environment.NewLine 
                        + "Are you sure you want to continue?", "Export database?", MessageBoxButtons.YesNo) != DialogResult.Yes)
                    {
                        return;
                    }
                }

                // Two confirmations in a row; any answer but Yes returns before anything is
                // written.
                if (MessageBox.Show("Are you sure you want to export the selected database to: " + cmbDSN.Text + "?", "Export database?", MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    return;
                }
                if (MessageBox.Show("Are you really really sure?", "Export database?", MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    return;
                }

                

                // p is nulled after the normal Close so the catch below closes it only when the
                // export itself threw.
                ProgressBarControl p = ProgressBarControl.Show("Exporting database...");
               
                try
                {
                    SuperOfficeStateExporter exporter = new SuperOfficeStateExporter();
                    // The third argument is the only difference from the backup export's call,
                    // which passes false.
                    exporter.ExportDefinition(catalog, provider, true);

                    p.Close();
                    p = null;

                    ConversionLogger.Log("");
                    ConversionLogger.Log("Export completed @ {0}", DateTime.Now.ToString());

                    MessageControl.ShowInfo("Done!");
                }
                catch (Exception exe)
                {
                    if (p != null)
                    {
                        p.Close();
                    }

                    Trace.WriteLine("OAB: " + exe);
                    MessageControl.ShowWarning("Unable to load Exchange Web Services users." + Environment.NewLine + "Error: " + exe.Message);
                }
            }
            finally
            {
                btnExportV3Database.Enabled = true;
            }
        }

        /// <summary>
        /// Backup export: writes an unconverted backup catalog back into the selected database,
        /// with the same DSN check and double confirmation as the converted export and false as the
        /// exporter's last argument.
        /// </summary>
        private void btnExportV2Database_Click(object sender, EventArgs e)
        {
            try
            {
                btnExportV2Database.Enabled = false;

                Application.DoEvents();

                DefinitionCatalog catalog = null;
                LorvoNo.Connector.Agents.SuperOffice.DAL.DataProvider provider = null;

                
                ConversionLogger.Log("Exporting backup database to SuperOffice database @ {0}", DateTime.Now.ToString());
                ConversionLogger.Log("");
                ConversionLogger.Log("DSN: " + cmbDSN.Text);
                ConversionLogger.Log("");

                try
                {
                    provider = new LorvoNo.Connector.Agents.SuperOffice.DAL.DataProvider();
                    provider.OpenODBC(cmbDSN.Text, txtUserName.Text, txtPassword.Text, txtSchema.Text);

                    catalog = OpenCatalog();

                    if (catalog == null)
                    {
                        MessageControl.ShowError("The selected backup is empty. Export cancelled.");
                        return;
                    }

                    // Converted catalogs are refused here, mirroring the converted export that
                    // refuses unconverted ones, so each export accepts only its own kind of file.
                    if (catalog.Converted)
                    {
                        MessageControl.ShowError("The backup you selected is already converted. Export cancelled.");
                        return;
                    }

                    if (catalog.PersonalAssociateId != 0 && !_context.PersonalEdition)
                    {
                        MessageBox.Show("Catalog is generated using Personal Edition mode. Please restart the converter in Personal Edition mode, if you want to continue the conversion");
                        return;
                    }
                }
                catch (Exception exe)
                {
                    Trace.WriteLine("Error: " + exe.ToString());
                    MessageBox.Show("Unable to open Synchronizer Backup or Synchronizer database: " + exe.Message);
                    return;
                }

                // Same DSN comparison and confirmation as in the converted export.
                if (catalog.ImportDsn != cmbDSN.Text)
                {
                    if (
                        MessageBox.Show("The DSN used for the backup database (" + catalog.ImportDsn + ") is different than the currently selected DSN." + Environment.NewLine
                        + "Are you sure you want to continue?", "Export database?", MessageBoxButtons.YesNo) != DialogResult.Yes)
                    {
                        return;
                    }
                }

                if (MessageBox.Show("Are you sure you want to export the selected database to: " + cmbDSN.Text + "?", "Export database?", MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    return;
                }
                if (MessageBox.Show("Are you really really sure?", "Export database?", MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    return;
                }

               

                ProgressBarControl p = ProgressBarControl.Show("Exporting database...");

                try
                {
                    SuperOfficeStateExporter exporter = new SuperOfficeStateExporter();
                    exporter.ExportDefinition(catalog, provider, false);

                    p.Close();
                    p = null;

                    ConversionLogger.Log("");
                    ConversionLogger.Log("Export completed @ {0}", DateTime.Now.ToString());

                    MessageControl.ShowInfo("Done!");
                }
                catch (Exception exe)
                {
                    if (p != null)
                    {
                        p.Close();
                    }

                    Trace.WriteLine("OAB: " + exe);
                    MessageControl.ShowWarning("Unable to load Exchange Web Services users." + Environment.NewLine + "Error: " + exe.Message);
                }
            }
            finally
            {
                btnExportV2Database.Enabled = true;
            }
        }

        /// <summary>
        /// Closing the writer first flushes its buffer, then the whole temporary file is copied, so
        /// the saved log holds every line, not just the 500 on screen; without a temporary file the
        /// visible text is written instead. The next message opens a new temporary file, so a later
        /// save holds only lines logged after this one.
        /// </summary>
        private void btnSaveLog_Click(object sender, EventArgs e)
        {
            if (saveFileDialog2.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    CloseLogFile(false);

                    if(!string.IsNullOrEmpty(_logFileName) && File.Exists(_logFileName))
                    {
                        File.Copy(_logFileName, saveFileDialog2.FileName, true);
                    }
                    else
                    {
                        File.WriteAllText(saveFileDialog2.FileName, txtLog.Text);
                    }
                }
                catch (Exception exe)
                {
                    Trace.WriteLine("Error: " + exe.Message);
                    MessageControl.ShowError("Cannot save logfile: " + exe.Message);
                }
            }
        }

        /// <summary>
        /// Resets the visible line count and deletes the temporary file; the next message starts a
        /// new one.
        /// </summary>
        private void btnClearLog_Click(object sender, EventArgs e)
        {
            txtLog.Text = string.Empty;
            _lineCount = 0;
            CloseLogFile(true);
        }

        /// <summary>
        /// Empty handler subscribed by the designer to lblAssociate's Click event; removing it
        /// needs that subscription removed too.
        /// </summary>
        private void label10_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Fills cmbAssociate with the sync users read from the database. Enter and DropDown both
        /// call it and can fire for one click, so a 500 ms window since the last attempt turns the
        /// second call into a no-op; the list is reloaded only when empty or when the connection
        /// fields changed since the last load.
        /// </summary>
        protected void LoadSyncUsers()
        {
            if ((DateTime.Now - _lastAssociateLoad).TotalMilliseconds > 500)
            {
                // Cache key made of the four connection fields; e.g. editing the schema box
                // changes the key and forces a reload on the next call.
                string tag = cmbDSN.Text + txtUserName.Text + txtPassword.Text + txtSchema.Text;

                if (cmbAssociate.Items.Count < 1 || cmbAssociate.Tag == null || string.Compare(cmbAssociate.Tag.ToString(), tag) != 0)
                {
                    try
                    {
                        cmbAssociate.Items.Clear();

                        LorvoNo.Connector.Agents.SuperOffice.DAL.DataProvider provider = new LorvoNo.Connector.Agents.SuperOffice.DAL.DataProvider();
                        provider.OpenODBC(cmbDSN.Text, txtUserName.Text, txtPassword.Text, txtSchema.Text);

                        // The Syncusers objects themselves become the items, so btnImportV2_Click
                        // can cast SelectedItem back; DisplayMember shows each entry's
                        // UserstoreName.
                        Syncusers[] users = provider.Catalog.Syncusers.SelectAll().ToArray();
                        foreach (Syncusers user in users)
                        {
                            cmbAssociate.Items.Add(user);
                        }

                        cmbAssociate.DisplayMember = "UserstoreName";
                        cmbAssociate.Tag = tag;
                    }
                    catch (Exception exe)
                    {
                        // On failure the items stay cleared and Tag keeps its old value, so the
                        // next call after the 500 ms window tries again.
                        Trace.WriteLine("Error: " + exe.ToString());
                        MessageBox.Show("Unable to load SuperOffice Synchronization users. Please check your settings");
                    }
                }

                // Updated after a load, a failure or a skipped reload alike, so every call
                // restarts the window.
                _lastAssociateLoad = DateTime.Now;
            }
        }

        private void cmbAssociate_Enter(object sender, EventArgs e)
        {
            LoadSyncUsers();
        }

        private void cmbAssociate_DropDown(object sender, EventArgs e)
        {
            LoadSyncUsers();
        }
    }
}
