/*
 * Lets the user view and edit the technical synchronization settings: a list of servers, a
 * connector address, a set of excluded databases, an interval and an idle loop count.
 * SetUserConfiguration fills the shared state (serverMap, serverItems bound to the grid,
 * excludedDbs) from TechnicalSettings. It builds each ServerItem by joining four preference lists
 * whose entries look like "id|value". The button and grid handlers change only that in-memory
 * state through dialogs. ApplyUserConfiguration then renumbers the servers and reconciles each
 * preference list in place through SaveMergeItems and SaveExclusionDbs.
 */
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using LorvoNo.Synchronizer.Administrator.Presentation.Forms;
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using LorvoNo.Connector.Lotus.Notes;
using Lorvono.LotesNotes.Synchronizer.Data.Entities;
using Lorvono.LotesNotes.Synchronizer.Data.TransactionBuilder;
using UserConfig = LorvoNo.Synchronizer.Administrator.Configuration.Entities.UserConfig;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
	public partial class LotusNotesTechnicalSettingsConfigurationControl : UserBoundConfigurationControl
	{
        /// <summary>
        /// One server row, assembled from four separate preference lists that share the numeric Id
        /// as their join key.
        /// </summary>
        public class ServerItem
        {
            public int Id { get; set; }
            
            public string Name { get; set; }
            
            public string Address { get; set; }

            public string DomToSoPath { get; set; }

            public string DomToSoHostName { get; set; }

            public bool UseAsDirectoryServer { get; set; }

            public int VerboseDTC { get; set; }

            public int VerboseSTD { get; set; }

            public int VerboseDTS { get; set; }

            public int Authentication { get; set; }

            public string UserName { get; set; }

            public string Password { get; set; }
        }

        /// <summary>
        /// Id-keyed lookup rebuilt by SetSettings; a SortedDictionary there so servers come out in
        /// ascending id order. Saving reads serverItems, not this map.
        /// </summary>
        protected IDictionary<int, ServerItem> serverMap;

        /// <summary>
        /// List shown in the grid. Its order decides the ids written on save, because SaveServers
        /// renumbers items by position.
        /// </summary>
        protected BindingList<ServerItem> serverItems = new BindingList<ServerItem>();

        /// <summary>
        /// Excluded database names. The exclusion dialog replaces this list with a new instance
        /// rather than editing it.
        /// </summary>
        protected List<string> excludedDbs = new List<string>();

        public LotusNotesTechnicalSettingsConfigurationControl() : base(TechnicalSettings.SectionName, true)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Nothing is loaded here; values arrive later through SetUserConfiguration.
        /// </summary>
        void TechnicalSettingsConfigurationControl_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Converters between one ServerItem field and the string stored after the "id|" prefix.
        /// </summary>
        public delegate string GetMergeItemDelegate(ServerItem item);
        public delegate void SetMergeItemDelegate(ServerItem item, string value);

        public static void MergeItems(
            IDictionary<int, ServerItem> map, bool addToMap,
            UserPreferenceList list, SetMergeItemDelegate setValue)
        {
            foreach (UserPreferenceList.ListItem li in list)
            {
                string[] p = li.Value.Split("|".ToCharArray(), 2);
                if (p == null || p.Length < 2)
                    continue;
                int ind = int.Parse(p[0]);
                ServerItem si;
                if (!map.TryGetValue(ind, out si))
                {
                    // Lets only the list that defines servers create entries, so stray ids in
                    // secondary lists are ignored.
                    if (!addToMap)
                        continue;
                    si = new ServerItem() { Id = ind };
                    map[si.Id] = si;
                }
                setValue(si, p[1]);
            }
        }

        /// <summary>
        /// Reconciles a stored list with the current items without clearing it. Stored entries
        /// whose id still exists are rewritten in place, and malformed or orphaned entries are
        /// deleted. Items that had no stored entry are appended. Example: stored ids 1, 2, 5 and
        /// items with ids 1, 2, 3 give updates for 1 and 2, a delete for 5 and an append for 3. If
        /// two items share an id, the later one wins.
        /// </summary>
        public static void SaveMergeItems(
            UserPreferenceList saveTo,
            ICollection<ServerItem> items,
            GetMergeItemDelegate getValue)
        {
            IDictionary<int, ServerItem> map =
                new Dictionary<int, ServerItem>();
            
            foreach (ServerItem si in items)
            {
                map[si.Id] = si;
            }

            List<UserPreferenceList.ListItem> deleted =
                new List<UserPreferenceList.ListItem>();
            List<UserPreferenceList.ListItem> updated =
                new List<UserPreferenceList.ListItem>();
            // Each id matched here is removed from the map, so whatever stays in the map
            // afterwards has no stored entry yet.
            foreach (UserPreferenceList.ListItem li in saveTo)
            {
                string[] p = li.Value.Split("|".ToCharArray(), 2);
                if (p == null || p.Length < 2)
                {
                    deleted.Add(li);
                    continue;
                }
                int ind = int.Parse(p[0]);
                ServerItem si;
                if (map.TryGetValue(ind, out si))
                {
                    map.Remove(ind);
                    li.Value = ind.ToString() + "|" + getValue(si);
                    updated.Add(li);
                }
                else
                {
                    deleted.Add(li);
                }
            }

            // Deletes and updates are applied only after the loop, so saveTo is not changed while
            // it is being enumerated.
            foreach (UserPreferenceList.ListItem li in deleted)
            {
                saveTo.Delete(li);
            }

            foreach (UserPreferenceList.ListItem li in updated)
            {
                saveTo.UpdateItem(li);
            }

            foreach (ServerItem si in map.Values)
            {
                saveTo.Add(si.Id.ToString() + "|" + getValue(si));
            }
        }

        /// <summary>
        /// Reconciles stored excluded databases with the given names, ignoring case. A stored entry
        /// that matches is left untouched and keeps its stored casing. Non-matching stored entries
        /// are deleted, and the rest are appended in sorted order. Example: names {"Log.nsf",
        /// "names.nsf"} against stored {"log.nsf", "mail.box"} keeps log.nsf, deletes mail.box and
        /// appends names.nsf.
        /// </summary>
        public static void SaveExclusionDbs(
            UserPreferenceList saveTo,
            IEnumerable<string> dbs)
        {
            IDictionary<string, string> dbMap =
                new SortedDictionary<string, string>(
                    StringComparer.OrdinalIgnoreCase);

            foreach (string s in dbs)
            {
                // Names differing only in case collapse into one key; the last spelling seen is
                // the one appended.
                dbMap[s] = s;
            }

            List<UserPreferenceList.ListItem> deleted =
                new List<UserPreferenceList.ListItem>();
            List<UserPreferenceList.ListItem> updated =
                new List<UserPreferenceList.ListItem>();
            foreach (UserPreferenceList.ListItem li in saveTo)
            {
                if (dbMap.ContainsKey(li.Value))
                {
                    dbMap.Remove(li.Value);
                }
                else
                {
                    deleted.Add(li);
                }
            }

            foreach (UserPreferenceList.ListItem li in deleted)
            {
                saveTo.Delete(li);
            }

            foreach (string s in dbMap.Values)
            {
                saveTo.Add(s);
            }
        }

        /// <summary>
        /// Parses "path:directory:dtc:std:dts[:host]", where the directory flag is true only for
        /// "1". With fewer than five fields the item is left unchanged. With exactly five,
        /// DomToSoHostName keeps its current value. Example: "/servlet/dts:1:0:2:0:localhost" sets
        /// UseAsDirectoryServer true, VerboseSTD 2 and the host "localhost". Non-numeric verbosity
        /// fields throw FormatException.
        /// </summary>
        public static void SetServerOptions(
            ServerItem item, string value)
        {
            string[] p = (value ?? string.Empty).Split(':');

            if (p.Length < 5)
                return;

            item.DomToSoPath = p[0];
            item.UseAsDirectoryServer = (p[1] == "1");
            item.VerboseDTC = int.Parse(p[2]);
            item.VerboseSTD = int.Parse(p[3]);
            item.VerboseDTS = int.Parse(p[4]);

            if (p.Length > 5)
            {
                item.DomToSoHostName = p[5];
            }
        }

        /// <summary>
        /// Parses "mode:base64(user):base64(password)" as written by GetServerAuthentication. The
        /// Base64 alphabet contains no colon, so the three fields split cleanly. Fewer than three
        /// fields leaves the item unchanged, and invalid Base64 throws FormatException.
        /// </summary>
        public static void SetServerAuthentication(
            ServerItem item, string value)
        {
            string[] p = (value ?? string.Empty).Split(':');

            if (p.Length < 3)
                return;

            item.Authentication = System.Convert.ToInt32(p[0]);
            item.UserName = System.Text.UTF8Encoding.UTF8.GetString(
                System.Convert.FromBase64String(p[1]));
            item.Password = System.Text.UTF8Encoding.UTF8.GetString(
                System.Convert.FromBase64String(p[2]));
        }
        
        /// <summary>
        /// Inverse of SetServerAuthentication. Null credentials are encoded as empty strings, and
        /// Base64 of an empty byte array is empty. For example, mode 0 with no credentials yields
        /// "0::".
        /// </summary>
        public static string GetServerAuthentication(
            ServerItem item)
        {
            return item.Authentication.ToString() + ":" +
                System.Convert.ToBase64String(
                    System.Text.UTF8Encoding.UTF8.GetBytes(
                        item.UserName ?? string.Empty)) + ":" +
                System.Convert.ToBase64String(
                    System.Text.UTF8Encoding.UTF8.GetBytes(
                        item.Password ?? string.Empty));
        }

        /// <summary>
        /// Inverse of SetServerOptions and always produces six fields. A null path or host
        /// concatenates as empty text, so the host field is present even when unset. Example:
        /// "/servlet/dts", true, 0, 2, 0, "localhost" gives "/servlet/dts:1:0:2:0:localhost".
        /// </summary>
        public static string GetServerOptions(
            ServerItem item)
        {
            return
                item.DomToSoPath + ":" +
                (item.UseAsDirectoryServer ? "1" : "0") + ":" +
                item.VerboseDTC + ":" + item.VerboseSTD + ":" +
                item.VerboseDTS + ":" + item.DomToSoHostName;
        }


        /// <summary>
        /// Rebuilds all editable state from the settings and discards any unsaved edits. The
        /// address list is merged first with addToMap true, so it alone decides which servers
        /// exist. Names, options and authentication only fill in servers that already exist.
        /// </summary>
        private void SetSettings(TechnicalSettings settings)
        {
            UserPreferenceList list =
                settings.LotesNotesServerAddresses;

            UserPreferenceList names =
                settings.LotesNotesServerNames;

            UserPreferenceList options =
                settings.LotesNotesServerOptions;

            UserPreferenceList auth =
                settings.LotesNotesServerAuthentication;

            serverMap = new SortedDictionary<int, ServerItem>();
            serverItems.Clear();

            MergeItems(serverMap, true, list, delegate(ServerItem item, string value)
            {
                item.Address = value;
            });

            MergeItems(serverMap, false, names, delegate(ServerItem item, string value)
            {
                item.Name = value;
            });
            MergeItems(serverMap, false, options, delegate(ServerItem item, string value)
            {
                SetServerOptions(item, value);
            });
            MergeItems(serverMap, false, auth, delegate(ServerItem item, string value)
            {
                SetServerAuthentication(item, value);
            });

            // Copies the servers out of the sorted map, so the grid shows them in ascending id
            // order.
            foreach (ServerItem si in serverMap.Values)
            {
                serverItems.Add(si);
            }

            // Binds the grid directly to the BindingList, so additions and removals appear without
            // manual refreshes.
            viewServers.DataSource = serverItems;


            UserPreferenceList exDbs =
                settings.LotusNotesExcludedDbs;

            excludedDbs.Clear();

            foreach (UserPreferenceList.ListItem li in exDbs)
            {
                excludedDbs.Add(li.Value);
            }

            // Defaults are used only when the stored list is empty and the flag is unset.
            // SaveSettings sets the flag, so a list the user cleared on purpose stays empty on the
            // next load.
            if ((excludedDbs.Count < 1) &&
                !settings.ExcludedDbsDefaultLoaded)
            {
                // default values if never saved
                excludedDbs.AddRange(new string[] 
                { 
                "busytime.nsf", "clubusy.nsf", "ddm.nsf", 
                "domlog.nsf", "events4.nsf", "log.nsf", 
                "mail.box", "names.nsf", "reports.nsf", 
                "statrep.nsf"
                });
            }

            // Example: a count of 1 gives "1 database excluded" and a count of 10 gives "10
            // databases excluded".
            txtExcludedDbs.Text = excludedDbs.Count + " " +
                ((excludedDbs.Count != 1) ? "databases excluded" : "database excluded");

            // NumericUpDown.Value throws when the value is outside Minimum/Maximum (1–60 for the
            // interval, 0–16384 for the idle count). The empty catch then keeps the control's
            // current value. An out-of-range interval also skips the idle count assignment.
            try
            {
                numInterval.Value = settings.SynchronizationInterval;
                nudIdleLoopCount.Value = settings.IdleLoopCount;
            }
            catch { }

            txtConnectorAddress.Text = settings.SOConnectorAddress;
        }

        /// <summary>
        /// Writes the control state back into the settings. The server lists and the exclusion list
        /// are reconciled in place rather than replaced.
        /// </summary>
        private void SaveSettings(TechnicalSettings settings)
        {
            SaveServers(settings);
            SaveExclusionDbs(
                        settings.LotusNotesExcludedDbs,
                        excludedDbs);

            // The casts drop nothing, because neither control sets decimal places.
            settings.SynchronizationInterval = (int)numInterval.Value;
            settings.SOConnectorAddress = txtConnectorAddress.Text;
            settings.ExcludedDbsDefaultLoaded = true;

            settings.IdleLoopCount = (int)nudIdleLoopCount.Value;
        }

        /// <summary>
        /// Renumbers the servers 1..n in grid order, then reconciles all four lists with the same
        /// ids so the join in SetSettings still lines up. Example: items with ids 2, 5, 7 become 1,
        /// 2, 3. Stored entries for 1 and 2 are then updated, 5 and 7 deleted and 3 appended.
        /// </summary>
        private void SaveServers(TechnicalSettings settings)
        {
            UserPreferenceList list =
                settings.LotesNotesServerAddresses;

            UserPreferenceList names =
                settings.LotesNotesServerNames;

            UserPreferenceList options =
                settings.LotesNotesServerOptions;

            UserPreferenceList auth =
                settings.LotesNotesServerAuthentication;

            int id = 1;

            foreach (ServerItem si in serverItems)
            {
                si.Id = id++;
            }

            SaveMergeItems(list, serverItems, delegate(ServerItem si)
            {
                return si.Address;
            });

            SaveMergeItems(names, serverItems, delegate(ServerItem si)
            {
                return si.Name;
            });

            SaveMergeItems(options, serverItems, delegate(ServerItem si)
            {
                return GetServerOptions(si);
            });

            SaveMergeItems(auth, serverItems, delegate(ServerItem si)
            {
                return GetServerAuthentication(si);
            });
        }

        public override void SetUserConfiguration(UserConfig config)
        {
            SetSettings(config.TechnicalSettings);
        }

        public override void ApplyUserConfiguration(UserConfig config)
        {
            SaveSettings(config.TechnicalSettings);
        }

        /// <summary>
        /// Runs the base reset first, then resets the named section selection as well.
        /// </summary>
        public override void ResetUserConfiguration(UserConfig config)
        {
            base.ResetUserConfiguration(config);
            ResetUserConfigurationSection(config, TechnicalSettings.SectionSelectionName);
        }

        /// <summary>
        /// Sends a configuration request to the selected server and reports the outcome. The button
        /// stays disabled during the blocking call, and the finally block re-enables it on every
        /// path, including the early return and exceptions.
        /// </summary>
        private void btnTestServer_Click(object sender, EventArgs e)
        {
            btnTestServer.Enabled = false;
            try
            {
                ServerItem item = viewServers.CurrentRow == null ? null :
                    viewServers.CurrentRow.DataBoundItem as ServerItem;
                if (item == null)
                {
                    MessageBox.Show("Please select a server to test");
                    return;
                }

                // Passed as the dispatch time limit: 15,000.
                int time_out = 1000 * 15;

                SonoTransaction trx = ControlTransactionBuilder.GetConfig(new SonoTransaction());

                // Uses the address, credentials and authentication mode currently in memory, so
                // unsaved edits are tested too.
                SonoTransaction res = LotusNotesTransactionDispatcher.DispatchTransaction(
                    item.Address, item.UserName, item.Password, 
                    trx, 
                    (LotusNotesTransactionDispatcher.AuthenticationType)item.Authentication,
                    1, time_out);

                if (res != null)
                {
                    MessageControl.ShowInfo("Successfully connected to Lotus Notes server!");
                    return;
                }
                else
                {
                    // A null result has no reason attached; the dispatcher's static flags from the
                    // last call tell which authentication step failed.
                    if (LotusNotesTransactionDispatcher.LastTransactionAuthBasicFailed)
                    {
                        MessageControl.ShowWarning("Unable to connect to Lotus Notes server! Basic authentication failed.");
                    }
                    else if (LotusNotesTransactionDispatcher.LastTransactionAuthFormFailed)
                    {
                        MessageControl.ShowWarning("Unable to connect to Lotus Notes server! Session based authentication failed.");
                    }
                    else
                    {
                        MessageControl.ShowWarning("Unable to connect to Lotus Notes server!");
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                MessageControl.ShowWarning("Unable to connect to Lotus Notes server!" + 
                    Environment.NewLine + "Error: " + ex.Message);
            }
            finally
            {
                btnTestServer.Enabled = true;
            }
        }

        /// <summary>
        /// Opens the server dialog with example defaults and appends the result. One pass over the
        /// list finds the highest id and rejects a name already present, compared after trimming
        /// and ignoring case. A duplicate returns before anything is added.
        /// </summary>
        private void btnAddServer_Click(object sender, EventArgs e)
        {
            LotusNotesServerSettingsForm dialog = new LotusNotesServerSettingsForm();
            dialog.ServerAddress = "http://localhost/servlet/std";
            dialog.ServerName = "MAILSERVER/NL";
            dialog.DomToSoPath = "/servlet/dts";
            dialog.DomToSoHostName = "localhost";

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                int max = 0;
                foreach (ServerItem si in serverItems)
                {
                    max = Math.Max(max, si.Id);
                    if (string.Compare(si.Name, dialog.ServerName.Trim(), true) == 0)
                    {
                        MessageBox.Show("Server already exists in the server list");
                        return;
                    }
                }
                try
                {
                    // The id max + 1 only keeps ids unique until the next save renumbers them.
                    // Address and name are trimmed before storing.
                    ServerItem item = new ServerItem()
                    {
                        Id = max + 1,
                        Address = dialog.ServerAddress.Trim(),
                        Name = dialog.ServerName.Trim(),
                        
                        Authentication = dialog.Authentication,
                        UserName = dialog.UserName,
                        Password = dialog.Password,

                        DomToSoPath = dialog.DomToSoPath,
                        DomToSoHostName = dialog.DomToSoHostName,
                        UseAsDirectoryServer = dialog.UseAsDirectoryServer,
                        VerboseDTC = dialog.VerboseDTC,
                        VerboseDTS = dialog.VerboseDTS,
                        VerboseSTD = dialog.VerboseSTD
                    };
                    serverItems.Add(item);
                }
                catch (Exception)
                {
                    MessageBox.Show("The information you entered is incorrect!");
                }
            }
        }

        /// <summary>
        /// Asks for confirmation and then removes the selected server from both the bound list and
        /// the id map.
        /// </summary>
        private void btnRemoveServer_Click(object sender, EventArgs e)
        {
            ServerItem item = viewServers.CurrentRow == null ? null :
                viewServers.CurrentRow.DataBoundItem as ServerItem;
            if (item == null)
            {
                MessageBox.Show("Please select a server to delete");
                return;
            }

            if (MessageBox.Show("Are you sure you want to remove server: " + item.Name, "Remove server?", 
                MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                serverItems.Remove(item);
                serverMap.Remove(item.Id);
            }
            
        }

        /// <summary>
        /// Hands a URL built from the server address to Process.Start, which opens it with the
        /// system's default handler. Failures are traced and reported using the server's name.
        /// </summary>
        private void btnGetInfo_Click(object sender, EventArgs e)
        {
            ServerItem item = viewServers.CurrentRow == null ? null :
                viewServers.CurrentRow.DataBoundItem as ServerItem;
            if (item == null)
            {
                MessageBox.Show("Please select a server to retrieve information from");
                return;
            }

            try
            {
                Process.Start(item.Address + "?action=SysInfo&id=SYSINFO_ID_PLACEHOLDER");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                MessageBox.Show("Unable to start browser for url: " + item.Name, "Unable to start browser");
            }
        }

        /// <summary>
        /// Edits the selected server in place through the same dialog used for adding. The grid row
        /// is bound to that same object, so the changes are saved with the rest.
        /// </summary>
        private void viewServers_DoubleClick(object sender, EventArgs e)
        {
            if (viewServers.CurrentRow != null)
            {
                ServerItem item = viewServers.CurrentRow.DataBoundItem as ServerItem;
                if (item != null)
                {
                    LotusNotesServerSettingsForm dialog = new LotusNotesServerSettingsForm();
                    dialog.ServerAddress = item.Address;
                    dialog.ServerName = item.Name;
                    dialog.Authentication = item.Authentication;
                    dialog.UserName = item.UserName;
                    dialog.Password = item.Password;

                    dialog.DomToSoPath = item.DomToSoPath;
                    dialog.DomToSoHostName = item.DomToSoHostName;
                    dialog.UseAsDirectoryServer = item.UseAsDirectoryServer;
                    dialog.VerboseDTC = item.VerboseDTC;
                    dialog.VerboseDTS = item.VerboseDTS;
                    dialog.VerboseSTD = item.VerboseSTD;


                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            item.Address = dialog.ServerAddress;
                            item.Name = dialog.ServerName;

                            item.Authentication = dialog.Authentication;
                            item.UserName = dialog.UserName;
                            item.Password = dialog.Password;

                            item.DomToSoPath = dialog.DomToSoPath;
                            item.DomToSoHostName = dialog.DomToSoHostName;
                            item.UseAsDirectoryServer = dialog.UseAsDirectoryServer;
                            item.VerboseDTC = dialog.VerboseDTC;
                            item.VerboseDTS = dialog.VerboseDTS;
                            item.VerboseSTD = dialog.VerboseSTD;

                            // ServerItem raises no change notifications, so the grid is repainted
                            // to show the new values.
                            viewServers.Refresh();
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("The information you entered is incorrect!");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Edits the connector address, offering a local default when the box is empty. The value
        /// is kept in the read-only text box until SaveSettings copies it.
        /// </summary>
        private void btnChangeSOAddress_Click(object sender, EventArgs e)
        {
            SOConnectorSettingsForm dialog = new SOConnectorSettingsForm();
            if (String.IsNullOrEmpty(txtConnectorAddress.Text))
                dialog.ServerAddress = "http://localhost:8040";
            else
                dialog.ServerAddress = txtConnectorAddress.Text;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    txtConnectorAddress.Text = dialog.ServerAddress;
                }
                catch (Exception)
                {
                    MessageBox.Show("The information you entered is incorrect!");
                }
            }
        }

        /// <summary>
        /// Shows the current exclusions for editing. On OK the result is copied into a new list, so
        /// the field does not share a collection with the dialog.
        /// </summary>
        private void btnEditMailBoxes_Click(object sender, EventArgs e)
        {
            LotusNotesExclusionDatabaseForm dialog = new LotusNotesExclusionDatabaseForm();
            dialog.Mailboxes = excludedDbs;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                this.excludedDbs = new List<string>(dialog.Mailboxes);
                this.txtExcludedDbs.Text = "" + excludedDbs.Count + " " + ((excludedDbs.Count != 1) ? 
                    " mail databases excluded " : " mail database excluded");
            }
        }
    }
}
