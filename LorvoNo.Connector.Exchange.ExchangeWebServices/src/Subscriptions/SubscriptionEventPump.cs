namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Subscriptions
{
    /// <summary>
    /// Delivers the events of the handlers registered to it
    /// </summary>
    public abstract class SubscriptionEventPump
    {
        public abstract void Initialize(SubscriptionManager manager);
    }

    public abstract class SubscriptionEventPump<THandler> : SubscriptionEventPump where THandler : SubscriptionHandler
    {
        public abstract void Register(THandler handler);
    }

    /// <summary>
    /// Registers a handler to the manager's pump of the handler's kind
    /// </summary>
    public abstract class SubscriptionEventPumpRegistrator
    {
        public abstract void Register(SubscriptionManager manager, SubscriptionHandler handler);
    }

    public class SubscriptionEventPumpRegistrator<THandler, TPump> : SubscriptionEventPumpRegistrator
        where THandler : SubscriptionHandler
        where TPump : SubscriptionEventPump<THandler>, new()
    {
        public override void Register(SubscriptionManager manager, SubscriptionHandler handler)
        {
            manager.GetPump<TPump>().Register((THandler)handler);
        }
    }
}
