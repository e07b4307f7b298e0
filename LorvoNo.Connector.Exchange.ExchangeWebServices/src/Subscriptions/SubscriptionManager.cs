using System;
using System.Collections.Generic;
using LorvoNo.Connector.Exchange.ExchangeWebServices.Common;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Subscriptions
{
    /// <summary>
    /// Holds one event pump per pump type. Handlers are registered to their pump through the
    /// handler's registrator; Initialize starts every pump; pumps report fatal errors here.
    /// </summary>
    public class SubscriptionManager
    {
        public class FatalErrorEventArgs : EventArgs
        {
            public Exception Exception { get; private set; }

            public FatalErrorEventArgs(Exception exception)
            {
                Exception = exception;
            }
        }

        public event EventHandler<FatalErrorEventArgs> FatalError;

        private readonly ExchangeWebServiceWrapper _service;
        private readonly Dictionary<Type, SubscriptionEventPump> _pumps = new Dictionary<Type, SubscriptionEventPump>();
        private bool _initialized;

        public SubscriptionManager(ExchangeWebServiceWrapper service)
        {
            _service = service;
        }

        /// <summary>
        /// The session wide service
        /// </summary>
        public ExchangeWebServiceWrapper Service { get { return _service; } }

        public bool IsInitialized { get { return _initialized; } }

        /// <summary>
        /// Registers the handler to the pump its registrator names
        /// </summary>
        public void Register(SubscriptionHandler handler)
        {
            lock (_pumps)
            {
                handler.SubscriptionEventPumpRegistrator.Register(this, handler);
            }
        }

        internal TPump GetPump<TPump>() where TPump : SubscriptionEventPump, new()
        {
            SubscriptionEventPump pump;
            if (!_pumps.TryGetValue(typeof(TPump), out pump))
            {
                pump = new TPump();
                _pumps.Add(typeof(TPump), pump);
            }
            return (TPump)pump;
        }

        /// <summary>
        /// Subscribes the registered handlers and starts the pumps
        /// </summary>
        public void Initialize()
        {
            lock (_pumps)
            {
                foreach (var pump in _pumps.Values)
                {
                    pump.Initialize(this);
                }
                _initialized = true;
            }
        }

        public void NotifyFatalError(Exception exception)
        {
            Logger.Log(Logger.Level.Error, "SubscriptionManager", "Fatal error: " + exception);

            var handler = FatalError;
            if (handler != null)
            {
                handler(this, new FatalErrorEventArgs(exception));
            }
        }
    }
}
