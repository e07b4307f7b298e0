using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using LorvoNo.Connector.Exchange.ExchangeWebServices.Common;
using LorvoNo.Connector.Exchange.Proxy.Factory;
using LorvoNo.Connector.Messages;
using Microsoft.Exchange.WebServices.Data;
using Xunit;

namespace LorvoNo.Connector.Agents.Exchange.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test and calls Dispose after it, so each test gets its
    /// own Harness, store and temp folder.
    /// </summary>
    public class ExchangeAgentTests : IDisposable
    {
        private readonly Harness h = new Harness();

        public void Dispose() { h.Dispose(); }

        [Fact]
        public void LogsOnThroughAutodiscoverAndRegistersTheUsersMailbox()
        {
            var discovered = ExchangeProxyFactory.AutoDiscoverExchangeWebServices(Harness.Ann, Harness.Admin, Harness.Password, "");
            Assert.Equal(Harness.Url, discovered.EwsUrl);

            h.Start(discovered.EwsUrl);

            // An account missing from the store cannot be registered and is marked unavailable.
            var nobody = Harness.NewUser("nobody@test.local");
            Assert.False(h.Agent.RegisterUser(nobody));
            Assert.True(nobody.Unavailable);
        }

        [Fact]
        public void MailboxChangesBecomeWorkItemsAtTheNextSynchronize()
        {
            h.Start();
            var mailbox = h.Mailbox();
            var start = DateTime.UtcNow.Date.AddDays(2).AddHours(9);
            var appointment = new Appointment(mailbox) { Subject = "Review", Start = start, End = start.AddHours(1) };
            appointment.Save(WellKnownFolderName.Calendar);
            new Task(mailbox) { Subject = "Call back", StartDate = start }.Save(WellKnownFolderName.Tasks);
            var contact = new Contact(mailbox) { GivenName = "Bob", Surname = "Dahl", CompanyName = "Dahl AS" };
            contact.Save(WellKnownFolderName.Contacts);

            // The three saves come back as three Added messages in no fixed order, so each one is
            // picked out by message type.
            h.Synchronize();
            var added = new[] { h.Crm.Next(), h.Crm.Next(), h.Crm.Next() };
            Assert.All(added, m => Assert.Equal(MessageAction.Added, m.Action));
            Assert.Equal("Review", added.Single(m => m.Type == typeof(IAppointmentMessage))["Subject"]);
            Assert.Equal("Call back", added.Single(m => m.Type == typeof(ITaskMessage))["Subject"]);
            Assert.Equal("Dahl", added.Single(m => m.Type == typeof(IContactMessage))["LastName"]);

            // An overwrite update and a hard delete must show up at the next synchronization as
            // one Modified and one Removed message.
            appointment.Subject = "Review moved";
            appointment.Update(ConflictResolutionMode.AlwaysOverwrite);
            contact.Delete(DeleteMode.HardDelete);
            h.Synchronize();
            var changed = new[] { h.Crm.Next(), h.Crm.Next() };
            Assert.Equal("Review moved", changed.Single(m => m.Action == MessageAction.Modified)["Subject"]);
            Assert.Equal(typeof(IContactMessage), changed.Single(m => m.Action == MessageAction.Removed).Type);
            // No third message may follow within 300 ms, so the unchanged task is not sent again.
            Assert.Null(h.Crm.Next(300));
        }

        [Fact]
        public void CrmMessagesChangeTheMailboxAndAreNotSentBack()
        {
            h.Start();
            var start = DateTime.Now.Date.AddDays(3).AddHours(10);
            var appointment = h.Message<IAppointmentMessage>("Subject", "Lunch", "Location", "Cafe", "Start", start, "End", start.AddHours(1));
            var task = h.Message<ITaskMessage>("Id", 42, "Subject", "Send offer", "Start", start, "End", start);
            var contact = h.Message<IContactMessage>("FirstName", "Eva", "LastName", "Lund");
            // Each posted CRM message creates its item in Ann's mailbox.
            Assert.Equal(MessageProcessingResult.Success, h.Agent.PostMessage(appointment, MessageAction.Added));
            Assert.Equal(MessageProcessingResult.Success, h.Agent.PostMessage(task, MessageAction.Added));
            Assert.Equal(MessageProcessingResult.Success, h.Agent.PostMessage(contact, MessageAction.Added));

            var stored = h.Items<Appointment>(WellKnownFolderName.Calendar).Single();
            // Times are compared in UTC because the message carries local time while the mailbox
            // service works in UTC.
            Assert.Equal(new object[] { "Lunch", "Cafe", start.ToUniversalTime() }, new object[] { stored.Subject, stored.Location, stored.Start.ToUniversalTime() });
            Assert.Equal("Send offer", h.Items<Task>(WellKnownFolderName.Tasks).Single().Subject);
            Assert.Equal("Lund", h.Items<Contact>(WellKnownFolderName.Contacts).Single().Surname);
            h.Synchronize();
            // Items the agent wrote itself produce no messages to the CRM side.
            Assert.Null(h.Crm.Next(500));

            // The appointment message's ExternalId now holds the id the agent wrote into it when
            // it created the item, because CrmContext keeps written values; that id addresses the
            // change and the removals below.
            var moved = h.Message<IAppointmentMessage>("Subject", "Lunch moved", "ExternalId", appointment.ExternalId.Value, "Start", start.AddHours(2), "End", start.AddHours(3));
            Assert.Equal(MessageProcessingResult.Success, h.Agent.PostMessage(moved, MessageAction.Modified));
            Assert.Equal(MessageProcessingResult.Success, h.Agent.PostMessage(h.Message<ITaskMessage>("ExternalId", task.ExternalId.Value), MessageAction.Removed));
            Assert.Equal(MessageProcessingResult.Success, h.Agent.PostMessage(h.Message<IContactMessage>("ExternalId", contact.ExternalId.Value), MessageAction.Removed));

            stored = h.Items<Appointment>(WellKnownFolderName.Calendar).Single();
            Assert.Equal("Lunch moved", stored.Subject);
            Assert.Equal(start.AddHours(2).ToUniversalTime(), stored.Start.ToUniversalTime());
            Assert.Empty(h.Items<Task>(WellKnownFolderName.Tasks));
            Assert.Empty(h.Items<Contact>(WellKnownFolderName.Contacts));
            h.Synchronize();
            Assert.Null(h.Crm.Next(500));
        }

        [Fact]
        public void CrmChangesOfAnOccurrenceBecomeExceptionsOfTheSeries()
        {
            h.Start();
            var start = DateTime.Now.Date.AddDays(1).AddHours(9);
            var series = new Appointment(h.Mailbox()) { Subject = "Standup", Start = start, End = start.AddMinutes(30), Recurrence = new Recurrence.DailyPattern(start.Date, 1) { NumberOfOccurrences = 5 } };
            series.Save(WellKnownFolderName.Calendar);
            // externalId is built from the series' own item id, converted to the connector's
            // Exchange id form.
            var externalId = new MessageId(LorvoNo.Connector.Exchange.ExchangeWebServices.IdConverter.ToExchangeId(series.Id).Identifier, null, null);

            var third = start.AddDays(2);
            // RecurrenceOriginalDate names the third occurrence (start plus two days); its new
            // subject and times must become a modified occurrence, not a change to the series.
            var moved = h.Message<IAppointmentMessage>("Subject", "Standup (late)", "ExternalId", externalId, "RecurrenceOriginalDate", third, "Start", third.AddHours(3), "End", third.AddHours(4));
            Assert.Equal(MessageProcessingResult.Success, h.Agent.PostMessage(moved, MessageAction.Modified));
            // A removal carrying the fourth occurrence's original date deletes only that
            // occurrence.
            var dropped = h.Message<IAppointmentMessage>("ExternalId", externalId, "RecurrenceOriginalDate", start.AddDays(3));
            Assert.Equal(MessageProcessingResult.Success, h.Agent.PostMessage(dropped, MessageAction.Removed));

            // The series is bound again so that it shows the modified and deleted occurrences
            // after the agent's changes.
            series = Appointment.Bind(h.Mailbox(), series.Id, PropertySet.FirstClassProperties);
            var exception = Appointment.Bind(h.Mailbox(), series.ModifiedOccurrences.Single().ItemId, PropertySet.FirstClassProperties);
            Assert.Equal("Standup (late)", exception.Subject);
            Assert.Equal(third.AddHours(3).ToUniversalTime(), exception.Start.ToUniversalTime());
            Assert.Equal(start.AddDays(3).ToUniversalTime(), series.DeletedOccurrences.Single().OriginalStart.ToUniversalTime());
            Assert.Equal("Standup", series.Subject);
        }

        [Fact]
        public void HousekeepingSendsWhatEntersTheWindowAndTheAgentDropsWhatLeftIt()
        {
            // The window runs from five days back to ten days ahead.
            h.Start(Harness.Url, "SO.Synchronizer.FollowUp/DaysInFuture=10", "SO.Synchronizer.FollowUp/DaysInPast=5");
            var mailbox = h.Mailbox();
            // Noon ten days ahead lies inside the window, while "Far ahead" at fifteen days lies
            // outside it.
            var edge = DateTime.Now.Date.AddDays(10).AddHours(12);
            new Appointment(mailbox) { Subject = "Entering", Start = edge, End = edge.AddHours(1) }.Save(WellKnownFolderName.Calendar);
            new Appointment(mailbox) { Subject = "Far ahead", Start = edge.AddDays(5), End = edge.AddDays(5).AddHours(1) }.Save(WellKnownFolderName.Calendar);

            // Housekeeping since a day ago must send only the appointment that entered the window;
            // "Far ahead" stays unsent.
            h.Agent.StartHousekeeping(DateTime.UtcNow.AddDays(-1));
            var sent = h.Crm.Next();
            Assert.Equal("Entering", sent["Subject"]);
            Assert.Equal(MessageAction.Added, sent.Action);
            Assert.Null(h.Crm.Next(300));

            // Six days back is beyond DaysInPast=5, so the agent skips the message and the
            // calendar keeps only the two saved appointments.
            var past = DateTime.Now.Date.AddDays(-6);
            var old = h.Message<IAppointmentMessage>("Subject", "Old", "Start", past, "End", past.AddHours(1));
            Assert.Equal(MessageProcessingResult.Skip, h.Agent.PostMessage(old, MessageAction.Added));
            Assert.Equal(2, h.Items<Appointment>(WellKnownFolderName.Calendar).Count);
        }

        [Fact]
        public void APullSubscriptionNoticeStartsASynchronization()
        {
            // The short period is set before Start; the test never calls Synchronize, so the
            // message must come from the pull notice and may take up to 10 seconds.
            h.Agent.PullTimerPeriod = TimeSpan.FromMilliseconds(500);
            h.Start();
            var start = DateTime.Now.Date.AddDays(1).AddHours(8);
            new Appointment(h.Mailbox()) { Subject = "Noticed", Start = start, End = start.AddHours(1) }.Save(WellKnownFolderName.Calendar);

            var sent = h.Crm.Next(10000);
            Assert.Equal("Noticed", sent["Subject"]);
        }

        [Fact]
        public void ARefusedLogonIsReportedAndAnInvalidSyncStateIsRebuilt()
        {
            Assert.Throws<ServiceRequestException>(() => h.Agent.Login(Harness.Url, Harness.Admin, "wrong", "", false, false, 0, null));
            h.Start();
            var start = DateTime.Now.Date.AddDays(1).AddHours(8);
            new Appointment(h.Mailbox()) { Subject = "Before", Start = start, End = start.AddHours(1) }.Save(WellKnownFolderName.Calendar);
            // The sync state file of Ann's calendar is overwritten with text that is not a valid
            // state.
            var state = LorvoNo.Connector.Exchange.MessagingApi.ChangeSet.IcsChangeSetPathBuilder.BuildStateFileName(h.User.Id, (int)LorvoNo.Connector.Exchange.Proxy.Common.FolderType.Calendar);
            File.WriteAllText(state, "bogus");

            // With an unreadable state the agent must rebuild it: "Before" is not sent and the
            // file content is replaced, and the change that follows is picked up as usual.
            h.Synchronize();
            Assert.Null(h.Crm.Next(300));
            Assert.NotEqual("bogus", File.ReadAllText(state));
            new Appointment(h.Mailbox()) { Subject = "After", Start = start, End = start.AddHours(1) }.Save(WellKnownFolderName.Calendar);
            h.Synchronize();
            Assert.Equal("After", h.Crm.Next()["Subject"]);
        }

        [Fact]
        public void InvalidCertificatesAreAllowedForTheConfiguredServerOnly()
        {
            h.Start();
            // The callback in place after Start is captured and the global is cleared, then the
            // captured callback is called directly.
            var callback = ServicePointManager.ServerCertificateValidationCallback;
            ServicePointManager.ServerCertificateValidationCallback = null;
            // Chain errors are accepted for the configured EWS server and refused for another
            // host, and a certificate without errors passes for any host.
            Assert.True(callback(WebRequest.Create(Harness.Url), null, null, SslPolicyErrors.RemoteCertificateChainErrors));
            Assert.False(callback(WebRequest.Create("https://www.example.com/"), null, null, SslPolicyErrors.RemoteCertificateChainErrors));
            Assert.True(callback(WebRequest.Create("https://www.example.com/"), null, null, SslPolicyErrors.None));
        }

        [Fact]
        public void TheAverageResponseTimeOfEqualTimesIsThatTime()
        {
            var times = new WeightedMovingAverageCollection();
            for (int i = 0; i < 5; i++) times.Add(1000);
            // Five equal samples of 1000 must average 1000 to six decimal places, whatever weights
            // are applied.
            Assert.Equal(1000, times.GetWeightedAverage(), 6);
        }
    }
}
