/*
 * Keeps a process-wide count of live wrapper sessions and pushes each new total to the debug
 * variable ews.activeWrappers. Interlocked updates keep concurrent calls from losing counts, and
 * each register needs a matching deregister.
 */
using System.Threading;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Common
{
    public static class ExchangeWebServiceResourceTracker
    {
        private static int _activeWrapperSessions;

        public static void RegisterWrapperSession()
        {
            DebugHelper.UpdateVariable("ews.activeWrappers", Interlocked.Increment(ref _activeWrapperSessions));
        }

        public static void DeregisterWrapperSession()
        {
            DebugHelper.UpdateVariable("ews.activeWrappers", Interlocked.Decrement(ref _activeWrapperSessions));
        }
    }
}
