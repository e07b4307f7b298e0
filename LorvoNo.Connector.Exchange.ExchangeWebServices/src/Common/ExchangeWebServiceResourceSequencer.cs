/*
 * Runs each action directly, or, when LimitConcurrentRequests is on, under one process-wide
 * semaphore that caps how many actions run at once. The semaphore is built on first limited use
 * from MaxConcurrentRequests, so that value must be set before then; later changes to it do not
 * resize the semaphore.
 */
using System;
using System.Threading;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Common
{
    public static class ExchangeWebServiceResourceSequencer
    {
        private static Lazy<Semaphore> _resourceLock;

        public static int MaxConcurrentRequests;

        public static bool LimitConcurrentRequests = false;

        static ExchangeWebServiceResourceSequencer()
        {
            // PublicationOnly lets racing threads each build a semaphore but publishes just one,
            // so all callers share it.
            _resourceLock = new Lazy<Semaphore>(CreateResourceLock, LazyThreadSafetyMode.PublicationOnly);
        }

        private static Semaphore CreateResourceLock()
        {
            return new Semaphore(MaxConcurrentRequests, MaxConcurrentRequests);
        }

        private static Semaphore GetResourceLock()
        {
            return _resourceLock.Value;
        }

        public static void ExecuteSequenced(Action action)
        {
            if (LimitConcurrentRequests)
            {
                var resourceLock = GetResourceLock();

                try
                {
                    resourceLock.WaitOne();
                    action();
                }
                finally
                {
                    // Release sits in finally so the slot is returned even when the action throws.
                    resourceLock.Release();
                }
            }
            else
            {
                action();
            }
        }
    }
}
