using System;
using System.Collections.Generic;
using System.Linq;
using LorvoNo.Connector.Exchange.ExchangeWebServices.Common;
using Microsoft.Exchange.WebServices.Data;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Subscriptions
{
    /// <summary>
    /// A subscription on one folder; raises Changed when its pump delivers events for it.
    /// </summary>
    public abstract class SubscriptionHandler : IDisposable
    {
        protected ExchangeWebServiceWrapper _wrapper;
        protected FolderId _folder;
        protected EventType[] _eventTypes;

        /// <summary>
        /// Raised when items of the folder changed
        /// </summary>
        public event EventHandler Changed;

        public abstract SubscriptionEventPumpRegistrator SubscriptionEventPumpRegistrator { get; }

        /// <summary>
        /// The service of the user that owns the folder
        /// </summary>
        public ExchangeWebServiceWrapper Wrapper { get { return _wrapper; } }

        protected SubscriptionHandler(ExchangeWebServiceWrapper wrapper, FolderId folder, EventType[] eventTypes)
        {
            _wrapper = wrapper;
            _folder = folder;
            _eventTypes = eventTypes;
        }

        public abstract void Subscribe(ExchangeWebServiceWrapper wrapper);

        public abstract void Dispose();

        /// <summary>
        /// Hands the pumped events to the listeners
        /// </summary>
        public void OnEvents(IEnumerable<NotificationEvent> events)
        {
            var handler = Changed;
            if (handler != null && events.Any())
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
