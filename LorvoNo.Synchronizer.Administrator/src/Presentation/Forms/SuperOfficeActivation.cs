using System;
using System.Windows.Forms;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls;
using LorvoNo.Synchronizer.Configuration;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Forms
{
    /// <summary>
    /// Shown by the SuperOffice edition while the synchronizer is not activated: it opens the
    /// licence service's key manager, where the activation is done; Program checks again after it.
    /// </summary>
    public class SuperOfficeActivation : Form
    {
        private readonly StartupContext startupContext;
        private readonly DataProvider provider;

        public SuperOfficeActivation(StartupContext startupContext, DataProvider provider)
        {
            this.startupContext = startupContext;
            this.provider = provider;
            ControlLayout.Dialog(this, "Synchronizer activation", 420, 150);
            ControlLayout.Add(this, new Label
            {
                Text = "The LorvoNo Synchronizer for SuperOffice has not been activated yet.\r\nPress Activate to open the key manager and follow the activation procedure.",
                Height = 60
            }, 15, 15, 390);
            ControlLayout.Button(this, "Activate...", 225, 110, Activate_Click, 85);
            ControlLayout.Button(this, "Close", 320, 110, null, 85).DialogResult = DialogResult.Cancel;
        }

        private void Activate_Click(object sender, EventArgs e)
        {
            try
            {
                startupContext.ShowKeyManager(provider);
                if (startupContext.IsActivated(provider))
                {
                    DialogResult = DialogResult.OK;
                }
            }
            catch (Exception ex)
            {
                MessageControl.ShowWarning("Unable to start the key manager: " + ex.Message);
            }
        }
    }
}
