/*
 * End-to-end tests of the SuperOffice agent's change detection. Each test writes CRM rows and
 * their travel transaction log entries through the provider, runs Agent.Synchronize, and then
 * checks what crm.Next() returns, by its text form (kind, action, id and more) or by its fields.
 * NothingMore asserts that nothing further came.
 */
using System;
using System.Linq;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using Xunit;

namespace LorvoNo.Connector.Agents.SuperOffice.Tests
{
    /// <summary>
    /// Rows written in the CRM become work items at the agent's next change detection (Synchronize).
    /// </summary>
    public class ChangeDetectionTests
    {
        /// <summary>
        /// Computed once when the class loads, two days ahead at 10:00, so expected strings built
        /// from it match the rows written.
        /// </summary>
        private static readonly DateTime Start = DateTime.Today.AddDays(2).AddHours(10);

        [Fact]
        public void AppointmentAndTaskAreSentAddedChangedAndRemoved()
        {
            using (var crm = new Crm())
            {
                var appointment = crm.WriteAppointment(Start);
                var task = crm.WriteAppointment(Start.AddDays(1), type: (short)AppointmentType.Task);
                crm.Agent.Synchronize();
                // The two items are sorted before comparing, so their arrival order does not
                // matter; appointment sorts before task.
                Assert.Equal(new[] { "appointment Added " + appointment.AppointmentId + " " + Start + " ", "task Added " + task.AppointmentId + " " + Start.AddDays(1) + " " },
                    new[] { crm.Next(), crm.Next() }.Select(r => r.ToString()).OrderBy(s => s));
                // The other side's id is kept in the sync tables.
                Assert.Equal(Crm.Ext(appointment.AppointmentId), crm.Scalar("SELECT external_id FROM @syncsoapp WHERE appointment_id = ?", appointment.AppointmentId));
                // Tasks are tracked in syncsotask, appointments in syncsoapp.
                Assert.Equal(Crm.Ext(task.AppointmentId), crm.Scalar("SELECT external_id FROM @syncsotask WHERE appointment_id = ?", task.AppointmentId));

                appointment.DoBy += 3600;
                // Each change writes the row and then its log entry, under the user's id, before
                // Synchronize runs.
                crm.Provider.Catalog.Appointment.Update(appointment);
                crm.Provider.Log.Update(appointment, crm.UserId);
                crm.Agent.Synchronize();
                Assert.Equal("appointment Modified " + appointment.AppointmentId + " " + Start.AddHours(1) + " ", crm.Next().ToString());

                crm.Provider.Catalog.Appointment.Delete(appointment.AppointmentId);
                crm.Provider.Log.Delete(appointment, crm.UserId);
                crm.Agent.Synchronize();
                var removed = crm.Next();
                // Only the prefix up to the id is compared; the rest of the Removed text is not
                // checked.
                Assert.Equal("appointment Removed " + appointment.AppointmentId + " ", removed.ToString().Substring(0, ("appointment Removed " + appointment.AppointmentId + " ").Length));
                crm.NothingMore();
                // After the removal, no syncsoapp row remains for the appointment.
                Assert.Equal(0L, Convert.ToInt64(crm.Scalar("SELECT COUNT(*) FROM @syncsoapp WHERE appointment_id = ?", appointment.AppointmentId)));
            }
        }

        [Fact]
        public void ContactOfASentAppointmentIsSentAddedThenChanged()
        {
            using (var crm = new Crm())
            {
                // A company of the CRM from before (its log row is behind the user's trackers).
                var contact = Contact.GetDefault();
                contact.Name = "Acme";
                contact.AssociateId = crm.UserId;
                crm.Provider.Catalog.Contact.Insert(contact);
                crm.WriteAppointment(Start, contactId: contact.ContactId);
                crm.Agent.Synchronize();
                Assert.Equal("appointment", crm.Next().Kind);

                // The contact comes only on the next Synchronize, after the appointment that
                // refers to it has gone out.
                crm.Agent.Synchronize();
                Assert.Equal("contact Added " + contact.ContactId + "  Acme", crm.Next().ToString());

                contact.Name = "Acme Ltd";
                crm.Provider.Catalog.Contact.Update(contact);
                crm.Provider.Log.Update(contact, crm.UserId);
                crm.Agent.Synchronize();
                Assert.Equal("contact Modified " + contact.ContactId + "  Acme Ltd", crm.Next().ToString());
            }
        }

