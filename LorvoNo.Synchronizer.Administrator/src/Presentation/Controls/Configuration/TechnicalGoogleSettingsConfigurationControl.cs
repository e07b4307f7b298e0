/*
 * Edits the Google domain, the administrator's refresh token and the synchronization interval. The
 * token is kept in a field: SetUserConfiguration loads it, Sign in replaces it with the one
 * GoogleUserManager returns, and ApplyUserConfiguration writes it back, so a sign-in is kept only
 * when the configuration is applied. The interval is stored in
 * TechnicalSettings.SynchronizationInterval, the same value the MAPI page edits.
 */
using System;
using System.Windows.Forms;
using LorvoNo.Connector.Google;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
    /// <summary>
    /// Google: the domain whose users are synchronized and the sign-in (refresh token) of its
    /// administrator, obtained by Sign in, and the synchronization interval.
    /// </summary>
    public class TechnicalGoogleSettingsConfigurationControl : UserBoundConfigurationControl
    {
        private readonly TextBox txtDomain = new TextBox();
        private readonly Label lblSignedIn = new Label { AutoSize = true };
        private readonly NumericUpDown numInterval = ControlLayout.Number(1, 60);
        /// <summary>
        /// Null or empty means not signed in, which ShowSignedIn reports. The token itself never
        /// appears in a control.
        /// </summary>
        private string refreshToken;

        public TechnicalGoogleSettingsConfigurationControl() : base(TechnicalGoogleSettings.SectionName, true)
        {
            int y = 10, h = ControlLayout.RowHeight;
            ControlLayout.Row(this, "Domain name:", txtDomain, y);
            ControlLayout.Button(this, "Sign in", ControlLayout.FieldLeft, y += h, SignIn_Click);
            ControlLayout.Add(this, lblSignedIn, ControlLayout.FieldLeft + 100, y + 5, 10);
            ControlLayout.Row(this, "Interval (minutes):", numInterval, y += h + 5, 60);
        }

        public override void SetUserConfiguration(UserConfig config)
        {
            txtDomain.Text = config.TechnicalGoogleSettings.DomainName;
            refreshToken = config.TechnicalGoogleSettings.RefreshToken;
            ControlLayout.Set(numInterval, config.TechnicalSettings.SynchronizationInterval);
            ShowSignedIn();
        }

        public override void ApplyUserConfiguration(UserConfig config)
        {
            config.TechnicalGoogleSettings.DomainName = txtDomain.Text.Trim();
            config.TechnicalGoogleSettings.RefreshToken = refreshToken;
            config.TechnicalSettings.SynchronizationInterval = (int)numInterval.Value;
        }

        private void ShowSignedIn()
        {
            lblSignedIn.Text = string.IsNullOrEmpty(refreshToken) ? "not signed in" : "signed in";
        }

        private void SignIn_Click(object sender, EventArgs e)
        {
            // A blank or whitespace-only domain is rejected before any sign-in is attempted.
            if (string.IsNullOrWhiteSpace(txtDomain.Text))
            {
                MessageControl.ShowError("No domain name specified!");
                return;
            }
            try
            {
                // The domain is trimmed here, as in ApplyUserConfiguration, so the token and the
                // saved domain match.
                refreshToken = GoogleUserManager.TestDomainAuthentication(txtDomain.Text.Trim());
                ShowSignedIn();
                MessageControl.ShowInfo("Successfully signed in to domain " + txtDomain.Text.Trim() + "!");
            }
            catch (Exception ex)
            {
                // On failure the earlier token and the label stay as they were.
                MessageControl.ShowWarning("Unable to sign in to the Google domain!" + Environment.NewLine + "Error: " + ex.Message);
            }
        }
    }
}
