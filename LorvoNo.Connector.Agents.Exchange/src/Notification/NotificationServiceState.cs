/*
 * Four notification service states, numbered 0 to 3 in declaration order.
 */
namespace LorvoNo.Connector.Agents.Exchange.Notification
{
    public enum NotificationServiceState
    {
        Initializing,
        Connecting,
        Running,
        Stopped
    }
}
