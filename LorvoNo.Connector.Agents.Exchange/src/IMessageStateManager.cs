using LorvoNo.Connector.Exchange.Proxy.Common;

namespace LorvoNo.Connector.Agents.Exchange
{
    /// <summary>
    /// Interface to abstract the way item's ID and changeId were saved
    /// </summary>
    public interface IMessageStateManager
    {
        /// <summary>
        /// Gets Item ID / Change ID (ExchangeID and ExchnageChange objects) by Exchange Id
        /// </summary>
        /// <param name="id">Exchange ID</param>
        /// <returns><code>null</code> if not exists</returns>
        IMessageState GetMessageState(ExchangeId id);

        /// <summary>
        /// Insert new message state information
        /// </summary>
        IMessageState AddMessageState(ExchangeId id);

        /// <summary>
        /// Remove messense state information for the deleted / promoted (from associated to normal) object
        /// </summary>
        void RemoveMessageState(ExchangeId id);

    }
}
