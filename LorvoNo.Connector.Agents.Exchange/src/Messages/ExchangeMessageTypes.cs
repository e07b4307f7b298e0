/*
 * Internal enum of three message kinds, valued 0, 1 and 2 by declaration order.
 */
namespace LorvoNo.Connector.Agents.Exchange.Messages
{
    internal enum ExchangeMessageTypes
    {
        Appointment,
        Contact,
        Task
    }
}
