/*
 * Shows the running manager's status line and one row per user. The status line is refreshed by a
 * two-second timer and by the manager's StatusChanged event, which is marshalled onto the UI
 * thread. Closing the window stops the manager, and the window closes itself once the manager
 * reports a plain stop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Core;

namespace LorvoNo.Synchronizer.Presentation.Forms
{
    /// <summary>
    /// The synchronizer's window: the manager's state and its users. Closing it stops the manager;
    /// it closes itself when the manager stops (/STOP).
    /// </summary>
    public class StatusForm : Form
    {
        private readonly SynchronizerManager manager;
        private readonly Label status = new Label { Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(4, 0, 0, 0) };
        private readonly ListView users = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, GridLines = true };
        private readonly Timer refresh = new Timer { Interval = 2000 };

        public StatusForm(SynchronizerManager manager)
        {
            this.manager = manager;
            Text = "LorvoNo Synchronizer " + SynchronizerManager.VersionString;
            ClientSize = new Size(640, 320);
            users.Columns.Add("User", 180);
            users.Columns.Add("Account", 200);
            users.Columns.Add("Calendar", 70);
            users.Columns.Add("Tasks", 60);
            users.Columns.Add("Contacts", 70);
            users.Columns.Add("State", 80);
            // The list is added before the label so that the Top label docks first and the Fill
            // list takes only the space left beneath it.
            Controls.Add(users);
            Controls.Add(status);

            // Rows are filled once here. A user marked Unavailable later still shows the state it
            // had when the form opened.
            foreach (UserConfig user in manager.Users)
            {
                users.Items.Add(new ListViewItem(new[] { user.ToString(), user.ExternalAccount, Flag(user.SynchronizeCalendar), Flag(user.SynchronizeTask), Flag(user.SynchronizeContact), user.Unavailable ? "Unavailable" : "Active" }));
            }

            if (manager.SystemConfig != null && manager.SystemConfig.OptionsSettings.StartMinimized)
                WindowState = FormWindowState.Minimized;

            // WinForms timer ticks run on the UI thread, so ShowStatus can set the label directly.
            refresh.Tick += (sender, e) => ShowStatus();
            manager.StatusChanged += Manager_StatusChanged;
            ShowStatus();
            refresh.Start();
        }

        private static string Flag(bool value)
        {
            return value ? "Yes" : "No";
        }

        private void ShowStatus()
        {
            status.Text = manager.Status;
            // The window closes only after a started manager (Engine set) reports exactly
            // "Stopped". A stop after a fatal error sets a different reason, so the window stays
            // open and shows it.
            if (!manager.Running && manager.Engine != null && manager.Status == "Stopped")
                Close();
        }

        private void Manager_StatusChanged(object sender, EventArgs e)
        {
            // StatusChanged comes from a timer thread. BeginInvoke needs a window handle, hence
            // the guard.
            if (IsHandleCreated && !IsDisposed)
                BeginInvoke(new Action(ShowStatus));
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            refresh.Stop();
            // Unsubscribing first keeps Stop's own StatusChanged from posting to a closing form.
            // Stop returns at once when the manager is no longer running.
            manager.StatusChanged -= Manager_StatusChanged;
            manager.Stop();
            base.OnFormClosed(e);
        }
    }
}
