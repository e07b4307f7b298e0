/*
 * Builds a fixed-size modal dialog with the prompt, a text box prefilled with the default value,
 * and OK and Cancel buttons. It returns the box's text only when the dialog closes with OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LorvoNo.SuperOffice.Controls
{
    /// <summary>
    /// Asks the user for one line of text.
    /// </summary>
    public static class InputBox
    {
        /// <summary>
        /// Returns the text entered, or null when the dialog is cancelled.
        /// </summary>
        public static string Show(string prompt, string defaultValue)
        {
            // The using block disposes the form and its controls once ShowDialog returns, so
            // box.Text has to be read inside it, as the return statement does.
            using (var form = new Form())
            {
                form.Text = Application.ProductName;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.MinimizeBox = form.MaximizeBox = false;
                form.ClientSize = new Size(400, 100);
                var label = new Label { Text = prompt, Location = new Point(10, 10), Size = new Size(380, 18) };
                var box = new TextBox { Text = defaultValue, Location = new Point(10, 34), Size = new Size(380, 20) };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(234, 66) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(315, 66) };
                form.Controls.AddRange(new Control[] { label, box, ok, cancel });
                // With these set, Enter acts as OK and Escape as Cancel. Any close other than OK,
                // including the title-bar close button, yields null.
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog() == DialogResult.OK ? box.Text : null;
            }
        }
    }
}
