using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace LorvoNo.Connector.Google
{
    /// <summary>
    /// Google sign-in dialog: shows the authorization address (opened in the system browser on
    /// request), and takes the signed-in e-mail address and the authorization code shown by Google.
    /// </summary>
    public class GoogleOAuth2Form : Form
    {
        TextBox url = new TextBox { ReadOnly = true, Dock = DockStyle.Top };
        TextBox email = new TextBox { Dock = DockStyle.Top };
        TextBox code = new TextBox { Dock = DockStyle.Top };

        public string EMail { get { return email.Text.Trim(); } }
        public string Token { get { return code.Text.Trim(); } }

        public GoogleOAuth2Form(string authUrl)
        {
            Text = "Google sign-in";
            Width = 520;
            Height = 230;
            StartPosition = FormStartPosition.CenterScreen;
            url.Text = authUrl;

            var open = new Button { Text = "Open in browser", Dock = DockStyle.Top };
            open.Click += (s, e) => { try { Process.Start(authUrl); } catch (Exception) { } };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            AcceptButton = ok;
            CancelButton = cancel;

            // Docked controls stack in reverse order of adding.
            Controls.AddRange(new Control[] { code, new Label { Text = "Authorization code:", Dock = DockStyle.Top },
                email, new Label { Text = "E-mail address:", Dock = DockStyle.Top }, open, url,
                new Label { Text = "Sign in at this address, then enter the code Google shows:", Dock = DockStyle.Top, AutoSize = true },
                cancel, ok });
        }
    }
}
