using System.Windows.Forms;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Forms
{
    /// <summary>
    /// Shown after the synchronizer tables are created (and with /TIMEZONEWARNING): appointments
    /// are moved between SuperOffice and the mail system by time zone, so both must be set alike.
    /// </summary>
    public class TimeZoneWarning : Form
    {
        public TimeZoneWarning()
        {
            ControlLayout.Dialog(this, "Time zone settings", 460, 190);
            StartPosition = FormStartPosition.CenterScreen;
            ControlLayout.Add(this, new Label
            {
                Text = "The synchronizer moves appointments between SuperOffice CRM and the mail system by their time zones.\r\n\r\n" +
                    "Please make sure that time zone support in SuperOffice CRM is set up, that every user has a default time zone, " +
                    "and that the time zones of the mail accounts match those of the SuperOffice users. " +
                    "Otherwise synchronized appointments can be shown at the wrong time.",
                Height = 120
            }, 15, 15, 430);
            var ok = ControlLayout.Button(this, "OK", 360, 152, null, 85);
            ok.DialogResult = DialogResult.OK;
            AcceptButton = CancelButton = ok;
        }
    }
}
