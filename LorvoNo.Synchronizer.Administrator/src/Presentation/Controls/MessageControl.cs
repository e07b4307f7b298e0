/*
 * Shows modal message boxes with one OK button, a fixed title and a warning, error or information
 * icon. Each public method passes its icon to one private helper, which opens a one-pixel topmost
 * owner form, shows the box over it, then disposes the form and returns the pressed button.
 */
using System.Windows.Forms;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls
{
    public static class MessageControl
    {
        public static DialogResult ShowWarning(string message)
        {

            return Show(message, "LorvoNo Synchronizer Administrator", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static DialogResult ShowError(string message)
        {
            return Show(message, "LorvoNo Synchronizer Administrator", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DialogResult ShowInfo(string message)
        {
            return Show(message, "LorvoNo Synchronizer Administrator", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private static DialogResult Show(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            var form = new Form();
            form.Size = new System.Drawing.Size(1, 1);
            form.StartPosition = FormStartPosition.Manual;
            var rect = SystemInformation.VirtualScreen;
            form.Location = new System.Drawing.Point(rect.Bottom + 10, rect.Right + 10);
            form.Show();
            form.Focus();
            form.BringToFront();
            // The message box is owned by this form, so making it topmost lets the dialog open in
            // front of other windows.
            form.TopMost = true;
            var result = MessageBox.Show(form, message, title, buttons, icon);
            // This runs only after the modal box closes, because MessageBox.Show blocks until
            // then.
            form.Dispose();
            return result;
        }

    }
}