        [Fact]
        public void AppointmentMovedToAnotherUserIsRemovedForOneAndAddedForTheOther()
        {
            using (var crm = new Crm())
            {
                // A second user with id UserId + 1, whose preferences are read through the same
                // provider.
                var other = new UserConfig(new UserPreferenceProvider(crm.Provider, crm.UserId + 1, false), 0);
                Assert.True(crm.Agent.RegisterUser(other));
                var appointment = crm.WriteAppointment(Start);
                crm.Agent.Synchronize();
                Assert.Equal(crm.UserId, crm.Next().User);

                appointment.AssociateId = other.Id;
                crm.Provider.Catalog.Appointment.Update(appointment);
                // The move is logged under the original user's id.
                crm.Provider.Log.Update(appointment, crm.UserId);
                crm.Agent.Synchronize();
                // The expected string below needs the Added item to sort before the Removed one.
                var sent = new[] { crm.Next(), crm.Next() }.OrderBy(r => r.Action).ToList();
                // Each part joins the action word from the text form with the item's user: the new
                // owner gets Added and the old one Removed.
                Assert.Equal("Added " + other.Id + ", Removed " + crm.UserId, string.Join(", ", sent.Select(r => r.ToString().Split(' ')[1] + " " + r.User)));
                Assert.All(sent, r => Assert.Equal(appointment.AppointmentId, r.Id));

                // The move is reported once.
                crm.Agent.Synchronize();
                crm.NothingMore();
            }
        }

        [Fact]
        public void RowsOutsideTheFollowUpWindowOrTheActivityFilterAreNotSent()
        {
            // The follow-up window reaches 10 days ahead, so the row 20 days out is skipped, while
            // the rows at Start, two days out, stay in.
            using (var crm = new Crm(config => config.FollowUpSettings.DaysInFuture = 10))
            {
                // Only activity index 5 passes, which leaves out the taskIdx 7 row.
                crm.Agent.ActivityFilter = new[] { 5 };
                crm.WriteAppointment(DateTime.Today.AddDays(20), taskIdx: 5);
                crm.WriteAppointment(Start, taskIdx: 7);
                var sent = crm.WriteAppointment(Start, taskIdx: 5);
                crm.Agent.Synchronize();
                Assert.Equal(sent.AppointmentId, crm.Next().Id);
                crm.NothingMore();
            }
        }

        [Fact]
        public void QueuedWorkItemsAreRestoredFromTheJournalAndSent()
        {
            var journal = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".db3");
            int userId, appointmentId;
            using (var crm = new Crm(journal: journal))
            {
                userId = crm.UserId;
                appointmentId = crm.WriteAppointment(Start).AppointmentId;
                // The item this run queues stays in the journal when the first Crm is disposed.
                crm.Agent.Synchronize();
            }

            using (var crm = new Crm(journal: journal, userId: userId))
            {
                // RestoreQueue runs before the queue is read, and Single asserts that exactly one
                // item came back.
                crm.Engine.Queue.RestoreQueue();
                var item = (SuperOfficeWorkItem)crm.Engine.Queue.GetQueuedItems(crm.Agent).Single();
                Assert.Equal(appointmentId + " " + userId, item.AppointmentId + " " + item.UserState.UserId);
                // Starting the engine sends the restored item, which reads back as an Added
                // appointment at Start.
                crm.Engine.Start();
                Assert.Equal("appointment Added " + appointmentId + " " + Start + " ", crm.Next().ToString());
            }
            // The journal is deleted only after the second Crm has been disposed.
            System.IO.File.Delete(journal);
        }
    }
}
