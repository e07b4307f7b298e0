using Microsoft.Exchange.WebServices.Data;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Subscriptions
{
    public class PullSubscriptionHandler : SubscriptionHandler
    {
        /// <summary>
        /// A null watermark makes the first subscription start from the current point, not from
        /// earlier events.
        /// </summary>
        private string _watermark;
        private PullSubscription _subscription;

        private ImpersonatedUserId _impersonater;

        /// <summary>
        /// The impersonator
        /// </summary>
        public ImpersonatedUserId Impersonater { get { return _impersonater; } }

        /// <summary>
        /// Returns delegation necessary for pull subscription pool grouping
        /// </summary>
        public Mailbox Delegation { get { return _folder.Mailbox; } }

        /// <summary>
        /// The subscription its pool polls
        /// </summary>
        internal PullSubscription Subscription { get { return _subscription; } }

        /// <summary>
        /// Returns the event pump registrator
        /// </summary>
        public override SubscriptionEventPumpRegistrator SubscriptionEventPumpRegistrator
        {
            get { return new SubscriptionEventPumpRegistrator<PullSubscriptionHandler, PullSubscriptionEventPump>(); }
        }

        /// <summary>
        /// Constructs the handler
        /// </summary>
        /// <param name="wrapper"></param>
        /// <param name="folder"></param>
        /// <param name="eventTypes"></param>
        public PullSubscriptionHandler(Common.ExchangeWebServiceWrapper wrapper, FolderId folder, EventType[] eventTypes, ImpersonatedUserId impersonator) : base(wrapper, folder, eventTypes)
        {
            this._watermark = null;
            this._impersonater = impersonator;
        }

        /// <summary>
        /// Subscribes the handler
        /// </summary>
        /// <param name="wrapper"></param>
        public override void Subscribe(Common.ExchangeWebServiceWrapper wrapper)
        {
            _subscription = wrapper.DoOnce(service =>
            {
                // The timeout is given in minutes: 1440 is 24 hours without a pull before the
                // server drops the subscription.
                return service.SubscribeToPullNotifications(new[] { _folder }, 1440, _watermark, _eventTypes);
            });
        }

        /// <summary>
        /// Unsubscribes once. Clearing the field makes later Dispose calls do nothing.
        /// </summary>
        public override void Dispose()
        {
            if (this._subscription != null)
            {
                this._subscription.Unsubscribe();
                this._subscription = null;
            }
        }
    }
}
