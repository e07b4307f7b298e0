/*
 * Adapts Logger to ILogger: Log and LogDebug both write at Debug level, and GetOption returns 0
 * for any option name.
 */
namespace LorvoNo.Connector.Exchange.MessagingApi
{
    using Connector.Exchange.Interface;

    public class MessagingApiLogger : ILogger
    {
        void ILogger.Log(string message)
        {
            Logger.Log(Logger.Level.Debug, message);
        }

        void ILogger.LogDebug(string message)
        {
            Logger.Log(Logger.Level.Debug, message);
        }

        int ILogger.GetOption(string name)
        {
            return 0;
        }
    }
}
