/*
 * Runs the synchronizer end to end against a Rig and checks the results in the mailbox and the CRM
 * tables. Each test builds a Rig, picks a mode (Ews, Mapi, Google or none) and starts a manager.
 * It then writes on one side and polls the other with Rig.Until until the change arrives, stopping
 * the manager in a finally block. Items carry rig.Rank in their location or name, which keeps each
 * test's items apart in shared stores. Two tests instead run the program once through
 * Rig.RunProgram and check the texts it returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using LorvoNo.Connector;
using DotNetOpenAuth.OAuth2;
using Google.Apis.Authentication.OAuth2;
using Google.Apis.Authentication.OAuth2.DotNetOpenAuth;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Syncsoapp = LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Syncsoapp;
using LorvoNo.Connector.Exchange.Interface;
using Microsoft.Exchange.WebServices.Data;
using System.Windows.Forms;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using LorvoNo.Synchronizer.Presentation.Forms;
using Xunit;

namespace LorvoNo.Synchronizer.Core.Tests
{
    public class JobTests
    {
        /// <summary>From the start, the program ends at the registration check with its own message.</summary>
        [Fact]
        public void TheProgramEndsAtTheRegistrationCheck()
        {
            // Only the Rig constructor is needed here: no mode is set and no manager is started.
            new Rig();
            // ManualArguments are the same start arguments that the /CONVERTIDS test extends.
            var texts = Rig.RunProgram(Rig.ManualArguments);
            Assert.Contains(texts, text => text.StartsWith("LorvoNo Synchronizer is not registered!"));
        }

        /// <summary>
        /// Behind the registration check, in EWS mode: what is written in the CRM reaches the
        /// user's mailbox, and what is made in the mailbox reaches the CRM and the sync tables;
        /// changes and deletes go both ways, a recurring appointment with an exception too.
        /// </summary>
        [Fact]
        public void EwsModeSynchronizesBothWays()
        {
            var rig = new Rig().Ews();
            // Trace output is captured in log under the name "job", so the listener can be removed
            // by name in finally.
            var log = new StringWriter();
            Trace.Listeners.Add(new TextWriterTraceListener(log, "job"));
            rig.Context.LogLevelSet = true;
            // The Info level lets informational lines reach the log that the "Appointment was
            // recurring" check reads; finally restores Warning.
            Logger.LoggingLevel = Logger.Level.Info;
            var manager = rig.Start();
            try
            {
                // There is one synchronized user, whose external account is the rig's mailbox.
                Assert.Equal(new[] { rig.Mailbox }, manager.Users.Select(u => u.ExternalAccount));
                // Waits for the first completed synchronization before writing anything.
                Rig.Until(() => manager.LastSynchronization.HasValue);
                var mailbox = new ExchangeService(TimeZoneInfo.Utc) { Url = new Uri(Rig.Url), Credentials = new WebCredentials(rig.Mailbox, Rig.Password) };
                // Returns the first calendar item among the first 100 with this location, or null;
                // the deletion waits rely on that null.
                Func<string, Appointment> inMailbox = location => mailbox.FindItems(WellKnownFolderName.Calendar, new ItemView(100)).Items.OfType<Appointment>().FirstOrDefault(a => a.Location == location);
                // Two days ahead at 09:00 UTC.
                DateTime start = DateTime.UtcNow.Date.AddDays(2).AddHours(9);
                string tag = rig.Rank.ToString();

                // CRM to mailbox: an appointment, a task, and the appointment's contact person.
                var person = rig.AddContact("Dahl AS " + tag, "Bob", "Dahl" + tag);
                // As the comment above says, the first argument 1 makes the appointment and 2 the
                // task; both are awaited in the mailbox below, along with the contact person.
                var crm = rig.AddAppointment(1, "Room " + tag, start, person.ContactId, person.PersonId);
                rig.AddAppointment(2, "Desk " + tag, start);
                Rig.Until(() => inMailbox("Room " + tag));
                Rig.Until(() => mailbox.FindItems(WellKnownFolderName.Tasks, new ItemView(100)).Items.OfType<Task>().FirstOrDefault());
                Rig.Until(() => mailbox.FindItems(WellKnownFolderName.Contacts, new ItemView(100)).Items.OfType<Contact>().FirstOrDefault(c => c.Surname == "Dahl" + tag));
                // Exactly one syncsoapp row links this appointment to the rig's associate.
                Assert.Equal(1, rig.Count("syncsoapp WHERE associate_id = ? AND appointment_id = ?", rig.AssociateId, crm.AppointmentId));

                // A change and a delete in the CRM.
                rig.Change(crm, "Room B " + tag);
                // The first wait ends when the mailbox shows the new location; the second ends
                // when the item is gone.
                Rig.Until(() => inMailbox("Room B " + tag));
                rig.Delete(crm);
                Rig.Until(() => inMailbox("Room B " + tag) == null);

                // Mailbox to CRM and the sync tables, then a change and a delete there.
                var made = new Appointment(mailbox) { Subject = "Review", Location = "Hall " + tag, Start = start, End = start.AddHours(1) };
                made.Save(WellKnownFolderName.Calendar);
                // Waits for a syncsoapp row joined to a CRM appointment with this location, both
                // owned by the rig's associate.
                Rig.Until(() => rig.Count("syncsoapp s JOIN crm7.appointment a ON a.appointment_id = s.appointment_id WHERE s.associate_id = ? AND a.associate_id = ? AND a.location = ?", rig.AssociateId, rig.AssociateId, "Hall " + tag) == 1);
                made.Location = "Hall B " + tag;
                // AlwaysOverwrite writes the change over the server copy without a conflict check.
                made.Update(ConflictResolutionMode.AlwaysOverwrite);
                Rig.Until(() => rig.Count("appointment WHERE associate_id = ? AND location = ?", rig.AssociateId, "Hall B " + tag) == 1);
                // A single, non-recurring item must not be logged as recurring after its change.
                Assert.DoesNotContain("Appointment was recurring", log.ToString());
                // HardDelete removes the item for good, and the CRM copy is then expected to go.
                made.Delete(DeleteMode.HardDelete);
                Rig.Until(() => rig.Count("appointment WHERE associate_id = ? AND location = ?", rig.AssociateId, "Hall B " + tag) == 0);

                // A daily series of three with its second occurrence moved.
                var series = new Appointment(mailbox) { Subject = "Standup", Location = "Series " + tag, Start = start, End = start.AddMinutes(30), Recurrence = new Recurrence.DailyPattern(start.Date, 1) { NumberOfOccurrences = 3 } };
                series.Save(WellKnownFolderName.Calendar);
                // Index 2 is the second occurrence; after it is moved, the CRM should hold two
                // rows at "Series" and one at "Moved", one row per occurrence.
                var second = Appointment.BindToOccurrence(mailbox, series.Id, 2, PropertySet.FirstClassProperties);
                second.Location = "Moved " + tag;
                second.Update(ConflictResolutionMode.AlwaysOverwrite);
                Rig.Until(() => rig.Count("appointment WHERE associate_id = ? AND location = ?", rig.AssociateId, "Series " + tag) == 2
                    && rig.Count("appointment WHERE associate_id = ? AND location = ?", rig.AssociateId, "Moved " + tag) == 1);

                // The status window shows the user; closing it stops the synchronizer.
                using (var form = new StatusForm(manager))
                {
                    form.Show();
                    Application.DoEvents();
                    // The form holds a single ListView, whose first item shows the mailbox in its
                    // second column.
                    var users = form.Controls.OfType<ListView>().Single();
                    Assert.Equal(rig.Mailbox, users.Items[0].SubItems[1].Text);
                    form.Close();
                }
                // Closing the form is expected to have stopped the manager; this is checked after
                // the form is disposed.
                Assert.False(manager.Running);
            }
            finally
            {
                // Stopping again here also covers a test that failed before the form was closed.
                manager.Stop();
                Trace.Listeners.Remove("job");
                Logger.LoggingLevel = Logger.Level.Warning;
            }
        }

        /// <summary>
        /// In EWS mode the external subject line is made from the CRM rows as the SuperOffice CRM settings
        /// choose it: company, person, phone and task type by default, for an appointment and a task; then,
        /// with the custom format chosen, the next change brings that subject.
        /// </summary>
        [Fact]
        public void TheExternalSubjectLineFollowsTheCrmSettings()
        {
            var rig = new Rig().Ews();
            string tag = rig.Rank.ToString();
            var person = rig.AddContact("Dahl AS " + tag, "Bob", "Dahl");
            // Adds a phone row for the person with the next phone_id; its value "555 <rank>"
            // appears in the default subject.
            Rig.Scalar("INSERT INTO crm7.phone (phone_id, owner_id, ptype_idx, phone_value) SELECT COALESCE(MAX(phone_id), 0) + 1, ?, 16385, ? FROM crm7.phone", person.PersonId, "555 " + tag);
            // Adds a task type named "Meeting" with the next task_id and returns that id.
            int task = Convert.ToInt32(Rig.Scalar("INSERT INTO crm7.task (task_id, name) SELECT COALESCE(MAX(task_id), 0) + 1, ? FROM crm7.task RETURNING task_id", "Meeting"));
            var manager = rig.Start();
            try
            {
                var mailbox = new ExchangeService(TimeZoneInfo.Utc) { Url = new Uri(Rig.Url), Credentials = new WebCredentials(rig.Mailbox, Rig.Password) };
                DateTime start = DateTime.UtcNow.Date.AddDays(2).AddHours(9);
                var crm = rig.AddAppointment(1, "Room " + tag, start, person.ContactId, person.PersonId, task);
                rig.AddAppointment(2, "Desk " + tag, start, person.ContactId, person.PersonId, task);
                // The default subject is company, person's first and last name, phone and task
                // name joined by spaces; with rank 7 the phone part reads "555 7".
                string subject = "Dahl AS " + tag + " Bob Dahl 555 " + tag + " Meeting";
                Rig.Until(() => mailbox.FindItems(WellKnownFolderName.Calendar, new ItemView(100)).Items.OfType<Appointment>().FirstOrDefault(a => a.Subject == subject));
                // Both the appointment and the task must carry that subject.
                Rig.Until(() => mailbox.FindItems(WellKnownFolderName.Tasks, new ItemView(100)).Items.OfType<Task>().FirstOrDefault(t => t.Subject == subject));

                // The custom format, stored as the settings page stores it: a text row and its id.
                var settings = new UserConfig(new UserPreferenceProvider(rig.Provider, rig.AssociateId, true), rig.AssociateId).SuperOfficeSIXSettings;
                var format = LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Text.GetDefault();
                format.TextValue = "<Task Type>: <Person> (<Company>)";
                // Insert gives the text row its TextId, which then becomes SubjectFormatIndex.
                Assert.True(rig.Provider.Catalog.Text.Insert(format));
                settings.SubjectFormatIndex = format.TextId;
                // Switches the subject choice from SubjectType1 to SubjectType4, together with the
                // format row above.
                settings.SubjectType1 = false;
                settings.SubjectType4 = true;
                // The change makes the appointment synchronize again, now with "<Task Type>:
                // <Person> (<Company>)" filled in as "Meeting: first last (company)".
                rig.Change(crm, "Room B " + tag);
                Rig.Until(() => mailbox.FindItems(WellKnownFolderName.Calendar, new ItemView(100)).Items.OfType<Appointment>().FirstOrDefault(a => a.Subject == "Meeting: Bob Dahl (Dahl AS " + tag + ")"));
            }
            finally
            {
                manager.Stop();
            }
        }

        /// <summary>As the service runs it after its registration check: headless, in EWS mode.</summary>
        [Fact]
        public void AsTheServiceACrmAppointmentReachesTheMailbox()
        {
            var rig = new Rig().Ews();
            // Start(true) is the start used as the service runs it; everything else is as in the
            // EWS tests.
            var manager = rig.Start(true);
            try
            {
                var mailbox = new ExchangeService(TimeZoneInfo.Utc) { Url = new Uri(Rig.Url), Credentials = new WebCredentials(rig.Mailbox, Rig.Password) };
                // One day ahead at 09:00 UTC.
                rig.AddAppointment(1, "Service " + rig.Rank, DateTime.UtcNow.Date.AddDays(1).AddHours(9));
                Rig.Until(() => mailbox.FindItems(WellKnownFolderName.Calendar, new ItemView(100)).Items.OfType<Appointment>().FirstOrDefault(a => a.Location == "Service " + rig.Rank));
            }
            finally
            {
                manager.Stop();
            }
        }

        /// <summary>
        /// Behind the registration check, in MAPI mode: one appointment each way, then a delete each way
        /// with the program still running.
        /// </summary>
        [Fact]
        public void MapiModeSynchronizesAnAppointmentEachWay()
        {
            var rig = new Rig().Mapi();
            var manager = rig.Start();
            try
            {
                // Mapi() leaves EwsMode off.
                Assert.False(rig.Context.EwsMode);
                Rig.Until(() => manager.LastSynchronization.HasValue);
                DateTime start = DateTime.UtcNow.Date.AddDays(2).AddHours(9);
                string tag = rig.Rank.ToString();
                var crm = rig.AddAppointment(1, "Room " + tag, start);

                using (var session = new Backend(false))
                {
                    // Logs on with profile "Sync", opens the default store as root, then opens the
                    // rig's MAPI account store.
                    Assert.True(session.Login("Sync"));
                    Assert.True(session.OpenRootMessageStore(session.GetMessageStores(false).First(s => s.IsDefaultStore).Id, false));
                    using (MessageStore store = session.OpenMessageStore(rig.MapiAccount, false))
                    {
                        EntryId calendar = store.GetSpecialFolderCalendar();
                        // Searches the calendar from a day before start to a day after, opens up
                        // to 100 items as appointments, and returns the first with the location,
                        // or null.
                        Func<string, AppointmentMessage> inStore = location => store.FindMessagesTimespan(calendar, start.AddDays(-1), start.AddDays(1), false).NextMessageBatch(100)
                            .Select(item => store.OpenAppointmentMessage(item.Id)).FirstOrDefault(item => item.GetLocation(false) == location);
                        Rig.Until(() => inStore("Room " + tag));
                        rig.Delete(crm);
                        Rig.Until(() => inStore("Room " + tag) == null);

                        // Made directly in the store for 11:00-12:00 on the same day, two hours
                        // after start.
                        AppointmentMessage made = store.CreateAppointmentMessage(calendar);
                        made.SetSubject("Review");
                        made.SetLocation("Hall " + tag);
                        made.SetStart(start.AddHours(2));
                        made.SetEnd(start.AddHours(3));
                        made.Save();
                        // This wait and the last one pass 90 instead of the default.
                        Rig.Until(() => rig.Count("appointment WHERE associate_id = ? AND location = ?", rig.AssociateId, "Hall " + tag) == 1, 90);
                        // Deletes the store copy while the program runs; the CRM row must then
                        // disappear.
                        Assert.True(store.DeleteMessage(calendar, inStore("Hall " + tag).GetEntryId()));
                    }
                }
                // Awaited after the session is closed; the manager must still be running
                // afterwards.
                Rig.Until(() => rig.Count("appointment WHERE associate_id = ? AND location = ?", rig.AssociateId, "Hall " + tag) == 0, 90);
                Assert.True(manager.Running);
            }
            finally
            {
                manager.Stop();
            }
        }

        /// <summary>
        /// Behind the registration check, the Google domain edition (/GC without /GP): the service account
        /// signs in as the linked account; a CRM appointment reaches its calendar and a change there comes back.
        /// </summary>
        [Fact]
        public void GoogleDomainEditionSynchronizesAnAppointmentEachWay()
        {
            var rig = new Rig("/GC").Google();
            var manager = rig.Start();
            try
            {
                // The manager has one user: the rig's mailbox, matched by UserstoreName.
                Assert.Equal(new[] { rig.Mailbox }, manager.Users.Select(u => u.User.UserstoreName));
                // Reads the account's calendar, with the mailbox address passed as the refresh
                // token.
                var calendar = new CalendarService(new OAuth2Authenticator<NativeApplicationClient>(new NativeApplicationClient(GoogleAuthenticationServer.Description, "id", "secret"),
                    c => { var state = new AuthorizationState(null) { RefreshToken = rig.Mailbox }; c.RefreshToken(state); return state; }));
                string tag = rig.Rank.ToString();
                rig.AddAppointment(1, "Room " + tag, DateTime.UtcNow.Date.AddDays(2).AddHours(9));
                // Items may be null for an empty list, hence the empty-list fallback; Until
                // returns the event it found.
                var written = Rig.Until(() => (calendar.Events.List("primary").Fetch().Items ?? new List<Event>()).FirstOrDefault(e => e.Location == "Room " + tag));

                System.Threading.Thread.Sleep(1100);
                written.Location = "Hall " + tag;
                // Updates the event in the primary calendar; the CRM row must then take the new
                // location, with 60 passed to the wait.
                calendar.Events.Update(written, "primary", written.Id).Fetch();
                Rig.Until(() => rig.Count("appointment WHERE associate_id = ? AND location = ?", rig.AssociateId, "Hall " + tag) == 1, 60);
            }
            finally
            {
                manager.Stop();
            }
        }

        /// <summary>/CONVERTIDS rewrites an old base64 id (Exchange mode) into the hex id and instance id.</summary>
        [Fact]
        public void ConvertIdsRewritesBase64IdsToHex()
        {
            var rig = new Rig();
            // Twenty-four bytes with values 1 to 24, stored base64-encoded as an old ExternalId.
            byte[] id = Enumerable.Range(1, 24).Select(b => (byte)b).ToArray();
            var row = new Syncsoapp { AssociateId = rig.AssociateId, AppointmentId = 1, ExternalId = Convert.ToBase64String(id) };
            Assert.True(rig.Provider.Catalog.Syncsoapp.Insert(row));

            // Runs the program once with /CONVERTIDS added to the manual arguments.
            var texts = Rig.RunProgram(Rig.ManualArguments.Concat(new[] { "/CONVERTIDS" }).ToArray());

            Assert.Contains("Conversion of identifiers completed!", texts);
            var converted = rig.Provider.Catalog.Syncsoapp.SelectAll().Single(r => r.SyncsoappId == row.SyncsoappId);
            // Each byte becomes two hex digits, so 1 to 24 give 01 through 18 (24 = 0x18), 48
            // digits in all; the comparison is upper-case, so the case written does not matter.
            Assert.Equal("0102030405060708090A0B0C0D0E0F101112131415161718", converted.ExternalId.ToUpperInvariant());
            // The instance id is the last four bytes, 21 to 24, which are 15 16 17 18 in hex.
            Assert.Equal("15161718", converted.ExternalInstanceId.ToUpperInvariant());
        }
    }
}
