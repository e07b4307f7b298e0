using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorvoNo.SuperOffice.Controls
{
    /// <summary>
    /// Small progress window shown while a long step runs on the calling (UI) thread.
    /// </summary>
    public class ProgressBarControl : Form
    {
        private readonly Label statusLabel;
        private readonly ProgressBar progressBar;

        private ProgressBarControl(string text)
        {
            Text = text;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 70);
            statusLabel = new Label { Text = text, AutoEllipsis = true, Location = new Point(10, 10), Size = new Size(340, 18) };
            progressBar = new ProgressBar { Location = new Point(10, 36), Size = new Size(340, 20), Style = ProgressBarStyle.Marquee };
            Controls.Add(statusLabel);
            Controls.Add(progressBar);
        }

        /// <summary>
        /// Opens the window with its first status text.
        /// </summary>
        public static ProgressBarControl Show(string text)
        {
            var form = new ProgressBarControl(text);
            form.Show();
            form.Refresh();
            return form;
        }

        /// <summary>
        /// Shows step <paramref name="index"/> of <paramref name="count"/>; a count below one shows
        /// running progress without steps.
        /// </summary>
        public void SetStatus(int index, int count, string text)
        {
            if (count < 1)
            {
                progressBar.Style = ProgressBarStyle.Marquee;
            }
            else
            {
                progressBar.Style = ProgressBarStyle.Continuous;
                progressBar.Maximum = count;
                progressBar.Value = Math.Max(0, Math.Min(index, count));
            }
            statusLabel.Text = text;
            Refresh();
            Application.DoEvents();
        }
    }
}
