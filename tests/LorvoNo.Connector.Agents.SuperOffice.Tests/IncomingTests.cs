/*
 * Drives the agent from the incoming side. Each test builds a fixture, posts messages made with
 * Crm.Incoming or with hand-set fields, and checks the result code and the rows in the appointment
 * and sync tables through SQL. Covered are adding, changing, repeating and removing appointments
 * and tasks, recurring series spread over the follow-up window, contact links, and messages
 * outside the window or for an unregistered user. A small daily pattern class supplies the
 * recurrence instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorvoNo.Connector.Messages;
using Xunit;

namespace LorvoNo.Connector.Agents.SuperOffice.Tests
{
    /// <summary>
    /// Messages of the other side, handed to the agent as the router does, change the CRM tables
    /// and the sync tables; the agent's own writes are not sent back.
    /// </summary>
    public class IncomingTests
    {
        /// <summary>
        /// Three days ahead at 09:00 local time, close enough that tests expect rows for it, unlike
        /// the 400-day date used below.
        /// </summary>
        private static readonly DateTime Start = DateTime.Today.AddDays(3).AddHours(9);
        /// <summary>
        /// Joins the user's sync row for an external id to its appointment and text, giving do_by
        /// and the text joined by a space, so one string checks both time and body.
        /// </summary>
        private const string Appointment = "SELECT a.do_by || ' ' || t.text FROM @syncsoapp s JOIN @appointment a ON a.appointment_id = s.appointment_id JOIN @text t ON t.text_id = a.text_id WHERE s.associate_id = ? AND s.external_id = ?";

        [Fact]
        public void AppointmentIsAddedChangedAndDeletedWithItsSyncState()
        {
            using (var crm = new Crm())
            {
                // Adding a1 creates an appointment at Start with the text Lunch and a sync row
                // linking it to the external id.
                Assert.Equal(MessageProcessingResult.Success, crm.Post<IAppointmentMessage>(MessageAction.Added, crm.Incoming("a1", Start, "Lunch")));
                Assert.Equal(SuperOfficeTools.ToUnixTime(Start) + " Lunch", crm.Scalar(Appointment, crm.UserId, "a1"));

                // Modified with the same external id updates that appointment: two hours later,
                // with new text.
                Assert.Equal(MessageProcessingResult.Success, crm.Post<IAppointmentMessage>(MessageAction.Modified, crm.Incoming("a1", Start.AddHours(2), "Dinner")));
                Assert.Equal(SuperOfficeTools.ToUnixTime(Start.AddHours(2)) + " Dinner", crm.Scalar(Appointment, crm.UserId, "a1"));

                // The agent's own writes are in its ignore set: the next change detection sends nothing.
                crm.Agent.Synchronize();
                crm.NothingMore();

                // The same message again has the hash kept in the sync table: it is skipped.
                Assert.Equal(MessageProcessingResult.Skip, crm.Post<IAppointmentMessage>(MessageAction.Modified, crm.Incoming("a1", Start.AddHours(2), "Dinner")));

                // The appointment id is read before removal so both tables can be checked by it
                // afterwards.
                var id = crm.Scalar("SELECT appointment_id FROM @syncsoapp WHERE associate_id = ? AND external_id = ?", crm.UserId, "a1");
                // Only the id matters for removal; start and the empty body are there because
                // Incoming takes them.
                Assert.Equal(MessageProcessingResult.Success, crm.Post<IAppointmentMessage>(MessageAction.Removed, crm.Incoming("a1", Start, "")));
                // Removal deletes the appointment row, and the next line checks that its sync row
                // is gone too.
                Assert.Null(crm.Scalar("SELECT appointment_id FROM @appointment WHERE appointment_id = ?", id));
                Assert.Null(crm.Scalar("SELECT appointment_id FROM @syncsoapp WHERE appointment_id = ?", id));
            }
        }

        [Fact]
        public void RecurringAppointmentBecomesOneAppointmentPerInstanceInTheWindow()
        {
            // The ten-day future setting limits how many instances of the series become rows.
            using (var crm = new Crm(config => config.FollowUpSettings.DaysInFuture = 10))
            {
                // Overrides the IsRecurring value set by Incoming and adds a pattern of 20 daily
                // instances starting at Start.
                var message = crm.Incoming("b1", Start, "Standup")
                    .Set("IsRecurring", true)
                    .Set<IRecurrencePatternIterator>("RecurrencePattern", new Daily(Start, 20));
                Assert.Equal(MessageProcessingResult.Success, crm.Post<IAppointmentMessage>(MessageAction.Added, message));

                // Counts the series' sync rows flagged recurring whose appointment has a nonzero
                // recurrence rule.
                const string Instances = "SELECT COUNT(*) FROM @syncsoapp s JOIN @appointment a ON a.appointment_id = s.appointment_id WHERE s.associate_id = ? AND s.external_id = ? AND s.recurring = 1 AND a.recurrence_rule_id <> 0";
                // Of the 20 instances starting three days ahead, 8 are expected, matching days
                // three to ten from today; the rest lie beyond the window.
                Assert.Equal(8L, Convert.ToInt64(crm.Scalar(Instances, crm.UserId, "b1")));

                // One Removed for the series deletes every instance row.
                Assert.Equal(MessageProcessingResult.Success, crm.Post<IAppointmentMessage>(MessageAction.Removed, crm.Incoming("b1", Start, "")));
                Assert.Equal(0L, Convert.ToInt64(crm.Scalar(Instances, crm.UserId, "b1")));
            }
        }

        [Fact]
        public void InstancesOfASeriesBeforeTheWindowAreKeptWhenTheSeriesChanges()
        {
            // No past days, so anything before today lies before the window.
            using (var crm = new Crm(config => { config.FollowUpSettings.DaysInPast = 0; config.FollowUpSettings.DaysInFuture = 10; }))
            {
                // A factory so the same series can be posted twice as fresh contexts.
                Func<IncomingContext> series = () => crm.Incoming("b2", Start, "Standup")
                    .Set("IsRecurring", true)
                    .Set<IRecurrencePatternIterator>("RecurrencePattern", new Daily(Start, 20));
                Assert.Equal(MessageProcessingResult.Success, crm.Post<IAppointmentMessage>(MessageAction.Added, series()));
                // The lowest appointment id of the series is the instance moved into the past.
                var past = crm.Scalar("SELECT MIN(appointment_id) FROM @syncsoapp WHERE associate_id = ? AND external_id = ?", crm.UserId, "b2");
                // Only the sync row's do_by changes, to 30 days before Start, so that instance
                // counts as before the window while its appointment row is unchanged.
                crm.Scalar("UPDATE @syncsoapp SET do_by = ? WHERE appointment_id = ?", SuperOfficeTools.ToUnixTime(Start.AddDays(-30)), past);

                Assert.Equal(MessageProcessingResult.Success, crm.Post<IAppointmentMessage>(MessageAction.Modified, series()));
                // After the series is modified, the moved instance's appointment row still exists.
                Assert.NotNull(crm.Scalar("SELECT appointment_id FROM @appointment WHERE appointment_id = ?", past));
            }
        }

        [Fact]
        public void TaskIsAddedChangedAndDeletedWithItsSyncState()
        {
            using (var crm = new Crm())
            {
                // Tasks have their own sync table but share the appointment table; the query gives
                // the type and do_by.
                const string Task = "SELECT a.type || ' ' || a.do_by FROM @syncsotask s JOIN @appointment a ON a.appointment_id = s.appointment_id WHERE s.associate_id = ? AND s.external_id = ?";
                Assert.Equal(MessageProcessingResult.Success, crm.Post<ITaskMessage>(MessageAction.Added, crm.Incoming("c1", Start, "Call back")));
                // A task is kept with its date only.
                Assert.Equal("2 " + SuperOfficeTools.ToUnixTime(Start.Date), crm.Scalar(Task, crm.UserId, "c1"));

                // Moving the task one day later moves its stored date by one day too.
                Assert.Equal(MessageProcessingResult.Success, crm.Post<ITaskMessage>(MessageAction.Modified, crm.Incoming("c1", Start.AddDays(1), "Call back")));
                Assert.Equal("2 " + SuperOfficeTools.ToUnixTime(Start.Date.AddDays(1)), crm.Scalar(Task, crm.UserId, "c1"));

                Assert.Equal(MessageProcessingResult.Success, crm.Post<ITaskMessage>(MessageAction.Removed, crm.Incoming("c1", Start, "")));
                // After removal no sync row is found for the external id.
                Assert.Null(crm.Scalar(Task, crm.UserId, "c1"));
            }
        }

        [Fact]
        public void ContactLinkIsAddedAndDeletedButAChangeIsRefused()
        {
            using (var crm = new Crm())
            {
                const string Link = "SELECT contact_id FROM @syncsocontact WHERE associate_id = ? AND external_id = ?";
                // Contact messages here carry only the id, the user and the contact id to link.
                Func<IncomingContext> contact = () => new IncomingContext()
                    .Set("Id", (IMessageId)new MessageId("d1", "d1"))
                    .Set("SourceUser", crm.UserId)
                    .Set("ContactId", 77);
                Assert.Equal(MessageProcessingResult.Success, crm.Post<IContactMessage>(MessageAction.Added, contact()));
                // The link row holds contact id 77 for the external id.
                Assert.Equal(77, crm.Scalar(Link, crm.UserId, "d1"));

                // Modified on a contact link is answered with Error.
                Assert.Equal(MessageProcessingResult.Error, crm.Post<IContactMessage>(MessageAction.Modified, contact()));

                Assert.Equal(MessageProcessingResult.Success, crm.Post<IContactMessage>(MessageAction.Removed, contact()));
                Assert.Null(crm.Scalar(Link, crm.UserId, "d1"));
            }
        }

        [Fact]
        public void MessagesOutsideTheWindowOrForAnUnknownUserChangeNothing()
        {
            using (var crm = new Crm())
            {
                // 400 days ahead is beyond the window: the call still reports Success but leaves
                // no sync row.
                Assert.Equal(MessageProcessingResult.Success, crm.Post<IAppointmentMessage>(MessageAction.Added, crm.Incoming("e1", DateTime.Today.AddDays(400), "Later")));
                Assert.Null(crm.Scalar("SELECT appointment_id FROM @syncsoapp WHERE associate_id = ? AND external_id = ?", crm.UserId, "e1"));

                // The same kind of message, but from UserId + 1, a user the agent never
                // registered.
                var stranger = crm.Incoming("e2", Start, "Lunch").Set("SourceUser", crm.UserId + 1);
                // That gives Error, and no sync row for the external id exists for any user.
                Assert.Equal(MessageProcessingResult.Error, crm.Post<IAppointmentMessage>(MessageAction.Added, stranger));
                Assert.Null(crm.Scalar("SELECT appointment_id FROM @syncsoapp WHERE external_id = ?", "e2"));
            }
        }

        /// <summary>A daily series of one-hour instances.</summary>
        private class Daily : IRecurrencePatternIterator
        {
            private readonly DateTime first;
            private readonly int count;

            public Daily(DateTime first, int count)
            {
                this.first = first;
                this.count = count;
            }

            /// <summary>
            /// The pattern's bounds are the first start and the first start plus count days, each
            /// converted to UTC.
            /// </summary>
            public DateTime PatternStartDate { get { return first.ToUniversalTime(); } }
            public DateTime PatternEndDate { get { return first.AddDays(count).ToUniversalTime(); } }

            public IEnumerable<IRecurrencePatternInstance> GetInstances(DateTime startUtc, DateTime endUtc)
            {
                // Instances are the first start plus 0 to count-1 days, each one hour long, kept
                // when the start is at or after startUtc and before endUtc.
                return Enumerable.Range(0, count).Select(i => first.AddDays(i)).Where(d => d >= startUtc && d < endUtc)
                    .Select(d => (IRecurrencePatternInstance)new Instance { StartDate = d, EndDate = d.AddHours(1) });
            }
        }

        private class Instance : IRecurrencePatternInstance
        {
            public DateTime StartDate { get; set; }
            public DateTime EndDate { get; set; }
            /// <summary>
            /// UTC values are derived from the stored start and end on every read.
            /// </summary>
            public DateTime StartDateUtc { get { return StartDate.ToUniversalTime(); } }
            public DateTime EndDateUtc { get { return EndDate.ToUniversalTime(); } }
            /// <summary>
            /// No instance is an exception, so Exception is always null.
            /// </summary>
            public bool IsException { get { return false; } }
            public IRecurrenceException Exception { get { return null; } }
        }
    }
}
