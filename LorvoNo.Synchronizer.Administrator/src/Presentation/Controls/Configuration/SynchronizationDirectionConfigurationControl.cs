/*
 * Shows the synchronization direction as two radio buttons and copies it between the controls and
 * a SynchronizationDirectionSettings section of the user configuration.
 */
namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
    using System;
    using System.Windows.Forms;
    using LorvoNo.Synchronizer.Administrator.Configuration.Entities;

    public partial class SynchronizationDirectionConfigurationControl : UserBoundConfigurationControl
    {
        public SynchronizationDirectionConfigurationControl() : base(SynchronizationDirectionSettings.SectionName)
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// BothWays checks radioBothWays; any other value, not only SixToExternal, checks
        /// radioSixToExternal.
        /// </summary>
        protected void SetSettings(SynchronizationDirectionSettings settings)
        {
            if (settings.SynchronizationDirection == SynchronizationDirection.BothWays)
            {
                this.radioBothWays.Checked = true;
                return;
            }
            this.radioSixToExternal.Checked = true;
        }

        /// <summary>
        /// Checks only radioBothWays, so SixToExternal is saved whenever that button is not
        /// checked, including when neither button is checked.
        /// </summary>
        protected void SaveSettings(SynchronizationDirectionSettings settings)
        {
            if (this.radioBothWays.Checked)
            {
                settings.SynchronizationDirection = SynchronizationDirection.BothWays;
                return;
            }
            settings.SynchronizationDirection = SynchronizationDirection.SixToExternal;
        }

        /// <summary>
        /// Loads the direction section of the user configuration into the radio buttons.
        /// </summary>
        public override void SetUserConfiguration(UserConfig config)
        {
            this.SetSettings(config.SynchronizationDirectionSettings);
        }

        public override void ApplyUserConfiguration(UserConfig config)
        {
            this.SaveSettings(config.SynchronizationDirectionSettings);
        }

        private void SynchronizationDirectionConfigurationControl_Load(object sender, EventArgs e)
        {
        }
    }
}
