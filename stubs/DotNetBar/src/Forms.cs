// Stand-in for DevComponents DotNetBar: Office2007Form, MessageBoxEx and TaskDialog over a plain Form.
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class Office2007Form : Form
    {
        // The markup title of the styled caption; a plain Form shows Text.
        public string TitleText { get; set; }
        public bool EnableGlass { get; set; }
    }

    public static class MessageBoxEx
    {
        public static bool ButtonsDividerVisible { get; set; }
    }

    public enum eTaskDialogIcon { None, ShieldStop }
    [System.Flags] public enum eTaskDialogButton { Ok = 1, Retry = 2 }
    public enum eTaskDialogResult { None, Ok, Retry }

    public static class TaskDialog
    {
        public static bool EnableGlass { get; set; }

        // A modal dialog with the header, the text and one button per flag set; returns the button pressed.
        public static eTaskDialogResult Show(string title, eTaskDialogIcon icon, string header, string text, eTaskDialogButton buttons)
        {
            var result = eTaskDialogResult.None;
            using (var form = new Form { Text = title, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(420, 150), MinimizeBox = false, MaximizeBox = false })
            {
                form.Controls.Add(new Label { Text = text, Bounds = new Rectangle(12, 40, 396, 60) });
                form.Controls.Add(new Label { Text = header, Bounds = new Rectangle(12, 12, 396, 24), Font = new Font(form.Font, FontStyle.Bold) });
                int x = 420;
                foreach (eTaskDialogButton b in new[] { eTaskDialogButton.Retry, eTaskDialogButton.Ok })
                {
                    if ((buttons & b) == 0) continue;
                    x -= 87;
                    var button = new Button { Text = b.ToString(), Bounds = new Rectangle(x, 112, 75, 23) };
                    button.Click += (s, e) => { result = b == eTaskDialogButton.Ok ? eTaskDialogResult.Ok : eTaskDialogResult.Retry; form.Close(); };
                    form.Controls.Add(button);
                }
                form.ShowDialog();
            }
            return result;
        }
    }
}
