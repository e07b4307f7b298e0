/*
 * Shows one grid row per SuperOffice user, with the current mailbox link and options, beside a
 * list of mailboxes loaded from the provider picked in the combo box. The offered providers depend
 * on the startup mode. Link, Unlink, Link by e-mail and grid edits change rows only in memory and
 * mark them Changed. Save then walks the changed rows and deletes, inserts or updates their
 * syncusers records, logging the inserts and deletes. LoadUsers runs in the constructor; mailboxes
 * load only on Load or when LoadLinkPoints is called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Presentation.Linking;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
    /// <summary>
    /// Links SuperOffice users to the mailboxes (link points) of the mail system: the providers of
    /// the edition's mode list the mailboxes, a user is linked to one by hand or by his e-mail
    /// address, and Save writes each changed link to the user's syncusers row.
    /// </summary>
    public class UserSynchronizationSettingsConfigurationControl : UserControl
    {
        /// <summary>A SuperOffice user as the grid shows it, with the link that Save writes.</summary>
        public class UserRow
        {
            /// <summary>
            /// These members are fields, not properties, so the grid's generated columns leave them
            /// out. Row is null for a user with no syncusers record; Changed marks the rows Save
            /// must write.
            /// </summary>
            internal UserConfig Config;
            internal Syncusers Row;
            internal bool Changed;

            public string User { get { return Config.ToString(); } }
            public string Group { get { return Config.PrimaryGroup; } }
            /// <summary>
            /// LinkedTo is only display text in a read-only column; StoreId decides whether Save
            /// treats the user as linked.
            /// </summary>
            public string LinkedTo { get; set; }
            public bool Calendar { get; set; }
            public bool Tasks { get; set; }
            public bool Contacts { get; set; }
            public int Rank { get; set; }

            internal string StoreId, StoreName, Email;
        }

        private readonly SynchronizerContext context;
        private readonly UserLinkManager linkManager;
        private readonly ComboBox cbProvider = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        /// <summary>
        /// The grid is anchored to the top, left and bottom, so it grows only in height. The list
        /// is also anchored right and takes any extra width.
        /// </summary>
        private readonly DataGridView viewUsers = new DataGridView { AutoGenerateColumns = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, BackgroundColor = Color.White, Height = 300, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom };
        private readonly ListBox listPoints = new ListBox { Height = 300, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right };
        /// <summary>
        /// A BindingList, so that Link can refresh a single grid row with ResetItem.
        /// </summary>
        private readonly BindingList<UserRow> rows = new BindingList<UserRow>();

        public UserSynchronizationSettingsConfigurationControl(SynchronizerContext context)
        {
            this.context = context;
            linkManager = new UserLinkManager(context);
            BackColor = Color.White;
            // The anchored grid, list and buttons keep their distances from the edges of this size.
            Size = new Size(680, 390);

            var sc = context.StartupContext;
            // In MAPI mode three Exchange providers are offered. Index 0 is always selected, so
            // SelectedProvider has a value from the start.
            var providers = sc.IsLotusNotesMode ? new[] { UserLinkPointProviderSelector.Provider.LotusNotes }
                : sc.IsGoogleMode ? new[] { UserLinkPointProviderSelector.Provider.Google }
                : sc.EwsMode ? new[] { UserLinkPointProviderSelector.Provider.Ews }
                : new[] { UserLinkPointProviderSelector.Provider.FullExchange, UserLinkPointProviderSelector.Provider.LazyExchange, UserLinkPointProviderSelector.Provider.Outlook };
            cbProvider.Items.AddRange(providers.Cast<object>().ToArray());
            cbProvider.SelectedIndex = 0;

            ControlLayout.Label(this, "Mailboxes from:", 10, 8);
            ControlLayout.Add(this, cbProvider, 110, 8, 150);
            ControlLayout.Button(this, "Load", 270, 7, (s, e) => LoadLinkPoints(SelectedProvider));
            ControlLayout.Add(this, viewUsers, 10, 40, 430);
            ControlLayout.Add(this, listPoints, 450, 40, 220);
            int y = 350;
            var buttons = new[]
            {
                ControlLayout.Button(this, "Link", 10, y, (s, e) => LinkSelected()),
                ControlLayout.Button(this, "Unlink", 105, y, (s, e) => { if (SelectedRow != null) Link(SelectedRow, null); }),
                ControlLayout.Button(this, "Link by e-mail", 200, y, (s, e) => LinkByEmail(), 110),
                ControlLayout.Button(this, "Save", 315, y, (s, e) => Save())
            };
            foreach (var button in buttons)
            {
                button.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            }

            viewUsers.DataSource = rows;
            viewUsers.DataBindingComplete += (s, e) =>
            {
                // DataBindingComplete fires after each binding change, so these column settings
                // are applied again after each one. The column names are the UserRow property
                // names, and Rank shows only in ranked EWS mode.
                viewUsers.Columns["User"].ReadOnly = viewUsers.Columns["Group"].ReadOnly = viewUsers.Columns["LinkedTo"].ReadOnly = true;
                viewUsers.Columns["Rank"].Visible = sc.RankedEws;
                viewUsers.Columns["LinkedTo"].HeaderText = "Linked to";
                viewUsers.AutoResizeColumns();
            };
            // Any cell edit marks its row for Save; a row index below 0 is a header cell and is
            // ignored.
            viewUsers.CellValueChanged += (s, e) => { if (e.RowIndex >= 0) rows[e.RowIndex].Changed = true; };
            // Committing as soon as a cell is dirty makes a check-box click raise CellValueChanged
            // at once, not when the cell loses focus. This way Changed is set even if Save is
            // clicked straight away.
            viewUsers.CurrentCellDirtyStateChanged += (s, e) => viewUsers.CommitEdit(DataGridViewDataErrorContexts.Commit);
            LoadUsers();
        }

        public UserLinkManager LinkManager { get { return linkManager; } }

        public IList<UserRow> Rows { get { return rows; } }

        public IList<UserLinkPoint> LinkPoints { get { return listPoints.Items.Cast<UserLinkPoint>().ToList(); } }

        public UserLinkPointProviderSelector.Provider SelectedProvider
        {
            get { return (UserLinkPointProviderSelector.Provider)cbProvider.SelectedItem; }
        }

        private UserRow SelectedRow
        {
            get { return viewUsers.CurrentRow == null ? null : viewUsers.CurrentRow.DataBoundItem as UserRow; }
        }

        /// <summary>The SuperOffice users with the links their syncusers rows hold.</summary>
        public void LoadUsers()
        {
            // Clearing discards any link changes not yet saved.
            rows.Clear();
            foreach (UserConfig config in context.UserConfigItems)
            {
                Syncusers row = context.Provider.Catalog.Syncusers.SelectAssociate(config.Id);
                // A record without a store id counts as unlinked, but its options and rank are
                // still read from it.
                bool linked = row != null && !string.IsNullOrEmpty(row.UserstoreId);
                rows.Add(new UserRow
                {
                    Config = config,
                    Row = row,
                    StoreId = linked ? row.UserstoreId : null,
                    StoreName = linked ? row.UserstoreName : null,
                    Email = linked ? row.Emailaddress : null,
                    LinkedTo = linked ? (row.UserstoreName ?? row.UserstoreId) : string.Empty,
                    Calendar = row == null || row.OptCalendar.GetValueOrDefault() != 0,
                    Tasks = row == null || row.OptTask.GetValueOrDefault() != 0,
                    Contacts = row == null || row.OptContact.GetValueOrDefault() != 0,
                    Rank = row == null ? 0 : row.Rank.GetValueOrDefault()
                });
            }
        }

        /// <summary>Lists the mailboxes of a provider; false when it could not load them.</summary>
        public bool LoadLinkPoints(UserLinkPointProviderSelector.Provider provider)
        {
            linkManager.SelectProvider(provider);
            // The EWS page keeps its servers by index, so the users of all of them are listed.
            var ews = linkManager.ProviderSelector.SelectedProvider as Linking.Providers.EwsGlobalAddressListProvider;
            if (ews != null)
            {
                ews.LoadAllServers = true;
            }
            // The list is emptied before loading, so a failed load leaves it empty.
            listPoints.Items.Clear();
            Cursor = Cursors.WaitCursor;
            try
            {
                // A false result returns quietly, while an exception shows a warning. The finally
                // block restores the cursor in both cases.
                if (!linkManager.LoadLinkPoints((index, count) => context.SetStatus("Loading mailboxes " + index + "/" + count)))
                {
                    return false;
                }
                foreach (UserLinkPoint point in linkManager.GetUserLinkPoints().OrderBy(p => p.DisplayName))
                {
                    listPoints.Items.Add(point);
                }
                context.SetStatus(listPoints.Items.Count + " mailboxes loaded");
                return true;
            }
            catch (Exception ex)
            {
                MessageControl.ShowWarning("Unable to load the mailboxes!" + Environment.NewLine + "Error: " + ex.Message);
                return false;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void LinkSelected()
        {
            var point = listPoints.SelectedItem as UserLinkPoint;
            if (SelectedRow == null || point == null)
            {
                MessageControl.ShowError("Please select a user and a mailbox to link!");
                return;
            }
            Link(SelectedRow, point);
        }

        /// <summary>Links the user to the mailbox, or unlinks him (null); Save writes it.</summary>
        public void Link(UserRow row, UserLinkPoint point)
        {
            // A point with no HomeServer gets its SMTP address as the e-mail value. Unlinking sets
            // all three to null and LinkedTo to empty.
            row.StoreId = point == null ? null : point.AccountAddress;
            row.StoreName = point == null ? null : point.SmtpAddress;
            row.Email = point == null ? null : point.HomeServer ?? point.SmtpAddress;
            row.LinkedTo = point == null ? string.Empty : point.ToString();
            // The rank changes only when the mailbox has a default rank; otherwise, and on
            // unlinking, the row keeps its rank.
            if (point != null && point.DefaultRank.HasValue)
            {
                row.Rank = point.DefaultRank.Value;
            }
            row.Changed = true;
            // UserRow raises no change events, so the grid row is redrawn by resetting its item.
            rows.ResetItem(rows.IndexOf(row));
        }

        /// <summary>Links the unlinked users whose SuperOffice e-mail address a mailbox has.</summary>
        private void LinkByEmail()
        {
            int linked = 0;
            // Only unlinked users are tried; already linked users are never relinked. The rows are
            // copied first, so the loop runs over a fixed set while Link resets rows.
            foreach (UserRow row in rows.Where(r => string.IsNullOrEmpty(r.StoreId)).ToList())
            {
                // Users without an associate, without an e-mail record or with an empty address
                // are skipped. Only users whose address resolves are counted.
                Email email = row.Config.Associate == null ? null : context.Provider.Catalog.Email.SelectPerson(row.Config.Associate.PersonId);
                UserLinkPoint point = email == null || string.IsNullOrEmpty(email.EmailAddress) ? null : linkManager.ResolveByEmail(email.EmailAddress);
                if (point != null)
                {
                    Link(row, point);
                    linked++;
                }
            }
            context.SetStatus(linked + " users linked by e-mail address");
        }

        /// <summary>
        /// Writes the changed links: a new link gets a syncusers row whose trackers start at the
        /// first synchronization (-1); an unlinked user's row is deleted.
        /// </summary>
        public void Save()
        {
            foreach (UserRow row in rows.Where(r => r.Changed))
            {
                // Unlinked rows delete their record and log the deletion. A row that never had a
                // record only has its flag cleared.
                if (string.IsNullOrEmpty(row.StoreId))
                {
                    if (row.Row != null)
                    {
                        context.Provider.Catalog.Syncusers.Delete(row.Row.SyncusersId);
                        context.Provider.Log.Delete(row.Row, row.Config.Id);
                        row.Row = null;
                    }
                    row.Changed = false;
                    continue;
                }

                bool insert = row.Row == null;
                if (insert)
                {
                    // A new record starts all trackers at -1, so its first synchronization covers
                    // everything.
                    row.Row = Syncusers.GetDefault();
                    row.Row.AssociateId = row.Config.Id;
                    row.Row.LsSoAppInsert = row.Row.LsSoAppUpdate = row.Row.LsSoAppMoved = row.Row.LsSoAppDelete = -1;
                    row.Row.LsSoTaskInsert = row.Row.LsSoTaskUpdate = row.Row.LsSoTaskMoved = row.Row.LsSoTaskDelete = -1;
                    row.Row.LsSoContacts = row.Row.LsSoPerson = row.Row.LsSoSelContacts = row.Row.LsSoSelPerson = -1;
                }
                row.Row.UserstoreId = row.StoreId;
                row.Row.UserstoreName = row.StoreName;
                row.Row.Emailaddress = row.Email;
                row.Row.Rank = row.Rank;
                row.Row.OptCalendar = row.Calendar ? 1 : 0;
                row.Row.OptTask = row.Tasks ? 1 : 0;
                row.Row.OptContact = row.Contacts ? 1 : 0;
                if (insert)
                {
                    context.Provider.Catalog.Syncusers.Insert(row.Row);
                    context.Provider.Log.Insert(row.Row, row.Config.Id);
                }
                else
                {
                    // An existing record is updated through the user configuration's UpdateData,
                    // and no log entry is written on this path.
                    row.Config.User = row.Row;
                    row.Config.UpdateData();
                }
                // The flag is cleared per row after its write. If a write throws, the loop stops,
                // and that row and the rows after it stay marked for the next Save.
                row.Changed = false;
            }
            context.SetStatus("User synchronization settings saved");
        }
    }
}
