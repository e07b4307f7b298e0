using System;
using System.Windows.Forms;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Forms
{
    /// <summary>
    /// The address (host and port) at which the synchronizer's SuperOffice connector listens for
    /// Domino's changes.
    /// </summary>
    public class SOConnectorSettingsForm : Form
    {
        private readonly TextBox txtHost = new TextBox(), txtPort = new TextBox();

        public SOConnectorSettingsForm()
        {
            ControlLayout.Dialog(this, "SuperOffice connector", 400, 110);
            ControlLayout.Row(this, "Host:", txtHost, 12);
            ControlLayout.Row(this, "Port:", txtPort, 12 + ControlLayout.RowHeight, 60);
            ControlLayout.OkCancel(this, Check);
        }

        /// <summary>http://host:port; set from such an address, a missing port meaning 80.</summary>
        public string ServerAddress
        {
            get { return "http://" + txtHost.Text.Trim() + ":" + txtPort.Text.Trim(); }
            set
            {
                string address = value ?? string.Empty;
                int scheme = address.IndexOf("://", StringComparison.Ordinal);
                address = scheme < 0 ? address : address.Substring(scheme + 3);
                int colon = address.LastIndexOf(':');
                txtHost.Text = colon < 0 ? address.TrimEnd('/') : address.Substring(0, colon);
                txtPort.Text = colon < 0 ? "80" : address.Substring(colon + 1).TrimEnd('/');
            }
        }

        private bool Check()
        {
            int port;
            if (Uri.CheckHostName(txtHost.Text.Trim()) == UriHostNameType.Unknown)
            {
                MessageControl.ShowError("Host: " + txtHost.Text + " is not a valid host name!");
                return false;
            }
            if (!int.TryParse(txtPort.Text.Trim(), out port) || port < 1 || port > 65535)
            {
                MessageControl.ShowError("Port: " + txtPort.Text + " is not a valid port number (1-65535)!");
                return false;
            }
            return true;
        }
    }
}
