/*
 * Drives MainForm's private methods directly, without showing the window. It checks that the form
 * lists the ODBC data sources and the sync users of a database, and how its log keeps lines on
 * screen and in a file. The reflection helpers reach members by their private names, so renaming a
 * field or method in MainForm breaks these tests at run time. The log tests show the order that
 * matters: messages open a log file, CloseLogFile finishes it, and Clear log deletes whichever
 * file the form last had and then forgets its name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Tests;
using Xunit;

namespace LorvoNo.Exchange.Synchronizer.Converter.Tests
{
    /// <summary>The window's own jobs: the data source and associate lists, and the log.</summary>
    public class FormTests : IClassFixture<CrmDatabase>
    {
        static T Get<T>(MainForm form, string field)
        {
            // GetField returns null for an unknown name, which shows up as a
            // NullReferenceException rather than as a clear assertion failure.
            return (T)typeof(MainForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        static void Call(MainForm form, string method, params object[] args)
        {
            typeof(MainForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
        }

        [Fact]
        public void WindowListsTheDataSourcesAndTheSyncUsers()
        {
            var provider = CrmDatabase.Open();
            int associate = CrmDatabase.NewAssociateId();
            // Seeds rows for a fresh associate so the user list contains a known entry, and the
            // finally block removes them even if the form throws.
            JobTests.Seed(provider, associate, 0);
            try
            {
                using (var form = new MainForm())
                {
                    Call(form, "LoadODBCSources");
                    Assert.Contains(CrmDatabase.Dsn, Get<ComboBox>(form, "cmbDSN").Items.Cast<string>());
                    // The data source and credentials are entered before LoadSyncUsers runs, as a
                    // user would enter them before loading the list.
                    Get<ComboBox>(form, "cmbDSN").Text = CrmDatabase.Dsn;
                    Get<TextBox>(form, "txtUserName").Text = CrmDatabase.User;
                    Get<TextBox>(form, "txtPassword").Text = CrmDatabase.Password;
                    Call(form, "LoadSyncUsers");
                    var users = Get<ComboBox>(form, "cmbAssociate");
                    Assert.Equal("User One", users.Items.Cast<Syncusers>().Single(u => u.AssociateId == associate).UserstoreName);
                    Assert.Equal("UserstoreName", users.DisplayMember);
                }
            }
            finally
            {
                JobTests.Empty(provider, associate);
            }
        }

        [Fact]
        public void LogShowsTheLast500LinesAndKeepsAllInItsFileUntilCleared()
        {
            using (var form = new MainForm())
            {
                for (int i = 0; i < 502; i++)
                    Call(form, "LogMessage", "line " + i);
                TextBox box = Get<TextBox>(form, "txtLog");
                Assert.StartsWith("line 2" + Environment.NewLine, box.Text);
                Assert.EndsWith("line 501" + Environment.NewLine, box.Text);
                Call(form, "CloseLogFile", false);
                string file = Get<string>(form, "_logFileName");
                // The file keeps all 502 lines even though the box dropped two of them.
                Assert.Equal(502, File.ReadAllLines(file).Length);
                File.Delete(file);

                // As after Save log: the next message opens a new file, which Clear log deletes
                Call(form, "LogMessage", "after saving");
                file = Get<string>(form, "_logFileName");
                Call(form, "btnClearLog_Click", null, EventArgs.Empty);
                Assert.Equal("", box.Text);
                Assert.False(File.Exists(file));
            }
        }

        [Fact]
        public void ClearLogAfterSaveLogDeletesTheSavedFile()
        {
            using (var form = new MainForm())
            {
                Call(form, "LogMessage", "before clearing");
                Call(form, "CloseLogFile", false); // as Save log does
                string file = Get<string>(form, "_logFileName");
                Call(form, "btnClearLog_Click", null, EventArgs.Empty);
                Assert.False(File.Exists(file));
                Assert.Null(Get<string>(form, "_logFileName"));
            }
        }
    }
}
