/*
 * Drives administrator forms and pages on the UI thread through Admin.Ui and checks what they
 * show, save and refuse. Dialog forms are shown, their OK handler is invoked through Admin.Call,
 * and Accept collects the resulting DialogResult together with the messages gathered by Dialogs.
 * Page tests open a main window from JobTests.Window, pick a page by its title, change its
 * controls, and read the admtest tables back with Admin.Scalar or Admin.Execute. Each test first
 * makes sure the Servers setup has run and empties the message queue, both in the constructor.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CalbeNia.Controls.Pages;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration;
using LorvoNo.Synchronizer.Administrator.Presentation.Forms;
using LorvoNo.Synchronizer.Administrator.Presentation.Linking;
using Xunit;

namespace LorvoNo.Synchronizer.Administrator.Tests
{
    public class RuleTests
    {
        public RuleTests()
        {
            // Calling the empty Ready forces the Servers static constructor to run, so its stores
            // and environment variables exist before any form is opened.
            Servers.Ready();
            // Drains messages left by an earlier test, so each later Take in this test sees only
            // its own messages.
            Dialogs.Take();
        }

        /// <summary>Presses OK on a shown dialog; returns whether it closed with OK, and the messages it gave.</summary>
        static Tuple<bool, string> Accept(Form form, Action press)
        {
            form.Show();
            press();
            // Lets the form process the window messages raised by the press before DialogResult is
            // read; a refused OK leaves it at something other than OK.
            Application.DoEvents();
            // Messages are joined with '|', so an accepted dialog that showed nothing gives (true,
            // "").
            var result = Tuple.Create(form.DialogResult == DialogResult.OK, string.Join("|", Dialogs.Take()));
            form.Dispose();
            return result;
        }

        [Fact]
        public void ServerDialogsRefuseHarmlessMistakesWithTheirMessage()
        {
            Admin.Ui(() =>
            {
                Func<string, string, Tuple<bool, string>> ews = (url, ranks) =>
                {
                    // Ranks such as "1,3" become a RankMap of {1: true, 3: true}, and null leaves
                    // RankMap null; the form's own Rank is always 1, so any map holding 1 is a
                    // clash.
                    var form = new EwsServerSettingsForm { UserName = "sync", Password = "pw", EwsUrl = url, Rank = 1, RankMap = ranks == null ? null : ranks.Split(',').ToDictionary(int.Parse, _ => true) };
                    return Accept(form, () => Admin.Call(form, "btnOk_Click", null, EventArgs.Empty));
                };
                // An empty URL is refused with its own message before any format check; a relative
                // path is refused as an invalid URL.
                Assert.Equal(Tuple.Create(false, "No EWS services URL specified!"), ews("", null));
                Assert.Equal(Tuple.Create(false, "Exchange web service url: ews/exchange.asmx is not valid!"), ews("ews/exchange.asmx", null));
                // With rank 1 already taken, the valid URL is still refused; with only rank 2
                // taken, the same input is accepted with no message.
                Assert.Equal(Tuple.Create(false, "There is already a server configured with the same rank, please select a different rank."), ews("https://127.0.0.1/EWS/Exchange.asmx", "1"));
                Assert.Equal(Tuple.Create(true, ""), ews("https://127.0.0.1/EWS/Exchange.asmx", "2"));

                Func<string, Tuple<bool, string>> connector = address =>
                {
                    var form = new SOConnectorSettingsForm { ServerAddress = address };
                    // Here OK is pressed by invoking OnClick on the form's AcceptButton rather
                    // than a named handler on the form.
                    return Accept(form, () => Admin.Call(form.AcceptButton, "OnClick", EventArgs.Empty));
                };
                // 99999 lies outside 1-65535, so the address is refused; port 8040 passes.
                Assert.Equal(Tuple.Create(false, "Port: 99999 is not a valid port number (1-65535)!"), connector("http://localhost:99999"));
                Assert.Equal(Tuple.Create(true, ""), connector("http://localhost:8040"));

                var domino = new LotusNotesServerSettingsForm { ServerAddress = "", ServerName = "MAIL/ACME" };
                // The empty address sits between 'address:' and 'is', hence the double space in
                // the expected text.
                Assert.Equal(Tuple.Create(false, "Server address:  is not a valid http or https address!"), Accept(domino, () => Admin.Call(domino.AcceptButton, "OnClick", EventArgs.Empty)));
            });
        }

        /// <summary>030: the selector and the panel share the manager; the page chosen in the selector is the one shown.</summary>
        [Fact]
        public void SelectorChoosesThePageThePanelShows()
        {
            Admin.Ui(() =>
            {
                var manager = new PageManager();
                var one = new Label();
                var two = new Label();
                manager.SelectableControls.Add("One", one);
                manager.SelectableControls.Add("Two", two);
                // Both controls get the same PageManager, which is what ties the combo box to the
                // panel.
                var selector = new PageComboBoxSelector { PageManager = manager };
                var panel = new PagePanel { PageManager = manager };
                using (var form = new Form())
                {
                    form.Controls.Add(selector);
                    form.Controls.Add(panel);
                    form.Show();
                    Application.DoEvents();
                    manager.ActivatePage("One");
                    var combo = Admin.Find<ComboBox>(selector).Single();
                    // The combo lists the pages in the order they were added to
                    // SelectableControls, and it follows the page activated through the manager.
                    Assert.Equal(new object[] { "One", "Two" }, combo.Items.Cast<object>());
                    Assert.Equal("One", combo.SelectedItem);

                    // Choosing in the combo works the other way: the manager selects "Two", the
                    // panel shows it and hides "One", and it becomes the panel's child.
                    combo.SelectedItem = "Two";
                    Application.DoEvents();
                    Assert.Equal("Two", manager.SelectedControl.Name);
                    Assert.True(two.Visible && !one.Visible);
                    Assert.Same(panel, two.Parent);
                }
            });
        }

        /// <summary>A user's own values: saved for the user at his level, shown for him only, and gone after Reset.</summary>
        [Fact]
        public void UserSettingsAreKeptPerUserUntilReset()
        {
            Admin.Ui(() =>
            {
                using (var window = JobTests.Window(""))
                {
                    var page = (UserSelectionGroupControl)window.Show("Follow-up Filter Settings");
                    var users = Admin.Find<ComboBox>(page).First();
                    // The first configured user; choosing it in the page's first combo box
                    // switches the inner control to that user's own values.
                    var ann = window.Context.UserConfigItems[0];
                    users.SelectedItem = ann;
                    // The first NumericUpDown of the inner control is the value stored under
                    // prefkey DaysInPast, as the query below checks.
                    Admin.Find<NumericUpDown>(page.InnerControl).First().Value = 77;
                    Assert.True(page.Save());
                    // The row is looked up under the user's id as owner_id at deflevel 5, not
                    // under owner 0.
                    Assert.Equal(77, Convert.ToInt32(Admin.Scalar("SELECT prefvalue FROM admtest.userpreference WHERE prefsection = ? AND owner_id = ? AND deflevel = 5 AND prefkey = 'DaysInPast'", FollowUpSettings.SectionName, ann.Id)));
                    // The control must also report this user among those with an individual
                    // configuration.
                    Assert.Contains(ann.Id, ((UserBoundConfigurationControl)page.InnerControl).GetIndividualUserConfigurationId());

                    // Reset removes every row of the section for this user, so the count
                    // afterwards is 0.
                    Admin.Find<Button>(page).Single(b => b.Text == "Reset").PerformClick();
                    Assert.Equal(0, Convert.ToInt32(Admin.Scalar("SELECT COUNT(*) FROM admtest.userpreference WHERE prefsection = ? AND owner_id = ?", FollowUpSettings.SectionName, ann.Id)));
                    Assert.False(Admin.Find<ComboBox>((Control)window.Show("Options")).First().Enabled);
                }
            });
        }

        /// <summary>A user without values of his own in a section shows the system-wide ones; one with his own keeps them.</summary>
        [Fact]
        public void UsersWithoutOwnValuesShowTheSystemWideOnes()
        {
            Admin.Ui(() =>
            {
                using (var window = JobTests.Window(""))
                {
                    var ann = window.Context.UserConfigItems[0];
                    var bob = window.Context.UserConfigItems[1];
                    // Removes every per-user row of the section and keeps only owner 0, so the
                    // first user starts with no values of his own.
                    Admin.Execute("DELETE FROM admtest.userpreference WHERE prefsection = ? AND owner_id <> 0", FollowUpSettings.SectionName);
                    // Owner 0 gets the system-wide value 31; only the second user gets an own
                    // value, 29.
                    new FollowUpSettings(new UserPreferenceProvider(window.Context.Provider, 0, false)).DaysInPast = 31;
                    new FollowUpSettings(new UserPreferenceProvider(window.Context.Provider, bob.Id, false)).DaysInPast = 29;
                    var page = (UserSelectionGroupControl)window.Show("Follow-up Filter Settings");
                    var users = Admin.Find<ComboBox>(page).First();
                    // Selecting a user in the combo reloads the inner control, whose first
                    // NumericUpDown then shows the value in effect for that user.
                    Func<UserConfig, decimal> shown = user => { users.SelectedItem = user; return Admin.Find<NumericUpDown>(page.InnerControl).First().Value; };
                    // Expected values are 31 for the first user, taken from owner 0, and 29 for
                    // the second user, taken from his own row.
                    Assert.Equal(new decimal[] { 31, 29 }, new[] { shown(ann), shown(bob) });
                    // Showing the system-wide value must not write a row for the first user.
                    Assert.Equal(0, Convert.ToInt32(Admin.Scalar("SELECT COUNT(*) FROM admtest.userpreference WHERE prefsection = ? AND owner_id = ?", FollowUpSettings.SectionName, ann.Id)));
                }
            });
        }

        /// <summary>Linking by e-mail takes the user's CRM address; unlinking removes his syncusers row.</summary>
        [Fact]
        public void LinkByEmailAndUnlink()
        {
            Admin.Ui(() =>
            {
                // With no syncusers rows, every user row starts unlinked.
                Admin.Execute("DELETE FROM admtest.syncusers");
                using (var window = JobTests.Window("/MAPI"))
                {
                    var system = new LorvoNo.Synchronizer.Administrator.Configuration.Provider.UserPreferenceProvider(window.Context.Provider, 0, false);
                    // Profile "Sync" and an empty password are stored under owner 0 before the
                    // page loads its link points.
                    new TechnicalSettings(system).MailProfile = "Sync";
                    new TechnicalSettings(system).Password = "";
                    var page = (UserSynchronizationSettingsConfigurationControl)((SingleGroupControl)window.Show("User Synchronization Settings")).InnerControl;
                    Assert.True(page.LoadLinkPoints(UserLinkPointProviderSelector.Provider.FullExchange));
                    Admin.Call(page, "LinkByEmail");
                    // Only the first user finds a matching address among the link points, shown as
                    // 'name (address)'; the second user's row stays empty.
                    Assert.Equal(new[] { "Ann Lee (ann@lorvono.test)", "" }, page.Rows.Select(r => r.LinkedTo));
                    page.Save();
                    // Save writes a syncusers row for the first user, found by his id.
                    Assert.NotNull(window.Context.Provider.Catalog.Syncusers.SelectAssociate(window.Context.UserConfigItems[0].Id));

                    // Linking the row to null unlinks it, and the next Save deletes that row.
                    page.Link(page.Rows[0], null);
                    page.Save();
                    Assert.Null(window.Context.Provider.Catalog.Syncusers.SelectAssociate(window.Context.UserConfigItems[0].Id));
                }
            });
        }
    }
}
