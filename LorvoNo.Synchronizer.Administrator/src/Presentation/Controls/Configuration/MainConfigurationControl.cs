/*
 * Builds the configuration screen from a shared SynchronizerContext. The constructor creates a
 * page manager, stores it on the context, and registers pages chosen from the registration state
 * and the startup mode flags. It then binds the combo box selector and the page panel to that
 * manager and opens the Status page. SetStatus is subscribed to the context's status event, so
 * raising that event shows its message in the red bold label.
 */
using System.Windows.Forms;
using CalbeNia.Controls;
using LorvoNo.Connector.Exchange.Proxy.Factory;
using LorvoNo.Connector.Lotus.Notes;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
    public partial class MainConfigurationControl : UserControl
    {
        private SynchronizerContext context;

        public MainConfigurationControl(SynchronizerContext context)
        {
            this.context = context;
            // The handler is attached before InitializeComponent creates lblStatusMessage, and it
            // stays attached to the context after this control is built.
            context.SetStatusEvent += new SynchronizerContext.SetStatusDelegate(SetStatus);
            InitializeComponent();
            CalbeNia.Controls.Pages.PageManager pageManager = new CalbeNia.Controls.Pages.PageManager();
            // The manager is stored on the context before any page control is constructed with
            // that same context.
            context.PageManager = pageManager;

            // Status is added whatever the registration state, so an unregistered context gets a
            // selector holding only this page; its key must match the string passed to
            // ActivatePage at the end.
            pageManager.SelectableControls.Add("Status", new SingleGroupControl (new StatusConfigurationControl(context), "Status", Properties.Resources.Calendar));
            if (context.Registered)
            {
                pageManager.SelectableControls.Add("Dialing Prefix", new UserSelectionGroupControl(context, new DialingPrefixConfigurationControl(), "Dialing Prefix", Properties.Resources.Phone));
                pageManager.SelectableControls.Add("Synchronization Direction", new UserSelectionGroupControl(context, new SynchronizationDirectionConfigurationControl(), "Synchronization Direction", Properties.Resources.Direction));
                
                // Field Mapping is skipped only in Lotus Notes mode.
                if (!context.StartupContext.IsLotusNotesMode)
                {
                    pageManager.SelectableControls.Add("Field Mapping", new UserSelectionGroupControl(context, new FieldMappingConfigurationControl(), "Field Mapping", Properties.Resources.Fieldmap));
                }

                // At most one Technical Settings page is added, so the key is never added twice.
                // Without Notes or Google, EwsMode and then RankedEws pick among three variants.
                // In Google mode the page appears only outside the personal edition. The Notes
                // branch runs only when the Notes flag is set and the Google flag is not.
                if (!context.StartupContext.IsLotusNotesMode && !context.StartupContext.IsGoogleMode)
                {
                    if (!context.StartupContext.EwsMode)
                    {
                        pageManager.SelectableControls.Add("Technical Settings", new UserSelectionGroupControl(context, new TechnicalSettingsConfigurationControl(), "Technical Settings", Properties.Resources.tech));
                    }
                    else
                    {
                        if (context.StartupContext.RankedEws)
                        {
                            pageManager.SelectableControls.Add("Technical Settings", new UserSelectionGroupControl(context, new TechnicalEwsRankedSettingsConfigurationControl(), "Technical Settings", Properties.Resources.tech));
                        }
                        else
                        {
                            pageManager.SelectableControls.Add("Technical Settings", new UserSelectionGroupControl(context, new TechnicalEwsSettingsConfigurationControl(), "Technical Settings", Properties.Resources.tech));
                        }
                    }
                }
                else if (context.StartupContext.IsGoogleMode)
                {
                    if (!context.StartupContext.GooglePersonalEdition)
                    {
                        pageManager.SelectableControls.Add("Technical Settings", new UserSelectionGroupControl(context, new TechnicalGoogleSettingsConfigurationControl(), "Technical Settings", Properties.Resources.tech));
                    }
                }
                else if (context.StartupContext.IsLotusNotesMode)
                {
                    // This sets a static flag on the dispatcher, not state on this control, and it
                    // inverts the startup setting: DisableEncryptedTransactions true gives
                    // UseEncryption false.
                    LotusNotesTransactionDispatcher.UseEncryption = !context.StartupContext.DisableEncryptedTransactions;

                    pageManager.SelectableControls.Add("Technical Settings", new UserSelectionGroupControl(context, new LotusNotesTechnicalSettingsConfigurationControl(), "Technical Settings", Properties.Resources.tech));
                }

                pageManager.SelectableControls.Add("Follow-up Filter Settings", new UserSelectionGroupControl(context, new FollowUpFilterSettingsConfigurationControl(), "Follow-up Filter Settings", Properties.Resources.task));
                pageManager.SelectableControls.Add("SuperOffice CRM Settings", new UserSelectionGroupControl(context, new SuperOfficeSIXSettingsConfigurationControl(), "SuperOffice CRM Settings", Properties.Resources.hugo));
                pageManager.SelectableControls.Add("External Settings", new UserSelectionGroupControl(context, new ExternalSettingsConfigurationControl(), "External Settings", Properties.Resources.Calendar));
                // This page wraps its control in SingleGroupControl and passes the context to the
                // inner control, like Status, instead of using UserSelectionGroupControl.
                pageManager.SelectableControls.Add("User Synchronization Settings", new SingleGroupControl(new UserSynchronizationSettingsConfigurationControl(context), "User Synchronization Settings", Properties.Resources.User));
                pageManager.SelectableControls.Add("Options", new UserSelectionGroupControl(context, new OptionsConfigurationControl(), "Options", Properties.Resources.tech));

                // Service Options is left out in the personal edition.
                if (!context.PersonalEdition)
                {
                    pageManager.SelectableControls.Add("Service Options", new UserSelectionGroupControl(context, new ServiceOptionsConfigurationControl(), "Service Options", Properties.Resources.tech));
                }
            }

            // Both views are bound only after every page has been registered, and the Status page
            // is activated after that binding.
            viewPanelSelector.PageManager = pageManager;
            pagePanel.PageManager = pageManager;
            pageManager.ActivatePage("Status");
        }

        public void SetStatus(string message)
        {
            lblStatusMessage.Text = message;
            // Pumping pending window messages five times lets the new label text paint even if the
            // caller is still busy on the UI thread.
            for (int i = 0; i < 5; i++)
            {
                System.Windows.Forms.Application.DoEvents();
            }
        }
    }
}
