/*
 * Checks the rules the Google agent's jobs rest on: that Google is not read when the direction is
 * CRM-only, which malformed messages are rejected and how, and that Google work items waiting in
 * the queue survive an engine restart through the journal file. It reuses JobTests.Start, Utc and
 * Drain, and builds each Rig with the options a rule needs.
 */
using System;
using System.IO;
using System.Linq;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using LorvoNo.Connector.Messages;
using Xunit;

namespace LorvoNo.Connector.Google.Tests
{
    /// <summary>The rules the Google agent's jobs rest on.</summary>
    public class RuleTests
    {
        /// <summary>
        /// Builds a one-hour event starting at JobTests.Start.
        /// </summary>
        static Event Board()
        {
            return new Event { Summary = "Board", Start = new EventDateTime { DateTime = JobTests.Utc(JobTests.Start) }, End = new EventDateTime { DateTime = JobTests.Utc(JobTests.Start.AddHours(1)) } };
        }

        [Fact]
        public void GoogleIsNotReadWhenTheDirectionIsFromTheCrmOnly()
        {
            // With tracking: false, the system-wide direction is set to SixToExternal before the
            // agents are joined.
            using (var rig = new Rig(tracking: false))
            {
                new CalendarService(rig.Auth()).Events.Insert(Board(), "primary").Fetch();
                rig.Google.Synchronize();
                // Requires 1500 ms with nothing sent to the CRM side.
                Assert.Null(rig.Crm.Next(1500));
            }
        }

        [Fact]
        public void MessagesOfAnUnknownUserOrWithoutAGoogleIdAreNotWritten()
        {
            using (var rig = new Rig())
            {
                // The SourceUser is one past the rig user. The test posts through Crm.Post
                // directly because rig.Post would set the rig user's SourceUser on the context.
                var stranger = new CrmContext().Set("SourceUser", (long)rig.User.Id + 1).Set("Subject", "Lunch").Set("Start", JobTests.Start).Set("End", JobTests.Start.AddHours(1));
                Assert.Equal(MessageProcessingResult.Error, rig.Crm.Post(typeof(IAppointmentMessage), MessageAction.Added, stranger));
                // A Modified message without an ExternalId is skipped, while the Removed message
                // on the next line returns Error.
                Assert.Equal(MessageProcessingResult.Skip, rig.Post<IAppointmentMessage>(MessageAction.Modified, new CrmContext().Set("Subject", "Lunch")));
                Assert.Equal(MessageProcessingResult.Error, rig.Post<ITaskMessage>(MessageAction.Removed, new CrmContext()));
                // None of the three messages reached the calendar.
                Assert.Empty(new CalendarService(rig.Auth()).Events.List("primary").Fetch().Items);
            }
        }

        [Fact]
        public void QueuedGoogleWorkItemsSurviveARestartThroughTheJournal()
        {
            // A new journal file for each run, so no queued item is left over from another run.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3");
            // The engine is built but not started, so work items produced by Synchronize stay in
            // the queue.
            using (var rig = new Rig(journal: file, start: false))
            {
                var board = new CalendarService(rig.Auth()).Events.Insert(Board(), "primary").Fetch();
                rig.Google.Synchronize();
                // Nothing is delivered while the engine is stopped.
                Assert.Null(rig.Crm.Next(500));

                // Build stops the old engine and creates a new one on the same journal;
                // RestoreQueue brings back the queued item, and starting the engine delivers it.
                rig.Build();
                var got = JobTests.Drain(rig.Crm, 1).Single();
                Assert.Equal(MessageAction.Modified, got.Item1);
                Assert.Equal(board.Id, GoogleMessageId.GetGoogleId(((IAppointmentMessage)got.Item2).Id.Value.GetValue<IMessageId>()));
                Assert.Equal(rig.User.Id, (int)((IAppointmentMessage)got.Item2).SourceUser.Value.Integer);
            }
            // The journal file is deleted only after Dispose has stopped the engine.
            File.Delete(file);
        }
    }
}
