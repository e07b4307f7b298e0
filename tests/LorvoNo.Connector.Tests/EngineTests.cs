/*
 * Tests the engine's queue and router with two TestAgent instances, a and b, joined by one
 * Connection, so an item posted by the source is delivered to the sink. Build creates a fresh
 * engine and can attach a journal file. It initializes and starts the engine only when asked,
 * which lets the restart test fill the queue before any routing. Until polls a condition and Next
 * waits for a delivered subject, so the tests wait on observable effects rather than fixed delays.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using CalbeNia.Journalling;
using Xunit;

namespace LorvoNo.Connector.Tests
{
    public class EngineTests
    {
        private Engine engine;
        /// <summary>
        /// xUnit builds a new class instance per test, so each test starts with fresh agents; the
        /// journal test replaces them to model a restart.
        /// </summary>
        private TestAgent source = new TestAgent("a");
        private TestAgent sink = new TestAgent("b");

        private void Build(string journal = null, bool start = true)
        {
            engine = new Engine();
            if (journal != null)
                engine.Queue.Journal = new JournalManager(journal);
            engine.RegisterAgent(source);
            engine.RegisterAgent(sink);
            // The constructor alone joins the two agents; the instance is not kept.
            new Connection(source, sink);
            if (start)
            {
                engine.Initialize();
                engine.Start();
            }
        }

        private static void Until(Func<bool> condition)
        {
            // Checks up to 100 times with 50 ms sleeps, about five seconds, then asserts once
            // more, so a success on the last check still passes.
            for (var i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(50);
            Assert.True(condition());
        }

        private string Next(TestAgent agent)
        {
            string subject;
            // Blocks up to 5000 ms for the next subject the agent received.
            Assert.True(agent.Received.TryTake(out subject, 5000), "no message arrived");
            return subject;
        }

        [Fact]
        public void PostedItemIsDeliveredToTheOtherAgentAndLeavesTheQueue()
        {
            Build();
            var item = source.Post("Lunch");

            Assert.Equal("Lunch", Next(sink));
            // Removal from the queue can lag delivery, so it is polled.
            Until(() => !engine.FindQueueItems(item).Any());
            // The source itself gets nothing back.
            Assert.Equal(0, source.Received.Count);
        }

        [Fact]
        public void RetryKeepsTheItemAndDeliversItAgainBeforeNewWork()
        {
            Build();
            // A single one-second retry delay; the 1100 ms sleep below waits just past it.
            engine.Queue.RetryTimes = new[] { TimeSpan.FromSeconds(1) };
            var calls = 0;
            // Interlocked keeps the count correct if the handler runs on another thread; the first
            // call returns Retry, every later call Success.
            sink.Handler = message => Interlocked.Increment(ref calls) == 1 ? MessageProcessingResult.Retry : MessageProcessingResult.Success;

            var item = source.Post("Meeting");
            Assert.Equal("Meeting", Next(sink));
            Until(() => item.Status == MessageStatus.Retry);
            Assert.Equal(1, item.NumberOfRetries);
            Assert.Contains(item, engine.FindQueueItems(item));

            // Once due, the item goes before new work when the router next wakes.
            Thread.Sleep(1100);
            // New work wakes the router, which must deliver the due retry first.
            source.Post("Wake");
            Assert.Equal("Meeting", Next(sink));
            Assert.Equal("Wake", Next(sink));
            Until(() => !engine.FindQueueItems(item).Any());
        }

        [Fact]
        public void DropsRemoveTheItemAndRetriesEndAtTheLimit()
        {
            Build();
            // An Error result removes the item without a retry.
            sink.Handler = message => MessageProcessingResult.Error;
            var dropped = source.Post("Dropped");
            Assert.Equal("Dropped", Next(sink));
            Until(() => !engine.FindQueueItems(dropped).Any());

            // With zero retries allowed, a Retry result also removes the item, leaving nothing in
            // Retry or Queued for the source.
            engine.Queue.MaxRetries = 0;
            sink.Handler = message => MessageProcessingResult.Retry;
            var retried = source.Post("Retried");
            Assert.Equal("Retried", Next(sink));
            Until(() => !engine.FindQueueItems(retried).Any());
            Assert.Equal(0, engine.Queue.QueueCountForAgentAndQueue(source, MessageStatus.Retry, MessageStatus.Queued));
        }

        [Fact]
        public void TheRouterOutlivesAFailingPostAndPostsNothingWhileStopped()
        {
            Build();
            // Only Broken throws; the router must drop it and still deliver the next item.
            sink.Handler = message => { if (message.Subject.Value.String == "Broken") throw new InvalidOperationException("down"); return MessageProcessingResult.Success; };
            var broken = source.Post("Broken");
            Until(() => !engine.FindQueueItems(broken).Any());
            source.Post("Next");
            Assert.Equal("Next", Next(sink));

            engine.Stop();
            source.Post("Later");
            string early;
            // Waits 2500 ms; any message arriving while stopped fails the test and is named in the
            // message.
            Assert.False(sink.Received.TryTake(out early, 2500), "a stopped router posted " + early);
            engine.Start();
            // An item posted while stopped stays queued and is delivered after Start.
            Assert.Equal("Later", Next(sink));
        }

        [Fact]
        public void QueuedItemsSurviveARestartThroughTheJournal()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3");
            // Not started, so both posts stay in the queue and its journal.
            Build(file, start: false);
            source.Post("One");
            source.Post("Two");

            // New agent instances with the same names; restored items must point at these, not at
            // the old objects.
            source = new TestAgent("a");
            sink = new TestAgent("b");
            Build(file, start: false);
            engine.Queue.RestoreQueue();

            var restored = engine.Queue.GetQueuedItems(source).Cast<TestWorkItem>().ToList();
            Assert.Equal(new[] { "One", "Two" }, restored.Select(item => item.Subject));
            Assert.All(restored, item => Assert.Same(source, item.Source));
            Assert.All(restored, item => Assert.Equal(MessageAction.Modified, item.Action));

            engine.Initialize();
            engine.Start();
            Assert.Equal("One", Next(sink));
            Assert.Equal("Two", Next(sink));
            // Waits until the queue is empty and the last restored item is gone.
            Until(() => engine.Queue.GetQueuedItems(source).Length == 0 && !engine.FindQueueItems(restored[1]).Any());

            // Delivered items are gone from the journal as well.
            Build(file, start: false);
            engine.Queue.RestoreQueue();
            Assert.Empty(engine.Queue.GetQueuedItems(source));
            File.Delete(file);
        }
    }
}
