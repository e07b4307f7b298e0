using System.Drawing;
using System.Windows.Forms;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls
{
    /// <summary>
    /// A page of the main window: a title with its image above one control that fills the rest.
    /// </summary>
    public class SingleGroupControl : UserControl
    {
        protected readonly Panel header = new Panel { Dock = DockStyle.Top, Height = 40, BackColor = Color.Transparent };

        public Control InnerControl { get; private set; }

        public SingleGroupControl(Control control, string title, Image image)
        {
            InnerControl = control;
            BackColor = Color.White;
            header.Controls.Add(new PictureBox { Image = image, Location = new Point(4, 4), Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.Zoom });
            header.Controls.Add(new Label { Text = title, Font = new Font(Font.FontFamily, 11F, FontStyle.Bold), Location = new Point(42, 10), AutoSize = true });
            control.Dock = DockStyle.Fill;
            Controls.Add(control);
            Controls.Add(header);
        }
    }
}
