/*
 * Fills three follow-up/task drop-downs and one selection category drop-down from the SuperOffice
 * catalog when the control loads, then copies a SuperOfficeSIXSettings section into the controls
 * and back. SetSettings writes every control while loadingSettings is raised, so assigning the
 * stored subject format text does not trip the handler that selects rbSubject4. SaveSettings reads
 * the controls back and keeps the custom subject format as a catalog Text row: it updates the row
 * named by SubjectFormatIndex, or inserts a new one when there is none, and then stores that row's
 * id. The selection lookups use taskMap and searchMap, which only the Load handler fills.
 */
namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
    using LorvoNo.Connector.Agents.SuperOffice.DAL.Common;
    using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
    using LorvoNo.Synchronizer.Administrator.Presentation.Forms;

    public partial class SuperOfficeSIXSettingsConfigurationControl : UserBoundConfigurationControl
    {
        /// <summary>
        /// Wraps a task tuple for the combo boxes: ToString supplies the shown name and Id supplies
        /// the task id.
        /// </summary>
        internal class TaskItem : IComboboxItem
        {
            public TaskNameTuple Task;

            public override string ToString()
            {
                return this.Task.Name;
            }

            public int Id
            {
                get
                {
                    return this.Task.TaskId;
                }
            }
        }

        /// <summary>
        /// Wraps a search category tuple the same way, with Id returning SearchCatId.
        /// </summary>
        internal class SearchCategoryItem : IComboboxItem
        {
            public SearchcatNameTuple SearchCategory;

            public override string ToString()
            {
                return this.SearchCategory.Name;
            }

            public int Id
            {
                get
                {
                    return this.SearchCategory.SearchCatId;
                }
            }
        }

        /// <summary>
        /// True only while SetSettings assigns control values, so txtSubjectFormat_TextChanged can
        /// ignore the text it sets itself.
        /// </summary>
        private bool loadingSettings;

        /// <summary>
        /// Maps a task id to the one TaskItem object shared by all three task combo boxes; when two
        /// tasks have the same id, the later one replaces the earlier.
        /// </summary>
        SortedDictionary<int, TaskItem> taskMap = new SortedDictionary<int, TaskItem>();
        /// <summary>
        /// Maps a search category id to its item in cbSearchCategories.
        /// </summary>
        SortedDictionary<int, SearchCategoryItem> searchMap = new SortedDictionary<int, SearchCategoryItem>();

        public SuperOfficeSIXSettingsConfigurationControl() : base(SuperOfficeSIXSettings.SectionName)
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Lotus Notes mode and Lite edition hide all three selection controls; because of the
        /// else, Google mode is checked only when neither of those holds, and then hides category
        /// matching.
        /// </summary>
        private void SuperOfficeSIXSettingsConfigurationControl_Load(object sender, EventArgs e)
        {
            if (this.context.StartupContext.IsLotusNotesMode || this.context.StartupContext.IsLiteEdition)
            {
                this.chkSelection.Visible = false;
                this.lblSelection.Visible = false;
                this.cbSearchCategories.Visible = false;
            }
            else if (this.context.StartupContext.IsGoogleMode)
            {
                this.chkMatchCategory.Visible = false;
            }

            this.LoadTasks();

            this.LoadSearchCategories();
        }

        /// <summary>
        /// Clears the lists first so a second load does not duplicate entries, then adds each
        /// catalog task to all three combos and to taskMap.
        /// </summary>
        private void LoadTasks()
        {
            this.cbTaskType1.Items.Clear();
            this.cbTaskType2.Items.Clear();
            this.cbTaskType3.Items.Clear();
            this.taskMap.Clear();

            foreach (TaskNameTuple task in context.Provider.Catalog.Task.SelectTasks())
            {
                // Replaces the tuple's own Name with the converted text before it is wrapped, so
                // the combos show the converted name.
                task.Name = ListInternationalizationSupport.ConvertItem(task.Name, context.StartupContext.StartupLanguage);

                TaskItem item = new TaskItem();
                item.Task = task;
                this.cbTaskType1.Items.Add(item);
                this.cbTaskType2.Items.Add(item);
                this.cbTaskType3.Items.Add(item);
                this.taskMap[item.Task.TaskId] = item;
            }

            // Setting SelectedIndex to 0 on an empty ComboBox throws, so with no tasks the combos
            // stay without a selection.
            if (this.cbTaskType1.Items.Count > 0)
            {
                this.cbTaskType1.SelectedIndex = 0;
                this.cbTaskType2.SelectedIndex = 0;
                this.cbTaskType3.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Works like LoadTasks, but for the single search category combo and searchMap.
        /// </summary>
        private void LoadSearchCategories()
        {
            this.cbSearchCategories.Items.Clear();
            this.searchMap.Clear();

            foreach (SearchcatNameTuple searchCategory in context.Provider.Catalog.Searchcat.SelectCategories())
            {
                searchCategory.Name = ListInternationalizationSupport.ConvertItem(searchCategory.Name, context.StartupContext.StartupLanguage);

                SearchCategoryItem item = new SearchCategoryItem();
                item.SearchCategory = searchCategory;
                this.cbSearchCategories.Items.Add(item);
                this.searchMap[item.SearchCategory.SearchCatId] = item;
            }

            if (this.cbSearchCategories.Items.Count > 0)
            {
                this.cbSearchCategories.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Keeps the category combo usable only while selection sync is checked; it runs on every
        /// check change and after settings are loaded.
        /// </summary>
        protected void CheckSanity()
        {
            this.cbSearchCategories.Enabled = chkSelection.Checked;
        }

        protected void SetSettings(SuperOfficeSIXSettings settings)
        {
            this.loadingSettings = true;
            this.SetComboBoxSelection(taskMap, this.cbTaskType1, settings.TaskType1);
            this.SetComboBoxSelection(taskMap, this.cbTaskType2, settings.TaskType2);
            this.SetComboBoxSelection(taskMap, this.cbTaskType3, settings.TaskType3);
            this.SetComboBoxSelection(searchMap, this.cbSearchCategories, settings.SelectionType);

            this.chkMatchCategory.Checked = settings.SyncExternalCategory;
            this.chkProject.Checked = settings.SyncProject;
            this.chkSelection.Checked = settings.SyncSelection;
            this.chkAddress.Checked = settings.SyncAddress;
            this.chkParticipants.Checked = settings.SyncParticipants;

            this.chkTaskFirst.Checked = settings.TaskFirst;

            this.rbSubject1.Checked = settings.SubjectType1;
            this.rbSubject2.Checked = settings.SubjectType2;
            this.rbSubject3.Checked = settings.SubjectType3;
            this.rbSubject4.Checked = settings.SubjectType4;

            var subjectFormatText = string.Empty;
            // A stored index of 0 or below, a missing Text row or a null TextValue all leave the
            // subject format box empty.
            if(settings.SubjectFormatIndex > 0)
            {
              var text = context.Provider.Catalog.Text.SelectOne(settings.SubjectFormatIndex);
              if(text != null)
              {
                subjectFormatText = text.TextValue ?? string.Empty;
              }
            }

            this.txtSubjectFormat.Text = subjectFormatText;
            this.chkNoSuperOfficeAlarm.Checked = settings.NoSuperOfficeAlarm;
            this.chkPendingInvitesPrivate.Checked = settings.PendingInvitesPrivate;

            this.loadingSettings = false;
            // Runs after the flag is cleared; it also covers the case where chkSelection kept its
            // value and raised no CheckedChanged event.
            this.CheckSanity();
        }

        /// <summary>
        /// Counts whole seconds since 1970-01-01 and truncates them to int; 1970-01-02 00:00 gives
        /// 86400. The DateTime Kind is not checked, so callers pass UtcNow.
        /// </summary>
        public static int ToUnixTime(DateTime value)
        {
            return (int)((value - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
        }

        protected void SaveSettings(SuperOfficeSIXSettings settings)
        {
            settings.TaskType1 = this.GetComboBoxSelection<TaskItem>(this.cbTaskType1, settings.TaskType1);
            settings.TaskType2 = this.GetComboBoxSelection<TaskItem>(this.cbTaskType2, settings.TaskType2);
            settings.TaskType3 = this.GetComboBoxSelection<TaskItem>(this.cbTaskType3, settings.TaskType3);
            settings.SelectionType = this.GetComboBoxSelection<SearchCategoryItem>(this.cbSearchCategories, settings.SelectionType);

            settings.SyncExternalCategory = this.chkMatchCategory.Checked;
            settings.SyncProject = this.chkProject.Checked;
            settings.SyncSelection = this.chkSelection.Checked;
            settings.SyncAddress = this.chkAddress.Checked;
            settings.SyncParticipants = this.chkParticipants.Checked;

            settings.TaskFirst = this.chkTaskFirst.Checked;

            settings.SubjectType1 = this.rbSubject1.Checked;
            settings.SubjectType2 = this.rbSubject2.Checked;
            settings.SubjectType3 = this.rbSubject3.Checked;
            settings.SubjectType4 = this.rbSubject4.Checked;

            // A Text row is written on every save, even when the box is empty: a new row gets
            // Registered stamps, an existing one gets Updated stamps, both using the system
            // associate id.
            var text = settings.SubjectFormatIndex > 0 ? context.Provider.Catalog.Text.SelectOne(settings.SubjectFormatIndex) : null;
            if(text == null)
            {
              text = LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Text.GetDefault();
              text.TextValue = this.txtSubjectFormat.Text;
              text.RegisteredAssociateId = context.SystemAssociateId;
              text.Registered = ToUnixTime(DateTime.UtcNow);
              context.Provider.Catalog.Text.Insert(text);
            }
            else
            {
              text.TextValue = this.txtSubjectFormat.Text;
              text.Updated = ToUnixTime(DateTime.UtcNow);
              text.UpdatedAssociateId = context.SystemAssociateId;
              context.Provider.Catalog.Text.Update(text);
            }

            // The id read from the inserted or updated row becomes the index that SetSettings uses
            // on the next load.
            settings.SubjectFormatIndex = text.TextId;

            settings.NoSuperOfficeAlarm = this.chkNoSuperOfficeAlarm.Checked;
            settings.PendingInvitesPrivate = this.chkPendingInvitesPrivate.Checked;

            // Lite edition hides chkSelection, so selection sync is forced off after the checkbox
            // value has been copied.
            if (context.StartupContext.IsLiteEdition)
            {
                settings.SyncSelection = false;
            }
        }

        /// <summary>
        /// Passes only the SuperOffice section of the user configuration to SetSettings.
        /// </summary>
        public override void SetUserConfiguration(UserConfig config)
        {
            this.SetSettings(config.SuperOfficeSIXSettings);
        }

        /// <summary>
        /// Writes the control values back into that same section.
        /// </summary>
        public override void ApplyUserConfiguration(UserConfig config)
        {
            this.SaveSettings(config.SuperOfficeSIXSettings);
        }

        private void chkSelection_CheckedChanged(object sender, EventArgs e)
        {
            this.CheckSanity();
        }

        /// <summary>
        /// Any edit by the user selects the custom-format radio button; edits made during
        /// SetSettings are skipped.
        /// </summary>
        private void txtSubjectFormat_TextChanged(object sender, EventArgs e)
        {
            if(this.loadingSettings)
            {
              return;
            }

            this.rbSubject4.Checked = true;
        }

        /// <summary>
        /// The dialog starts with the current text, and only an OK result replaces it; the change
        /// then selects rbSubject4 through TextChanged.
        /// </summary>
        private void btnSelectCustomSubjectFormat_Click(object sender, EventArgs e)
        {
          var form = new SubjectFormatForm(context, this.txtSubjectFormat.Text);
          if (form.ShowDialog() == DialogResult.OK)
          {
            this.txtSubjectFormat.Text = form.SubjectFormat;
          }
        }
    }
}
