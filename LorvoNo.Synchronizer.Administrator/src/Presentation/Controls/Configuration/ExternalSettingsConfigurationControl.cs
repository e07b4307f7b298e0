/*
 * Edits the ExternalSettings section of a UserConfig. SetUserConfiguration copies the settings
 * into the check boxes, text boxes and company combo, and ApplyUserConfiguration copies them back.
 * CheckSanity keeps dependent controls consistent and runs after every relevant check-box change.
 * The default-company list is read from the contact catalog only when the default-company option
 * is on, and companyMap lets a saved company id be reselected. On load the layout is trimmed for
 * Lotus Notes or Google mode.
 */
using System;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.SuperOffice.Controls;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
    public partial class ExternalSettingsConfigurationControl : UserBoundConfigurationControl
    {
        public ExternalSettingsConfigurationControl()
            : base(ExternalSettings.SectionName)
        {
            InitializeComponent();
        }


        #region METHODS

        /// <summary>
        /// Each category text box is disabled while its matching check box is checked. Soft delete
        /// forces skip-completed on and locks it. Setting chkSkipCompleted.Checked here raises its
        /// CheckedChanged handler, which calls this method again. On that second pass the box is
        /// already checked, so no further event fires and the recursion stops.
        /// </summary>
        protected void CheckSanity()
        {
            txtCategoryAppointment.Enabled = !chkCatUseSOAppointment.Checked;
            txtCategoryCompany.Enabled = !chkCatUseSOCompany.Checked;
            txtCategorySelection.Enabled = !chkCatUseSOSelection.Checked;
            txtCategoryTask.Enabled = !chkCatUseSOTask.Checked;
            if (chkSoftDelete.Checked)
            {
                chkSkipCompleted.Checked = true;
                chkSkipCompleted.Enabled = false;
            }
            else
                chkSkipCompleted.Enabled = true;
        }

        #endregion

        /// <summary>
        /// Maps contact id to combo item so SetCompany can find the entry for a saved
        /// DefaultCompany. If two contacts share an id, the later one wins here, while both still
        /// appear in the combo.
        /// </summary>
        protected SortedDictionary<int, CompanyItem> companyMap = new SortedDictionary<int,CompanyItem>();
        protected void LoadCompanies()
        {
            // An empty combo means the list has not been loaded yet, so loading happens once. If
            // the catalog yields no live contacts, the combo stays empty and every later call
            // reads the catalog again.
            if (cbDefaultCompany.Items.Count < 1)
            {
                cbDefaultCompany.BeginUpdate();
                using (ProgressBarControl pb = ProgressBarControl.Show("Loading companies..."))
                {
                    SortedDictionary<string, CompanyItem> nameMap = new SortedDictionary<string,CompanyItem>();
                    List<CompanyItem> items = new List<CompanyItem>();
                    int i = 0;
                    foreach (var c in context.Provider.Catalog.Contact.SelectAll())
                    {
                        // Only contacts with DeletedDate null or 0 are listed.
                        if (c.DeletedDate != null && c.DeletedDate != 0)
                        {
                            // skip if deleted
                            continue;
                        }
                        // Display text is "Name, Department", for example "Acme, Sales", or just
                        // "Acme" when the department is blank or whitespace.
                        string vtext = c.Name;
                        if (!string.IsNullOrWhiteSpace(c.Department))
                            vtext += ", "+c.Department;
                        CompanyItem item = new CompanyItem(c.ContactId, vtext);
                        companyMap[item.Id] = item;
                        nameMap[item.Name] = item;
                        items.Add(item);
                        // The counter i is not reset between the two loops. With 120 contacts,
                        // DoEvents runs at 50 and 100 while reading, then at 150 and 200 while
                        // filling the combo, which keeps the UI responsive.
                        ++i;
                        if (i % 50 == 0)
                            Application.DoEvents();
                    }
                    foreach (var item in items)
                    {
                        cbDefaultCompany.Items.Add(item);
                        ++i;
                        if (i % 50 == 0)
                            Application.DoEvents();
                    }
                    cbDefaultCompany.EndUpdate();
                    // Selecting the first item gives SaveSettings a non-null SelectedItem by
                    // default.
                    if (cbDefaultCompany.Items.Count > 0)
                        cbDefaultCompany.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Assigning Checked raises CheckedChanged only when the value changes.
        /// cbDefaultCompany.Enabled is therefore set directly, and CheckSanity is called at the end
        /// to cover boxes whose state did not change.
        /// </summary>
        protected void SetSettings(ExternalSettings settings)
        {
            #region FIELDS

            txtCategoryAppointment.Text = settings.AppointmentCategory;
            txtCategoryCompany.Text = settings.CompanyCategory;
            txtCategorySelection.Text = settings.SelectionCategory;
            txtCategoryTask.Text = settings.TaskCategory;
            chkBirthday.Checked = settings.SyncBirthDay;
            chkSkipAllDay.Checked = settings.SkipAllDay;
            chkResetTaskDate.Checked = settings.ResetTaskDate;
            chkSkipRecurringAppointments.Checked = settings.SkipRecurring;
            chkSkipTasks.Checked = settings.SkipTasks;
            chkSkipFreeTimeAppointments.Checked = settings.SkipFreeTime;
            chkSoftDelete.Checked = settings.SoftDelete;
            // The soft-delete line above may already have forced this box on. If this assignment
            // clears it, the change event reruns CheckSanity, which checks it again while soft
            // delete is on. After loading, skip-completed is therefore checked whenever soft
            // delete is.
            chkSkipCompleted.Checked = settings.SkipCompleted;
            chkCatUseSOAppointment.Checked = settings.CategoryAppointmentUseSO;
            chkCatUseSOCompany.Checked = settings.CategoryCompanyUseSO;
            chkCatUseSOSelection.Checked = settings.CategorySelectionUseSO;
            chkCatUseSOTask.Checked = settings.CategoryTaskUseSO;
            chkNoOutlookAlarm.Checked = settings.NoOutlookAlarm;
            chkNoPrivateItems.Checked = settings.NoPrivateItems;
            chkUseDefaultCompany.Checked = settings.UseDefaultCompany;
            cbDefaultCompany.Enabled = settings.UseDefaultCompany;
            chkSyncExternalAsPrivate.Checked = settings.SyncAppointmentsAsPrivate;
            chkSyncExternalTaskAsPrivate.Checked = settings.SyncTasksAsPrivate;
            chkPendingInvitesPrivate.Checked = settings.PendingInvitesPrivate;
            // The company list is loaded only when it is needed to show the saved company.
            if (settings.UseDefaultCompany)
            {
                SetCompany(settings.DefaultCompany);
            }
            #endregion

            CheckSanity();
        }
        /// <summary>
        /// Loads the list if needed, then selects by id. An id not in the map leaves the current
        /// selection, which is the first item right after a fresh load.
        /// </summary>
        protected void SetCompany(int defaultCompany)
        {
            LoadCompanies();
            CompanyItem item;
            if (companyMap.TryGetValue(defaultCompany, out item))
            {
                cbDefaultCompany.SelectedItem = item;
            }
        }

        /// <summary>
        /// DefaultCompany is written only when the option is checked and an item is selected.
        /// Otherwise the previous stored value is left as it was.
        /// </summary>
        protected void SaveSettings(ExternalSettings settings)
        {
            #region FIELDS

            settings.AppointmentCategory = settings.SafeString(txtCategoryAppointment.Text);
            settings.CompanyCategory = settings.SafeString(txtCategoryCompany.Text);
            settings.SelectionCategory = settings.SafeString(txtCategorySelection.Text);
            settings.TaskCategory = settings.SafeString(txtCategoryTask.Text);
            settings.SyncBirthDay = chkBirthday.Checked;
            settings.SkipAllDay = chkSkipAllDay.Checked;
            settings.ResetTaskDate = chkResetTaskDate.Checked;
            settings.SkipRecurring = chkSkipRecurringAppointments.Checked;
            settings.SkipTasks = chkSkipTasks.Checked;
            settings.SkipFreeTime = chkSkipFreeTimeAppointments.Checked;
            settings.SoftDelete = chkSoftDelete.Checked;
            settings.SkipCompleted = chkSkipCompleted.Checked;
            settings.CategoryAppointmentUseSO = chkCatUseSOAppointment.Checked;
            settings.CategoryCompanyUseSO = chkCatUseSOCompany.Checked;
            settings.CategorySelectionUseSO = chkCatUseSOSelection.Checked;
            settings.CategoryTaskUseSO = chkCatUseSOTask.Checked;
            settings.NoOutlookAlarm = chkNoOutlookAlarm.Checked;
            settings.NoPrivateItems = chkNoPrivateItems.Checked;
            settings.UseDefaultCompany = chkUseDefaultCompany.Checked;
            settings.SyncAppointmentsAsPrivate = chkSyncExternalAsPrivate.Checked;
            settings.SyncTasksAsPrivate = chkSyncExternalTaskAsPrivate.Checked;
            settings.PendingInvitesPrivate = chkPendingInvitesPrivate.Checked;

            if (chkUseDefaultCompany.Checked && cbDefaultCompany.SelectedItem != null)
            {
                settings.DefaultCompany = ((CompanyItem)cbDefaultCompany.SelectedItem).Id;
            }

            #endregion
        }

        public override void SetUserConfiguration(UserConfig config)
        {
            SetSettings(config.ExternalSettings);
        }

        public override void ApplyUserConfiguration(UserConfig config)
        {
            SaveSettings(config.ExternalSettings);
        }

        private void ExternalSettingsConfigurationControl_Load(object sender, EventArgs e)
        {
            if (context.StartupContext.IsLotusNotesMode)
            {
                chkBirthday.Visible = false;
                lblCatSelections.Visible = txtCategorySelection.Visible = chkCatUseSOSelection.Visible = false;
                lblCatCompanies.Visible = txtCategoryCompany.Visible = chkCatUseSOCompany.Visible = false;
            }
            else if (context.StartupContext.IsGoogleMode)
            {
                // Before hiding the appointment and task rows, every control whose Top is below
                // the task text box is moved up by the gap between the selection and appointment
                // labels. With the designer values that gap is 110 - 23 = 87 pixels. ToList
                // evaluates the query once, before any control moves.
                var controls = Controls.OfType<Control>().Where(c => c.Top > txtCategoryTask.Bottom);
                int delta = lblCatSelections.Top - lblCategoryAppointment.Top;
                this.SuspendLayout();
                controls.ToList().ForEach(c => c.Top -= delta);
                txtCategoryAppointment.Visible = chkCatUseSOAppointment.Visible = lblCategoryAppointment.Visible = false;
                txtCategoryTask.Visible = chkCatUseSOTask.Visible = lblCategoryTask.Visible = false;
                chkSyncExternalAsPrivate.Visible = chkSyncExternalTaskAsPrivate.Visible = chkPendingInvitesPrivate.Visible = false;
                this.ResumeLayout();

                // Only the wording of this check box changes in Google mode.
                chkSkipFreeTimeAppointments.Text = chkSkipFreeTimeAppointments.Text.Replace("Free", "Available");
            }
        }

        private void Category_CheckedChanged(object sender, EventArgs e)
        {
            CheckSanity();
        }

        private void chkSkipCompleted_CheckedChanged(object sender, EventArgs e)
        {
            CheckSanity();
        }

        private void chkSoftDelete_CheckedChanged(object sender, EventArgs e)
        {
            CheckSanity();
        }


        /// <summary>
        /// A combo entry pairing a contact id with its display text. ToString supplies the text the
        /// combo shows.
        /// </summary>
        public class CompanyItem
        {
            public string Name;
            public int Id;
            public CompanyItem(int id, string name)
            {
                Id = id;
                Name = name;
            }

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// The combo is enabled only while the option is checked, and the company list is loaded
        /// the first time it becomes enabled.
        /// </summary>
        private void chkUseDefaultCompany_CheckedChanged(object sender, EventArgs e)
        {
            cbDefaultCompany.Enabled = chkUseDefaultCompany.Checked;
            if (cbDefaultCompany.Enabled)
                LoadCompanies();
        }
    }
}
