/*
 * Shows OK-only message boxes with a fixed title and a warning, error or information icon, each
 * parented to a temporary topmost form so the box opens above other windows. The three public
 * helpers differ only in icon and all funnel into Show.
 */
namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls {

    using System.Drawing;
    using System.Windows.Forms;

    public static class MessageControl {
        public static DialogResult ShowWarning(string message) {
            return Show(
                message,
                "LorvoNo Synchronizer Converter",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning
            );
        }

        public static DialogResult ShowError(string message) {
            return Show(
                message,
                "LorvoNo Synchronizer Converter",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error
            );
        }

        public static DialogResult ShowInfo(string message) {
            return Show(
                message,
                "LorvoNo Synchronizer Converter",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information
            );
        }

        private static DialogResult Show(string message, string title,
                                         MessageBoxButtons buttons, MessageBoxIcon icon) {
            // The 1x1 owner form is created, shown and made topmost before MessageBox.Show, which
            // blocks until the user clicks OK.
            var alwaysOnTopFormOwner = new Form();
            alwaysOnTopFormOwner.Size = new Size(1, 1);
            alwaysOnTopFormOwner.StartPosition = FormStartPosition.Manual;

            var r = SystemInformation.VirtualScreen;
            alwaysOnTopFormOwner.Location = new Point(r.Bottom + 10, r.Right + 10);

            alwaysOnTopFormOwner.Show();
            alwaysOnTopFormOwner.Focus();
            alwaysOnTopFormOwner.BringToFront();
            alwaysOnTopFormOwner.TopMost = true;

            var dr = MessageBox.Show(alwaysOnTopFormOwner, message, title, buttons, icon);

            // The owner form is disposed only after the box closes, since disposing it earlier
            // would remove the box's parent.
            alwaysOnTopFormOwner.Dispose();

            return dr;
        }
    }
}
