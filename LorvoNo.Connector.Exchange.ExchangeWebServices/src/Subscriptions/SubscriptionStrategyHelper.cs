namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Subscriptions
{
    /// <summary>
    /// The subscription strategy chosen in the settings (streaming needs Exchange 2010 SP1)
    /// </summary>
    public static class SubscriptionStrategyHelper
    {
        public static bool UseStreamingSubscriptions = false;
    }
}
