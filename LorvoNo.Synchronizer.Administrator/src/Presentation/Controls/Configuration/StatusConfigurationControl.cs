/*
 * Shows a summary of the synchronizer's state and a Register button that opens the key manager.
 * The summary is built once in the constructor from the SynchronizerContext and is exposed as
 * StatusText. The mode text takes the first flag that is true, in the order Lotus Notes, Google,
 * EWS, and otherwise shows MAPI.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LorvoNo.Connector;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
    /// <summary>
    /// The first page: the registration (licensed users and sites), the edition and mode, the
    /// database and the users; Register opens the licence service's key manager.
    /// </summary>
    public class StatusConfigurationControl : UserControl
    {
        private readonly SynchronizerContext context;
        private readonly Label lblStatus = new Label { AutoSize = true };

        public StatusConfigurationControl(SynchronizerContext context)
        {
            this.context = context;
            BackColor = Color.White;
            ControlLayout.Add(this, lblStatus, 10, 10, 10);
            ControlLayout.Button(this, "Register...", 10, 230, Register_Click);
            ShowStatus();
        }

        public string StatusText { get { return lblStatus.Text; } }

        private void ShowStatus()
        {
            var sc = context.StartupContext;
            // Order matters: if both IsGoogleMode and EwsMode are true, the page shows Google.
            string mode = sc.IsLotusNotesMode ? "Lotus Notes (Domino)" : sc.IsGoogleMode ? "Google" : sc.EwsMode ? "Exchange Web Services" : "Exchange (MAPI)";
            int linked = 0;
            try
            {
                // Counts the syncusers rows with a store id, that is, the linked users. A database
                // failure is only logged at debug level and leaves the count at 0, so the page
                // still opens.
                linked = context.Provider.Catalog.Syncusers.SelectAll().Count(u => !string.IsNullOrEmpty(u.UserstoreId));
            }
            catch (Exception ex)
            {
                Logger.Log(Logger.Level.Debug, "Unable to count synchronized users: " + ex.Message);
            }
            // The summary has eight lines. When the context is registered, the last line is empty
            // as well as the one before it.
            lblStatus.Text = string.Join(Environment.NewLine, new[]
            {
                "Registration: " + (context.Registered ? "registered" : "not registered"),
                "Licensed users: " + context.LicensedUsers + ", sites: " + context.LicensedSites,
                "Edition: " + (context.PersonalEdition ? "personal" : "enterprise") + (sc.IsLiteEdition ? " (lite)" : string.Empty),
                "Mode: " + mode,
                "Database: " + sc.DatabaseDSN + " (prefix " + sc.DatabasePrefix + ")",
                "SuperOffice users: " + context.UserConfigItems.Count + ", synchronized: " + linked,
                string.Empty,
                context.Registered ? string.Empty : "The synchronizer is not registered: only this page is available."
            });
        }

        /// <summary>
        /// The status text is not rebuilt after the key manager returns, so a new registration
        /// shows only when the page is created again.
        /// </summary>
        private void Register_Click(object sender, EventArgs e)
        {
            try
            {
                context.StartupContext.ShowKeyManager(context.Provider);
            }
            catch (Exception ex)
            {
                // Any exception from the key manager becomes a warning box instead of reaching the
                // caller.
                MessageControl.ShowWarning("Unable to start the key manager: " + ex.Message);
            }
        }
    }
}
