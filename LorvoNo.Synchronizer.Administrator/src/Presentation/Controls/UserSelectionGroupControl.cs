using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls
{
    /// <summary>
    /// A page whose settings section is edited for the whole system or, unless the section is
    /// system wide, for single users: the user is chosen above the page, Save writes the page
    /// into that user's preferences and Reset removes the user's own values.
    /// </summary>
    public class UserSelectionGroupControl : SingleGroupControl
    {
        private readonly SynchronizerContext context;
        private readonly UserBoundConfigurationControl control;
        private readonly ComboBox users = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Button reset;

        public UserSelectionGroupControl(SynchronizerContext context, UserBoundConfigurationControl control, string title, Image image)
            : base(control, title, image)
        {
            this.context = context;
            this.control = control;
            control.Context = context;
            header.Height = 70;

            ControlLayout.Label(header, "Settings for:", 42, 40);
            ControlLayout.Add(header, users, 120, 40, 220).Enabled = !control.SystemWideSettings;
            ControlLayout.Button(header, "Save", 350, 39, (s, e) => Save(), 70);
            reset = ControlLayout.Button(header, "Reset", 425, 39, (s, e) => Reset(), 70);
            users.SelectedIndexChanged += (s, e) => ShowSelected();
            Load += (s, e) => FillUsers();
        }

        /// <summary>The configuration shown: the system-wide one or a user's.</summary>
        public UserConfig SelectedConfig
        {
            get { return users.SelectedItem as UserConfig ?? context.UserConfigSystemWide; }
        }

        /// <summary>
        /// System wide first, then the users that have own values in this section, then the other
        /// users.
        /// </summary>
        public void FillUsers()
        {
            users.Items.Clear();
            users.Items.Add(context.UserConfigSystemWide);
            if (!control.SystemWideSettings)
            {
                var individual = new HashSet<int>(control.GetIndividualUserConfigurationId());
                foreach (UserConfig config in context.UserConfigItems.OrderBy(c => individual.Contains(c.Id) ? 0 : 1))
                {
                    users.Items.Add(config);
                }
            }
            users.SelectedIndex = 0;
        }

        private void ShowSelected()
        {
            reset.Enabled = SelectedConfig != context.UserConfigSystemWide;
            try
            {
                control.SetUserConfiguration(SelectedConfig);
            }
            catch (Exception ex)
            {
                MessageControl.ShowWarning("Unable to load the settings: " + ex.Message);
            }
        }

        /// <summary>Writes the page into the selected configuration; false when it is refused.</summary>
        public bool Save()
        {
            try
            {
                control.ApplyUserConfiguration(SelectedConfig);
            }
            catch (Exception ex)
            {
                MessageControl.ShowWarning("Unable to save the settings: " + ex.Message);
                return false;
            }
            if (SelectedConfig == context.UserConfigSystemWide)
            {
                context.FireSystemWideConfigurationChanged();
            }
            context.SetStatus("Settings saved");
            return true;
        }

        private void Reset()
        {
            if (SelectedConfig == context.UserConfigSystemWide)
            {
                return;
            }
            control.ResetUserConfiguration(SelectedConfig);
            ShowSelected();
        }
    }
}
