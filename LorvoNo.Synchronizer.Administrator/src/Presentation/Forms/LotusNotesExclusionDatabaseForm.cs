using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Forms
{
    /// <summary>
    /// The Domino mail databases (NSF paths) that the synchronizer leaves out.
    /// </summary>
    public class LotusNotesExclusionDatabaseForm : Form
    {
        private readonly ListBox list = new ListBox { Height = 180 };
        private readonly TextBox txtDatabase = new TextBox();

        public LotusNotesExclusionDatabaseForm()
        {
            ControlLayout.Dialog(this, "Excluded mail databases", 420, 270);
            ControlLayout.Add(this, list, 10, 10, 300);
            ControlLayout.Add(this, txtDatabase, 10, 195, 300);
            ControlLayout.Button(this, "Add", 320, 194, (s, e) =>
            {
                string database = txtDatabase.Text.Trim();
                if (database.Length == 0)
                {
                    MessageControl.ShowError("No mail database specified!");
                    return;
                }
                if (!list.Items.Cast<string>().Any(i => string.Compare(i, database, true) == 0))
                {
                    list.Items.Add(database);
                }
                txtDatabase.Clear();
            });
            ControlLayout.Button(this, "Remove", 320, 10, (s, e) =>
            {
                if (list.SelectedIndex >= 0)
                {
                    list.Items.RemoveAt(list.SelectedIndex);
                }
            });
            ControlLayout.OkCancel(this, () => true);
        }

        public List<string> Mailboxes
        {
            get { return list.Items.Cast<string>().ToList(); }
            set
            {
                list.Items.Clear();
                foreach (string mailbox in value ?? new List<string>())
                {
                    list.Items.Add(mailbox);
                }
            }
        }
    }
}
