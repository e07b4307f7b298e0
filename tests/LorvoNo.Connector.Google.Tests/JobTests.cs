/*
 * Drives the Google data agent end to end through a Rig, in two directions. CRM-side changes are
 * posted as work items and then checked by reading the calendar, tasks and contacts with separate
 * Google clients signed in to the same account. Google-side edits are made directly, followed by
 * Synchronize, and checked by draining what the agent sends to the CRM agent. Each test builds and
 * disposes its own Rig with a new account, so no data carries over between tests; the helpers
 * Start, Utc and Drain are also used by RuleTests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Tasks.v1;
using Google.Contacts;
using Google.GData.Client;
using Google.GData.Contacts;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using Xunit;
using GoogleTask = Google.Apis.Tasks.v1.Data.Task;

namespace LorvoNo.Connector.Google.Tests
{
    /// <summary>The Google agent's jobs, through an engine as the synchronizer joins it, on the Google stand-in.</summary>
    public class JobTests
    {
        /// <summary>
        /// Two days ahead at 10:00 local time with no fractional seconds, so it survives Utc's
        /// whole-second format and still compares equal to DateTime.Parse of what Google returns.
        /// </summary>
        internal static readonly DateTime Start = DateTime.Today.AddDays(2).AddHours(10);

        /// <summary>
        /// Converts local time to UTC and formats it with a literal Z and no milliseconds; for
        /// example, 10:00 local on a UTC+2 machine becomes "...T08:00:00Z".
        /// </summary>
        internal static string Utc(DateTime local)
        {
            return local.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
        }

        /// <summary>
        /// Takes exactly count items in arrival order, waiting up to Next's default 5000 ms for
        /// each. It then requires a further 1000 ms with nothing arriving, so a missing message and
        /// an extra one both fail the test; an extra one would be, for example, the agent echoing
        /// its own write.
        /// </summary>
        internal static List<Tuple<MessageAction, IMessage>> Drain(CrmAgent crm, int count)
        {
            var got = new List<Tuple<MessageAction, IMessage>>();
            // The assignment sits inside the condition so the loop stops at count items or at the
            // first timeout, whichever comes first, without taking an item beyond count.
            for (Tuple<MessageAction, IMessage> next; got.Count < count && (next = crm.Next()) != null;) got.Add(next);
            Assert.Equal(count, got.Count);
            Assert.Null(crm.Next(1000));
            return got;
        }

        /// <summary>
        /// Gives null for messages that are not calendar messages, such as contacts, so a Single
        /// predicate can match on subject across mixed message types.
        /// </summary>
        static string Subject(Tuple<MessageAction, IMessage> item)
        {
            var message = item.Item2 as ICalendarMessage;
            return message == null ? null : message.Subject.Value.String;
        }

        /// <summary>
        /// Adds, modifies and removes an appointment, a task and a contact in turn, reading Google
        /// back after each step.
        /// </summary>
        [Fact]
        public void CrmAppointmentTaskAndContactAreWrittenToGoogleAndChangesAndDeletesFollow()
        {
            using (var rig = new Rig())
            {
                var calendar = new CalendarService(rig.Auth());
                var appointment = new CrmContext().Set("Subject", "Lunch").Set("Location", "Cafe").Set("Start", Start).Set("End", Start.AddHours(1));
                Assert.Equal(MessageProcessingResult.Success, rig.Post<IAppointmentMessage>(MessageAction.Added, appointment));
                // GoogleId decodes the ExternalId the agent wrote back into the context during
                // Added; the later Modified and Removed contexts reuse that ExternalId.
                var written = calendar.Events.Get("primary", appointment.GoogleId).Fetch();
                Assert.Equal(new[] { "Lunch", "Cafe" }, new[] { written.Summary, written.Location });
                Assert.Equal(Start, DateTime.Parse(written.Start.DateTime));
                // The Modified context carries only Subject, and the next check expects Location
                // still to be "Cafe", so fields absent from a message must stay unchanged on
                // Google.
                Assert.Equal(MessageProcessingResult.Success, rig.Post<IAppointmentMessage>(MessageAction.Modified, new CrmContext(appointment.ExternalId).Set("Subject", "Dinner")));
                written = calendar.Events.Get("primary", appointment.GoogleId).Fetch();
                Assert.Equal(new[] { "Dinner", "Cafe" }, new[] { written.Summary, written.Location });
                Assert.Equal(MessageProcessingResult.Success, rig.Post<IAppointmentMessage>(MessageAction.Removed, new CrmContext(appointment.ExternalId)));
                // A removed event stays readable by id; only its status shows the removal.
                Assert.Equal("cancelled", calendar.Events.Get("primary", appointment.GoogleId).Fetch().Status);

                var tasks = new TasksService(rig.Auth());
                // The agent is expected to write tasks to the account's first task list, so that
                // list's id is used for every read below.
                string list = tasks.Tasklists.List().Fetch().Items[0].Id;
                var task = new CrmContext().Set("Subject", "Call Bob").Set("Start", Start);
                Assert.Equal(MessageProcessingResult.Success, rig.Post<ITaskMessage>(MessageAction.Added, task));
                GoogleTask writtenTask = tasks.Tasks.Get(list, task.GoogleId).Fetch();
                Assert.Equal(new[] { "Call Bob", "needsAction" }, new[] { writtenTask.Title, writtenTask.Status });
                // Only the date of Due is compared, after converting to UTC.
                Assert.Equal(Start.Date, DateTime.Parse(writtenTask.Due).ToUniversalTime().Date);
                // Start is sent again together with Completed; the status must then read
                // "completed".
                Assert.Equal(MessageProcessingResult.Success, rig.Post<ITaskMessage>(MessageAction.Modified, new CrmContext(task.ExternalId).Set("Subject", "Called Bob").Set("Start", Start).Set("Completed", true)));
                writtenTask = tasks.Tasks.Get(list, task.GoogleId).Fetch();
                Assert.Equal(new[] { "Called Bob", "completed" }, new[] { writtenTask.Title, writtenTask.Status });
                Assert.Equal(MessageProcessingResult.Success, rig.Post<ITaskMessage>(MessageAction.Removed, new CrmContext(task.ExternalId)));
                // A deleted task can still be fetched and carries the Deleted flag.
                Assert.True(tasks.Tasks.Get(list, task.GoogleId).Fetch().Deleted);

                var contacts = new ContactsRequest(rig.Contacts());
                var contact = new CrmContext().Set("FirstName", "Ann").Set("LastName", "Lee").Set("Email1Address", "ann@example.com").Set("CompanyName", "Acme");
                Assert.Equal(MessageProcessingResult.Success, rig.Post<IContactMessage>(MessageAction.Added, contact));
                // For contacts, GoogleId is a full URI, which is passed straight to Retrieve.
                Contact writtenContact = contacts.Retrieve<Contact>(new Uri(contact.GoogleId));
                Assert.Equal(new[] { "Ann", "Lee", "ann@example.com", "Acme" },
                    new[] { writtenContact.Name.GivenName, writtenContact.Name.FamilyName, writtenContact.PrimaryEmail.Address, writtenContact.Organizations[0].Name });
                Assert.Equal(MessageProcessingResult.Success, rig.Post<IContactMessage>(MessageAction.Modified, new CrmContext(contact.ExternalId).Set("FirstName", "Ann").Set("LastName", "Smith")));
                Assert.Equal("Smith", contacts.Retrieve<Contact>(new Uri(contact.GoogleId)).Name.FamilyName);
                Assert.Equal(MessageProcessingResult.Success, rig.Post<IContactMessage>(MessageAction.Removed, new CrmContext(contact.ExternalId)));
                // Unlike events and tasks, a removed contact can no longer be retrieved at all.
                Assert.Throws<GDataRequestException>(() => contacts.Retrieve<Contact>(new Uri(contact.GoogleId)));
            }
        }

        /// <summary>
        /// Items the agent wrote itself must not come back on the next Synchronize, while items
        /// added, changed or deleted directly on Google must.
        /// </summary>
        [Fact]
        public void GoogleChangesSinceTheLastRunBecomeWorkItemsAndTheAgentsOwnWritesAreNotSentBack()
        {
            using (var rig = new Rig())
            {
                var calendar = new CalendarService(rig.Auth());
                var tasks = new TasksService(rig.Auth());
                var contacts = new ContactsRequest(rig.Contacts());
                string list = tasks.Tasklists.List().Fetch().Items[0].Id;
                var own = new CrmContext().Set("Subject", "Own").Set("Start", Start).Set("End", Start.AddHours(1));
                var ownTask = new CrmContext().Set("Subject", "Own task").Set("Start", Start);
                var ownContact = new CrmContext().Set("FirstName", "Ann").Set("LastName", "Lee");
                // These three writes by the agent must not be reported back; a fourth message
                // would make Drain(rig.Crm, 3) fail.
                rig.Post<IAppointmentMessage>(MessageAction.Added, own);
                rig.Post<ITaskMessage>(MessageAction.Added, ownTask);
                rig.Post<IContactMessage>(MessageAction.Added, ownContact);

                // Inserted through a separate client, so the agent sees it as a change made on
                // Google.
                var board = calendar.Events.Insert(new Event { Summary = "Board", Location = "Room 1", Start = new EventDateTime { DateTime = Utc(Start) }, End = new EventDateTime { DateTime = Utc(Start.AddHours(2)) } }, "primary").Fetch();
                var report = tasks.Tasks.Insert(new GoogleTask { Title = "Report", Notes = "Q3", Due = Utc(Start.Date) }, list).Fetch();
                // The agent's own contact is deleted on Google, which must come back as a removal.
                contacts.Delete(contacts.Retrieve<Contact>(new Uri(ownContact.GoogleId)));
                rig.Google.Synchronize();

                // The three messages are the Board event, the Report task and the contact removal.
                var got = Drain(rig.Crm, 3);
                var appointment = (IAppointmentMessage)got.Single(m => m.Item2 is IAppointmentMessage).Item2;
                // An item created on Google arrives as Modified, not Added.
                Assert.Equal(MessageAction.Modified, got.Single(m => m.Item2 is IAppointmentMessage).Item1);
                // The message id decodes back to the Google event id through
                // GoogleMessageId.GetGoogleId.
                Assert.Equal(new[] { "Board", "Room 1", board.Id }, new[] { appointment.Subject.Value.String, appointment.Location.Value.String, GoogleMessageId.GetGoogleId(appointment.Id.Value.GetValue<IMessageId>()) });
                Assert.Equal(new[] { Start, Start.AddHours(2) }, new[] { appointment.Start.Value.DateTime, appointment.End.Value.DateTime });
                // Messages from Google carry the rig user's id as SourceUser.
                Assert.Equal(rig.User.Id, (int)appointment.SourceUser.Value.Integer);
                var task = (ITaskMessage)got.Single(m => m.Item2 is ITaskMessage).Item2;
                Assert.Equal(MessageAction.Modified, got.Single(m => m.Item2 is ITaskMessage).Item1);
                Assert.Equal(new[] { "Report", "Q3" }, new[] { task.Subject.Value.String, task.Body.Value.String });
                var contact = got.Single(m => m.Item2 is IContactMessage);
                Assert.Equal(MessageAction.Removed, contact.Item1);
                Assert.Equal(ownContact.GoogleId, GoogleMessageId.GetGoogleId(((IContactMessage)contact.Item2).Id.Value.GetValue<IMessageId>()));

                // Changed and deleted since that run; a change to the agent's own item made later on Google comes back.
                System.Threading.Thread.Sleep(1100);
                var ownEvent = calendar.Events.Get("primary", own.GoogleId).Fetch();
                ownEvent.Summary = "Own, moved on Google";
                calendar.Events.Update(ownEvent, "primary", ownEvent.Id).Fetch();
                // Board was already reported on the previous run; its deletion must now come as
                // Removed.
                calendar.Events.Delete("primary", board.Id).Fetch();
                tasks.Tasks.Delete(list, report.Id).Fetch();
                rig.Google.Synchronize();

                // The three messages this time are the moved own event (Modified), Board (Removed)
                // and Report (Removed).
                got = Drain(rig.Crm, 3);
                Assert.Equal(MessageAction.Modified, got.Single(m => Subject(m) == "Own, moved on Google").Item1);
                // The Removed message for Board still carries its subject, which is what this
                // lookup relies on.
                Assert.Equal(MessageAction.Removed, got.Single(m => Subject(m) == "Board").Item1);
                Assert.Equal(MessageAction.Removed, got.Single(m => m.Item2 is ITaskMessage).Item1);
            }
        }

        /// <summary>
        /// A task with no Start that is marked Completed is written as completed, and a later
        /// Google edit of the agent's own task is reported.
        /// </summary>
        [Fact]
        public void ACompletedTaskWithoutADateStaysCompletedAndAGoogleEditBeforeTheNextRunComesBack()
        {
            using (var rig = new Rig())
            {
                var tasks = new TasksService(rig.Auth());
                string list = tasks.Tasklists.List().Fetch().Items[0].Id;
                // No Start is set, so the task has no date.
                var done = new CrmContext().Set("Subject", "Done").Set("Completed", true);
                Assert.Equal(MessageProcessingResult.Success, rig.Post<ITaskMessage>(MessageAction.Added, done));
                Assert.Equal("completed", tasks.Tasks.Get(list, done.GoogleId).Fetch().Status);

                var own = new CrmContext().Set("Subject", "Own task").Set("Start", Start);
                rig.Post<ITaskMessage>(MessageAction.Added, own);
                // Keeps the Google edit at least a whole second later than the agent's own write,
                // the same pause the earlier test makes before its edits.
                System.Threading.Thread.Sleep(1100);
                var edited = tasks.Tasks.Get(list, own.GoogleId).Fetch();
                edited.Title = "Own task, edited on Google";
                tasks.Tasks.Update(edited, list, edited.Id).Fetch();
                rig.Google.Synchronize();
                // Exactly one message is expected: the edited task, not the "Done" task or the
                // original add.
                Assert.Equal("Own task, edited on Google", Subject(Drain(rig.Crm, 1).Single()));
            }
        }

        /// <summary>
        /// A daily series of three with its second occurrence moved must arrive as three separate
        /// instance messages.
        /// </summary>
        [Fact]
        public void RecurringEventWithOneMovedOccurrenceComesAsInstancesWithTheMovedTime()
        {
            using (var rig = new Rig())
            {
                var calendar = new CalendarService(rig.Auth());
                // The series has three daily occurrences starting at Start, each 15 minutes long.
                var master = calendar.Events.Insert(new Event { Summary = "Standup", Start = new EventDateTime { DateTime = Utc(Start) }, End = new EventDateTime { DateTime = Utc(Start.AddMinutes(15)) }, Recurrence = new List<string> { "RRULE:FREQ=DAILY;COUNT=3" } }, "primary").Fetch();
                var request = calendar.Events.List("primary");
                // SingleEvents expands the series into its instances, so each occurrence can be
                // fetched and edited on its own.
                request.SingleEvents = true;
                // The starts are all in Utc's fixed format, so ordering them as strings is the
                // same as ordering them by time; ElementAt(1) is the second day.
                var second = request.Fetch().Items.Where(e => e.RecurringEventId == master.Id).OrderBy(e => e.Start.DateTime).ElementAt(1);
                // Moves the second occurrence from 10:00 to 13:00 on the same day.
                second.Start.DateTime = Utc(Start.AddDays(1).AddHours(3));
                second.End.DateTime = Utc(Start.AddDays(1).AddHours(3).AddMinutes(15));
                calendar.Events.Update(second, "primary", second.Id).Fetch();
                rig.Google.Synchronize();

                // One message per occurrence, sorted by start so their positions match the
                // expected times.
                var got = Drain(rig.Crm, 3).Select(m => (IAppointmentMessage)m.Item2).OrderBy(m => m.Start.Value.DateTime).ToList();
                // The expected starts are Start, Start plus one day and three hours (the moved
                // one), and Start plus two days.
                Assert.Equal(new[] { Start, Start.AddDays(1).AddHours(3), Start.AddDays(2) }, got.Select(m => m.Start.Value.DateTime));
                // Each message is flagged as an expanded instance and not as a recurring master.
                Assert.All(got, m => Assert.True(m.IsExpandedRecurringInstance.Value.Bool && !m.IsRecurring.Value.Bool));
                // All three share an identifier built from the master event's id.
                Assert.All(got, m => Assert.Equal(new MessageIdByteCollection(GoogleMessageId.GetExtendedKey(master.Id)).ToString(), m.ExpandedRecurrenceIdentifier.Value.String));
                // The moved occurrence keeps its own Google id as its message id.
                Assert.Equal(second.Id, GoogleMessageId.GetGoogleId(got[1].Id.Value.GetValue<IMessageId>()));
            }
        }

        /// <summary>
        /// A refused access token makes one message fail, and the agent signs in again for the next
        /// message.
        /// </summary>
        [Fact]
        public void UnauthorizedAnswerFailsTheMessageAndSignsInAgainForTheNext()
        {
            using (var rig = new Rig())
            {
                // The stand-in refuses the access tokens issued so far, as Google does once it revokes them.
                File.WriteAllText(Path.Combine(Rig.Store, rig.Account, "revoked"), DateTime.UtcNow.Ticks.ToString());
                var appointment = new CrmContext().Set("Subject", "Lunch").Set("Start", Start).Set("End", Start.AddHours(1));
                // The failed add returns Error and leaves ExternalId unset on the context.
                Assert.Equal(MessageProcessingResult.Error, rig.Post<IAppointmentMessage>(MessageAction.Added, appointment));
                Assert.Null(appointment.ExternalId);

                // Posting the same context again succeeds, which shows that the agent obtained a
                // new sign-in.
                Assert.Equal(MessageProcessingResult.Success, rig.Post<IAppointmentMessage>(MessageAction.Added, appointment));
                Assert.Equal("Lunch", new CalendarService(rig.Auth()).Events.Get("primary", appointment.GoogleId).Fetch().Summary);
            }
        }
    }
}
