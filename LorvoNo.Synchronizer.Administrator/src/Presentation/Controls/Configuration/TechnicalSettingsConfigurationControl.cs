/*
 * Edits the MAPI mail profile or mailbox, its password and the synchronization interval, all in
 * TechnicalSettings. Test drops the context's backend and asks for a new one, which uses the saved
 * settings. Edits not yet saved are therefore not part of the test.
 */
using System;
using System.Windows.Forms;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
    /// <summary>
    /// Exchange over MAPI: the mail profile (or, with a password, the mailbox) the synchronizer
    /// logs on with, and the synchronization interval. Test logs on with the saved settings.
    /// </summary>
    public class TechnicalSettingsConfigurationControl : UserBoundConfigurationControl
    {
        private readonly TextBox txtProfile = new TextBox(), txtPassword = new TextBox { UseSystemPasswordChar = true };
        private readonly NumericUpDown numInterval = ControlLayout.Number(1, 60);

        public TechnicalSettingsConfigurationControl() : base(TechnicalSettings.SectionName, true)
        {
            int y = 10, h = ControlLayout.RowHeight;
            ControlLayout.Row(this, "Mail profile or mailbox:", txtProfile, y);
            ControlLayout.Row(this, "Password (mailbox only):", txtPassword, y += h);
            ControlLayout.Row(this, "Interval (minutes):", numInterval, y += h, 60);
            ControlLayout.Button(this, "Test", ControlLayout.FieldLeft, y += h + 5, Test_Click);
        }

        public override void SetUserConfiguration(UserConfig config)
        {
            txtProfile.Text = config.TechnicalSettings.MailProfile;
            txtPassword.Text = config.TechnicalSettings.Password;
            ControlLayout.Set(numInterval, config.TechnicalSettings.SynchronizationInterval);
        }

        public override void ApplyUserConfiguration(UserConfig config)
        {
            config.TechnicalSettings.MailProfile = txtProfile.Text.Trim();
            // The password is stored as typed, without trimming, unlike the profile name.
            config.TechnicalSettings.Password = txtPassword.Text;
            config.TechnicalSettings.SynchronizationInterval = (int)numInterval.Value;
        }

        /// <summary>Logs on again through the context, which reads the saved system-wide settings.</summary>
        private void Test_Click(object sender, EventArgs e)
        {
            // The current backend is disposed before GetBackend is asked for one. A null result is
            // reported as a failed logon with a hint to save first, and an exception as a failed
            // logon with its message.
            context.DisposeBackend();
            try
            {
                if (context.GetBackend() != null)
                {
                    MessageControl.ShowInfo("Successfully logged on to the mail profile!");
                    return;
                }
                MessageControl.ShowWarning("Unable to log on to the mail profile! Save the settings first.");
            }
            catch (Exception ex)
            {
                MessageControl.ShowWarning("Unable to log on to the mail profile!" + Environment.NewLine + "Error: " + ex.Message);
            }
        }
    }
}
