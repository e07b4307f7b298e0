using LorvoNo.Connector.Exchange.Proxy.Common;

namespace LorvoNo.Connector.Agents.Exchange
{
    /// <summary>
    /// Interface to abstract the way item's ID and changeId 
    /// </summary>
    public interface IMessageState
    {
        /// <summary>
        /// Serialized item ID
        /// </summary>
        ExchangeId Id { get; set; }

        /// <summary>
        /// Serialized item changeId
        /// </summary>
        ExchangeChangeId ChangeKey { get; set; }

    }
}
