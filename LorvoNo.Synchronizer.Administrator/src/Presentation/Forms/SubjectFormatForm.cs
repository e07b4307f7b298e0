using System.Windows.Forms;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Forms
{
    /// <summary>
    /// Edits the custom external subject line: free text with the fields of the other subject
    /// options, inserted at the cursor by a double click.
    /// </summary>
    public class SubjectFormatForm : Form
    {
        private static readonly string[] Fields = { "<Company>", "<Person>", "<Phone Number>", "<Task Type>", "<First line of App. or Task>", "<250 Characters of App. or Task Text>" };

        private readonly TextBox txtFormat = new TextBox();
        private readonly SynchronizerContext context;

        public SubjectFormatForm(SynchronizerContext context, string subjectFormat)
        {
            this.context = context;
            ControlLayout.Dialog(this, "Subject format", 420, 230);
            ControlLayout.Label(this, "External subject line:", 10, 12);
            ControlLayout.Add(this, txtFormat, 10, 35, 400).Text = subjectFormat ?? string.Empty;
            ControlLayout.Label(this, "Fields (double click to insert):", 10, 65);
            var fields = ControlLayout.Add(this, new ListBox { Height = 100 }, 10, 85, 400);
            fields.Items.AddRange(Fields);
            fields.DoubleClick += (s, e) =>
            {
                if (fields.SelectedItem != null)
                {
                    txtFormat.SelectedText = (string)fields.SelectedItem;
                    txtFormat.Focus();
                }
            };
            ControlLayout.OkCancel(this, () => true);
        }

        public string SubjectFormat
        {
            get { return txtFormat.Text; }
            set { txtFormat.Text = value; }
        }
    }
}
