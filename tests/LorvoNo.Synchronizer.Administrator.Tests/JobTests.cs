/*
 * Tests the administrator program's command-line modes and main window, each run inside Admin.Ui
 * on the object server's window thread. The mode tests call private methods of the Program class
 * through Admin.Call, or start the built program under mono, and then check the tables and dialog
 * texts. The page tests build the configuration control in a plain form through Window and
 * MainWindow. They change and save every user-settings page, then compare State with a second
 * window that loads the saved values from the database.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CalbeNia.Controls.Pages;
using LorvoNo.Connector.Lotus.Notes;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using LorvoNo.Synchronizer.Administrator.Presentation;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration;
using LorvoNo.Synchronizer.Administrator.Presentation.Forms;
using LorvoNo.Synchronizer.Administrator.Presentation.Linking;
using Microsoft.Exchange.WebServices.StandIn;
using Xunit;

namespace LorvoNo.Synchronizer.Administrator.Tests
{
    public class JobTests
    {
        /// <summary>
        /// Looked up by name in the assembly that holds MainForm, so that Admin.Call can reach its
        /// static methods.
        /// </summary>
        static readonly Type Program = typeof(MainForm).Assembly.GetType("LorvoNo.Synchronizer.Administrator.Program");

        public JobTests()
        {
            // Each test starts with an empty message list.
            Dialogs.Take();
        }

        /// <summary>The program started with /CREATESYNCTABLES creates the synchronizer tables (006 through the object server).</summary>
        [Fact]
        public void CreateSyncTablesModeCreatesTheTables()
        {
            Admin.Ui(() =>
            {
                Admin.EnsureSyncTables();
                // Drops the tables first, so the child process has all five to create.
                Assert.True((bool)Admin.Call(Program, "DoDropSyncTablesOld", Admin.Startup()));
                Assert.DoesNotContain(Admin.SyncTables, Admin.TableExists);

                var exe = Path.Combine(Admin.Root, "bin/Debug/Synchronizer Administrator.exe");
                // The path is quoted because the program's file name contains a space.
                var start = new ProcessStartInfo("mono", "\"" + exe + "\" /CREATESYNCTABLES " + string.Join(" ", Admin.Arguments)) { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(exe) };
                using (var process = Process.Start(start))
                {
                    // Polls every half second, for up to a minute, until all five tables exist. It
                    // then kills the child without waiting for it to finish on its own.
                    for (int i = 0; i < 120 && !Admin.SyncTables.All(Admin.TableExists); i++) Thread.Sleep(500);
                    process.Kill();
                }
                Assert.All(Admin.SyncTables, t => Assert.True(Admin.TableExists(t), t));
                Assert.True(Admin.Startup().TestSynchronizerTables(Admin.Startup().CreateDatabaseConnection()));
            });
        }

        /// <summary>/DELETESYNCTABLES: the settings go, and the child drops the tables with its message.</summary>
        [Fact]
        public void DeleteSyncTablesDropsSettingsAndTables()
        {
            Admin.Ui(() =>
            {
                var sc = Admin.Startup();
                var context = Admin.Registered(sc);
                context.UserConfigSystemWide.FollowUpSettings.DaysInPast = 7;
                Assert.True(sc.DeleteAllDatabaseSettings(context.Provider));
                // No userpreference row in the synchronizer's sections may remain.
                Assert.Equal(0, Convert.ToInt32(Admin.Scalar("SELECT COUNT(*) FROM admtest.userpreference WHERE prefsection LIKE 'SO.Synchronizer%'")));

                Assert.True((bool)Admin.Call(Program, "DoDropSyncTablesOld", sc));
                Assert.DoesNotContain(Admin.SyncTables, Admin.TableExists);
                // The drop reports through a message box, whose text Dialogs keeps.
                Assert.Contains("All synchronizer tables are successfully deleted!\r\nPlease re-start the synchronizer administrator.", Dialogs.Take());
                // Restores the tables for the tests that follow.
                Admin.EnsureSyncTables();
            });
        }

        /// <summary>The interactive start's window: the licence-server stand-in refuses, so only Status is shown.</summary>
        [Fact]
        public void MainWindowShowsOnlyStatusWhenNotRegistered()
        {
            Admin.Ui(() =>
            {
                Admin.EnsureSyncTables();
                var sc = Admin.Startup();
                using (var form = new MainForm(sc.CreateDatabaseConnection(), sc))
                {
                    Assert.False(form.Context.Registered);
                    Assert.Equal(new[] { "Status" }, form.Context.PageManager.SelectableControls.Select(p => p.Name));
                    Assert.Equal("Status", form.Context.PageManager.SelectedControl.Name);
                    // The page's control is a SingleGroupControl, and the status control sits
                    // inside it.
                    var status = (StatusConfigurationControl)((SingleGroupControl)form.Context.PageManager.SelectedControl.Control).InnerControl;
                    Assert.StartsWith("Registration: not registered", status.StatusText);
                }
            });
        }

        /// <summary>Register... on the Status page: the licence manager's stand-in registers nothing and returns to the window.</summary>
        [Fact]
        public void RegisterReturnsToTheStatusPageNotRegistered()
        {
            Admin.Ui(() =>
            {
                Admin.EnsureSyncTables();
                var sc = Admin.Startup();
                using (var form = new MainForm(sc.CreateDatabaseConnection(), sc))
                {
                    var status = (StatusConfigurationControl)((SingleGroupControl)form.Context.PageManager.SelectedControl.Control).InnerControl;
                    Dialogs.Take();
                    // The click handler runs with a null sender, since only its effect is checked.
                    Admin.Call(status, "Register_Click", null, EventArgs.Empty);
                    Assert.Equal(new[] { "The licence manager is a stand-in here: nothing is registered." }, Dialogs.Take());
                    Assert.Equal("Status", form.Context.PageManager.SelectedControl.Name);
                    Assert.StartsWith("Registration: not registered", status.StatusText);
                }
            });
        }

        /// <summary>Behind the check: each page loads its section, and a change saved on it is read back from userpreference.</summary>
        [Theory]
        [InlineData("/MAPI")]
        [InlineData("")]
        [InlineData("/RANKED")]
        [InlineData("/LNS")]
        [InlineData("/GC")]
        public void PagesSaveTheirSectionsAndLoadThemBack(string mode)
        {
            Admin.Ui(() =>
            {
                using (var window = Window(mode))
                {
                    var names = window.Pages.Select(p => p.Name).ToList();
                    // Names must be unique, because pages are looked up and keyed by name below.
                    Assert.Equal(names.Count, names.Distinct().Count());
                    Assert.Contains("Technical Settings", names);
                    Assert.Contains("User Synchronization Settings", names);

                    // Only user-selection pages are changed. Each is shown first so that its
                    // section is loaded, then changed and saved. A failed save reports the page
                    // name and the dialog texts.
                    var changed = names.Where(n => window.Pages[n].Control is UserSelectionGroupControl).ToDictionary(n => n, n =>
                    {
                        var page = (UserSelectionGroupControl)window.Show(n);
                        var state = Change(page.InnerControl);
                        Assert.True(page.Save(), n + string.Join("|", Dialogs.Take()));
                        return state;
                    });
                    // A second window loads every section from the database again. Prefixing the
                    // page name makes a failure name its page.
                    using (var again = Window(mode))
                        foreach (var page in changed)
                            Assert.Equal(page.Key + page.Value, page.Key + State(((UserSelectionGroupControl)again.Show(page.Key)).InnerControl));
                }
            });
        }

        /// <summary>The main window's configuration in a mode (/MAPI: Exchange over MAPI, not EWS), shown, behind the check.</summary>
        internal static MainWindow Window(string mode)
        {
            // /MAPI is not a program argument. It runs with no extra argument and EwsMode off,
            // while every other mode runs with EwsMode on.
            var sc = Admin.Startup(mode == "/MAPI" ? "" : mode);
            sc.EwsMode = mode != "/MAPI";
            return new MainWindow(Admin.Registered(sc));
        }

        internal class MainWindow : IDisposable
        {
            /// <summary>
            /// A sized form, so that the controls are laid out as they are in the program.
            /// </summary>
            readonly Form form = new Form { Size = new System.Drawing.Size(800, 600) };
            public readonly SynchronizerContext Context;

            public MainWindow(SynchronizerContext context)
            {
                Context = context;
                form.Controls.Add(new MainConfigurationControl(context) { Dock = DockStyle.Fill });
                // Showing the form and pumping messages lets the control create its handles and
                // run its loading before the tests read it.
                form.Show();
                Application.DoEvents();
            }

            public PagesCollection Pages { get { return Context.PageManager.SelectableControls; } }

            /// <summary>Chooses the page as the selector does; returns it loaded.</summary>
            public Control Show(string name)
            {
                // Pumps messages so the page finishes loading before its control is returned.
                Context.PageManager.ActivatePage(name);
                Application.DoEvents();
                return Pages[name].Control;
            }

            public void Dispose() { form.Dispose(); }
        }

        /// <summary>Flips every check box and steps every number field of the page; returns what it shows.</summary>
        static string Change(Control page)
        {
            // Disabled check boxes are left alone but still counted in State.
            foreach (var check in Admin.Find<CheckBox>(page).Where(c => c.Enabled)) check.Checked = !check.Checked;
            // Steps each field by one and wraps at the top: a field at its Maximum of 10 goes back
            // to its Minimum.
            foreach (var number in Admin.Find<NumericUpDown>(page)) number.Value = number.Value < number.Maximum ? number.Value + 1 : number.Minimum;
            // Checking the first unchecked radio button changes the choice on pages that have one.
            var radio = Admin.Find<RadioButton>(page).FirstOrDefault(r => !r.Checked);
            if (radio != null) radio.Checked = true;
            return State(page);
        }

        /// <summary>
        /// Lists check boxes, numbers and radio buttons in Find's order, for example "1,0;5,3;0,1",
        /// so that two pages built alike compare as text.
        /// </summary>
        static string State(Control page)
        {
            return string.Join(",", Admin.Find<CheckBox>(page).Select(c => c.Checked ? "1" : "0"))
                + ";" + string.Join(",", Admin.Find<NumericUpDown>(page).Select(n => n.Value))
                + ";" + string.Join(",", Admin.Find<RadioButton>(page).Select(r => r.Checked ? "1" : "0"));
        }
    }
}
