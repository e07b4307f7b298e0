using System.Collections;
using System.Collections.Generic;
using Microsoft.Exchange.WebServices.Data;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Subscriptions
{
    /// <summary>
    /// The pull subscriptions of one impersonated user or delegated mailbox, polled together
    /// </summary>
    public class PullSubscriptionPool : IEnumerable<PullSubscriptionHandler>
    {
        private readonly List<PullSubscriptionHandler> _handlers = new List<PullSubscriptionHandler>();
        private bool _subscribed;

        public int Count { get { lock (_handlers) return _handlers.Count; } }

        /// <summary>
        /// Adds a handler; once the pool is subscribed, the handler is subscribed at once
        /// </summary>
        public void Add(PullSubscriptionHandler handler)
        {
            lock (_handlers)
            {
                _handlers.Add(handler);
                if (_subscribed)
                    handler.Subscribe(handler.Wrapper);
            }
        }

        public void Subscribe(SubscriptionManager manager)
        {
            lock (_handlers)
            {
                foreach (var handler in _handlers)
                    handler.Subscribe(handler.Wrapper);
                _subscribed = true;
            }
        }

        /// <summary>
        /// Pulls the events of every subscription and hands them to its handler
        /// </summary>
        public void PumpEvents()
        {
            foreach (var handler in ToArray())
            {
                PullSubscription subscription = handler.Subscription;
                if (subscription == null)
                    continue;

                GetEventsResults results = handler.Wrapper.DoOnce(service => subscription.GetEvents());
                handler.OnEvents(results.AllEvents);
            }
        }

        private PullSubscriptionHandler[] ToArray()
        {
            lock (_handlers) return _handlers.ToArray();
        }

        public IEnumerator<PullSubscriptionHandler> GetEnumerator()
        {
            return ((IEnumerable<PullSubscriptionHandler>)ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
