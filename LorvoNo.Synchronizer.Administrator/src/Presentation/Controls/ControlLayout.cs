using System.Drawing;
using System.Windows.Forms;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls
{
    /// <summary>
    /// Places the Administrator's code-built controls: a label in the left column and its field to
    /// the right of it, one row each.
    /// </summary>
    internal static class ControlLayout
    {
        public const int FieldLeft = 215, RowHeight = 27;

        public static T Add<T>(Control parent, T control, int x, int y, int width) where T : Control
        {
            control.Location = new Point(x, y);
            control.Width = width;
            parent.Controls.Add(control);
            return control;
        }

        public static Label Label(Control parent, string text, int x, int y)
        {
            return Add(parent, new Label { Text = text, AutoSize = true, BackColor = Color.Transparent }, x, y + 3, 10);
        }

        /// <summary>Adds a label at the row and the field beside it.</summary>
        public static T Row<T>(Control parent, string text, T field, int y, int width = 200) where T : Control
        {
            Label(parent, text, 10, y);
            return Add(parent, field, FieldLeft, y, width);
        }

        public static Button Button(Control parent, string text, int x, int y, System.EventHandler click, int width = 90)
        {
            var button = Add(parent, new Button { Text = text, Height = 23 }, x, y, width);
            button.Click += click;
            return button;
        }

        public static NumericUpDown Number(int min, int max)
        {
            return new NumericUpDown { Minimum = min, Maximum = max };
        }

        /// <summary>Sets a value, held within the field's range.</summary>
        public static void Set(NumericUpDown field, int value)
        {
            field.Value = System.Math.Max(field.Minimum, System.Math.Min(field.Maximum, value));
        }

        /// <summary>OK and Cancel at the dialog's lower right; OK runs accept, which may refuse.</summary>
        public static void OkCancel(Form form, System.Func<bool> accept)
        {
            var ok = Button(form, "OK", form.ClientSize.Width - 190, form.ClientSize.Height - 35, (s, e) => { if (accept()) form.DialogResult = DialogResult.OK; }, 85);
            var cancel = Button(form, "Cancel", form.ClientSize.Width - 95, form.ClientSize.Height - 35, null, 85);
            cancel.DialogResult = DialogResult.Cancel;
            ok.Anchor = cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            form.AcceptButton = ok;
            form.CancelButton = cancel;
        }

        public static void Dialog(Form form, string title, int width, int height)
        {
            form.Text = title;
            form.ClientSize = new Size(width, height);
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterParent;
            form.MaximizeBox = form.MinimizeBox = false;
            form.ShowInTaskbar = false;
        }
    }
}
