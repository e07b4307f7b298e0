using System;
using System.Drawing;
using System.Windows.Forms;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration;
using LorvoNo.Synchronizer.Configuration;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Forms
{
    /// <summary>
    /// The Administrator's main window: checks the registration, loads the configuration into a
    /// <see cref="SynchronizerContext"/> and shows its pages in a <see cref="MainConfigurationControl"/>.
    /// </summary>
    public class MainForm : Form
    {
        private readonly SynchronizerContext context;

        public SynchronizerContext Context { get { return context; } }

        public MainConfigurationControl ConfigurationControl { get; private set; }

        public MainForm(DataProvider provider, StartupContext startupContext)
        {
            startupContext.CheckRegistration(provider, false);

            context = new SynchronizerContext
            {
                Provider = provider,
                StartupContext = startupContext,
                PersonalEdition = startupContext.PersonalEdition,
                SystemAssociateId = startupContext.SystemAssociateId,
                SynchronizerSites = startupContext.LicensedSites,
                Registered = startupContext.Registered,
                LicensedUsers = startupContext.LicensedUsers,
                LicensedSites = startupContext.LicensedSites
            };
            context.LoadConfiguration();

            Text = "LorvoNo Synchronizer Administrator";
            ClientSize = new Size(720, 600);
            MinimumSize = new Size(600, 450);
            StartPosition = FormStartPosition.CenterScreen;
            ConfigurationControl = new MainConfigurationControl(context) { Dock = DockStyle.Fill };
            Controls.Add(ConfigurationControl);
            FormClosed += (s, e) => context.DisposeBackend();
        }
    }
}
