/*
 * Runs Exchange Web Services requests through one lazily created ExchangeService, which is dropped
 * after any failure so that the next call builds a new one with the supplied factory. Callers pass
 * each request as a delegate: DoOnce tries it once and rethrows on failure, while Do retries it,
 * logging each failure. When delegation is on, the wrapper holds a Mailbox for the given SMTP
 * address, and FolderHelper uses it to aim folder ids at that mailbox.
 */
using Microsoft.Exchange.WebServices.Data;
using System;
using LorvoNo.Connector;

namespace LorvoNo.Exchange.Synchronizer.Converter.Engine.Mapper
{
    public class ExchangeWebServiceWrapper
    {
        public delegate ExchangeService CreateServiceDelegate(ExchangeWebServiceWrapper wrapper);
        public delegate TResult DoServiceRequestDelegate<TResult>(ExchangeService service);
        public delegate void DoServiceRequestNoReturnValueDelegate(ExchangeService service);

        public bool UseDelegation { get; set; }
        public Mailbox Delegation { get; set; }
        public ExchangeWebServiceSession Session { get; set; }

        /// <summary>
        /// Cached service. Null means the next GetService call creates a new one through
        /// _serviceCreator.
        /// </summary>
        protected ExchangeService _service;
        protected ExchangeWebServiceWrapper.CreateServiceDelegate _serviceCreator;
        protected Mailbox _delegation;

        /// <summary>
        /// This is the total number of attempts, not the number of extra retries: the loop runs i =
        /// 0..14 and rethrows after the fifteenth failure.
        /// </summary>
        protected int _retryCount = 15;

        /// <summary>
        /// Delegation is set only when useDelegation is true; otherwise it stays null and
        /// smtpAddress is ignored.
        /// </summary>
        public ExchangeWebServiceWrapper(ExchangeWebServiceSession session, CreateServiceDelegate serviceCreator, bool useDelegation, string smtpAddress)
        {
            this.Session = session;
            _serviceCreator = serviceCreator;
            this.UseDelegation = useDelegation;
            if (this.UseDelegation)
            {
                this.Delegation = new Mailbox(smtpAddress);
            }
        }

        public void Reset()
        {
            _service = null;
        }

        protected ExchangeService GetService()
        {
            if (_service == null)
            {
                // The factory gets this wrapper itself, so it can read Session and the delegation
                // settings.
                _service = _serviceCreator(this);
            }

            return _service;
        }

        public TResult DoOnce<TResult>(DoServiceRequestDelegate<TResult> request)
        {
            try
            {
                return request(GetService());
            }
            catch
            {
                // Clearing the service before rethrowing makes the next request start on a new
                // instance instead of one that may be broken.
                Reset();
                throw;
            }
        }

        public void DoOnce(DoServiceRequestNoReturnValueDelegate request)
        {
            // Adapts a void request to the generic overload by returning a dummy null.
            DoOnce<object>(service =>
            {
                request(service);
                return null;
            });
        }

        public TResult Do<TResult>(DoServiceRequestDelegate<TResult> request)
        {
            for (int i = 0; i < _retryCount; i++)
            {
                try
                {
                    return request(GetService());
                }
                catch (Exception ex)
                {
                    Logger.Log(Logger.Level.Debug, "ExchangWebServiceWrapper", "Do", "Unable to complete request (retry count: " + i + "): " + ex.Message);
                    Logger.Log(Logger.Level.Info, "ExchangeWebServiceWrapper", "Do", ex.ToString());

                    Reset();

                    // With a count of 15, a failure at i = 14 rethrows the original exception.
                    // Earlier failures start the next attempt at once, with no delay.
                    if ((i + 1) == _retryCount)
                    {
                        throw;
                    }
                }
            }

            // Reached only if _retryCount is zero or less, because otherwise each pass either
            // returns or throws on the last attempt.
            throw new InvalidOperationException("Unable to complete Exchange Web Service request!");
        }

        public void Do(DoServiceRequestNoReturnValueDelegate request)
        {
            Do<object>(service =>
            {
                request(service);
                return null;
            });
        }
    }
}
