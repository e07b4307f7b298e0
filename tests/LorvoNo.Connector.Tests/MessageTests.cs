/*
 * Checks two message helpers: proxies built from a descriptor read each field through the context
 * given to CreateInstance, and MessageHasher yields a fixed-length string that changes whenever an
 * added value changes.
 */
using System;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using Xunit;

namespace LorvoNo.Connector.Tests
{
    public class MessageTests
    {
        [Fact]
        public void ProxyReadsEachFieldFromItsContext()
        {
            var descriptor = MessageDescriptors.GetDescriptor(typeof(IAppointmentMessage));
            var message = (IAppointmentMessage)descriptor.MessageProxy.CreateInstance(new TestContext("Review", "Room 4"));

            Assert.Equal("Review", message.Subject.Value.String);
            Assert.Equal("Room 4", message.Location.Value.String);
            // TestContext registers Location only for a non-null argument, and Body is never
            // registered, so the proxy reports that field as unavailable.
            Assert.False(Field.IsAvailable(message.Body));

            var task = (ITaskMessage)MessageDescriptors.GetDescriptor(typeof(ITaskMessage)).MessageProxy.CreateInstance(new TestContext("Call"));
            Assert.Equal("Call", task.Subject.Value.String);
        }

        [Fact]
        public void HashChangesOnlyWithTheValues()
        {
            // Builds a fresh hasher on each call, so equal inputs must give equal strings and no
            // state carries over between calls.
            Func<string, long, string> hash = (subject, start) =>
            {
                var hasher = new MessageHasher();
                hasher.Add(subject);
                hasher.Add(new DateTime(start));
                return new DataValue(typeof(MessageHasher), hasher).String;
            };

            Assert.Equal(hash("Lunch", 1000), hash("Lunch", 1000));
            Assert.Equal(32, hash("Lunch", 1000).Length);
            Assert.NotEqual(hash("Lunch", 1000), hash("Lunch", 2000));
            Assert.NotEqual(hash("Lunch", 1000), hash("Dinner", 1000));
        }
    }
}
