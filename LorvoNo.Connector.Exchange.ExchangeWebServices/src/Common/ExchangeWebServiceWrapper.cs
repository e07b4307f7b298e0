using LorvoNo.Connector.Exchange.Proxy;
using Microsoft.Exchange.WebServices.Data;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices.Common
{
    /// <summary>
    /// Runs web service requests one at a time through a shared sequencer, retries failures, delays
    /// requests while the weighted response time is high, and optionally traces each request.
    /// </summary>
    public class ExchangeWebServiceWrapper : IDisposable
    {
        /// <summary>
        /// The creator receives the wrapper so the new service can be configured from its
        /// delegation and time zone settings.
        /// </summary>
        public delegate ExchangeService CreateServiceDelegate(ExchangeWebServiceWrapper wrapper);
        public delegate TResult DoServiceRequestDelegate<TResult>(ExchangeService service);
        public delegate void DoServiceRequestNoReturnValueDelegate(ExchangeService service);

        /// <summary>
        /// Do we need to use delegation?
        /// </summary>
        public bool UseDelegation { get; set; }

        /// <summary>
        /// If delegation is in use, this is the Microsoft.Exchange.WebServices.Data.Mailbox
        /// to use.
        /// </summary>
        public Microsoft.Exchange.WebServices.Data.Mailbox Delegation { get; set; }

        /// <summary>
        /// If the service is within a session, then this will not be null.
        /// </summary>
        public ExchangeWebServiceSession Session { get; set; }

        /// <summary>
        /// The service time to use
        /// </summary>
        public TimeZoneInfo TimeZone { get; set; }

        /// <summary>
        /// A forced timezone
        /// </summary>
        public TimeZoneInfo ForcedTimeZone { get; set; }

        /// <summary>
        /// The instance of the Exchange Service we're using
        /// </summary>
        protected ExchangeService _service;

        /// <summary>
        /// The request creation delegate
        /// </summary>
        protected CreateServiceDelegate _serviceCreator;

        /// <summary>
        /// The delegation mailbox
        /// </summary>
        protected Mailbox _delegation;

        /// <summary>
        /// The tracer we're using to capture what's going on
        /// </summary>
        protected ExchangeWebServiceTraceListener _tracer;

        /// <summary>
        /// The number of retries for attempting exchange web service requests
        /// </summary>
        protected int _retryCount = 15;

        /// <summary>
        /// A weighted moving average collection of response times gathered for all
        /// request responses.
        /// </summary>
        protected WeightedMovingAverageCollection _responseTimes = new WeightedMovingAverageCollection(20);

        /// <summary>
        /// The SMTP address the wrapper is being used on behalf of
        /// </summary>
        protected string _smtpAddress;

        /// <summary>
        /// The latency weighted average compared to the last response latency taken
        /// </summary>
        protected double _averageResponseTime;

        /// <summary>
        /// The cut off to use when determining to back off requests by a few seconds
        /// due to high latency responses.
        /// </summary>
        protected TimeSpan _backOffLatencyCutOff = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Whether or not to back off requests due to long request response times
        /// </summary>
        protected bool _useBackOffStrategy;

        /// <summary>
        /// Creates a new exchange web service wrapper for the specified session. The wrapper will
        /// delagate the service using the SMTP address/mailbox if it's instructed by the session.
        /// </summary>
        /// <param name="session">The session delegation configuration</param>
        public ExchangeWebServiceWrapper(ExchangeWebServiceSession session, CreateServiceDelegate serviceCreator, bool useDelegation, bool useBackOffStrategy, string smtpAddress)
        {
            this.Session = session;
            this._serviceCreator = serviceCreator;
            this._smtpAddress = smtpAddress;
            this._useBackOffStrategy = useBackOffStrategy;

            this.UseDelegation = useDelegation;
            if (this.UseDelegation)
            {
                // The delegated mailbox is built from smtpAddress only when delegation is
                // requested; otherwise Delegation stays as it is.
                this.Delegation = new Mailbox(smtpAddress);
            }
        }

        /// <summary>
        /// Creates a wrapper referencing the same service but in a forced timezone
        /// </summary>
        /// <returns></returns>
        public ExchangeWebServiceWrapper CreateInTimeZone()
        {
            // With no TimeZone there is nothing to force, so the same instance is returned rather
            // than a clone.
            if (this.TimeZone == null)
            {
                return this; //already a forced timezone
            }

            //create a forced clone in the time zone
            ExchangeWebServiceWrapper clone = (ExchangeWebServiceWrapper)this.MemberwiseClone();
            // MemberwiseClone copies only references, so the clone shares _responseTimes, _tracer,
            // Session and Delegation with this wrapper. _averageResponseTime is copied by value
            // and diverges afterwards. Reset on the clone clears only the clone's _service, so the
            // clone builds its own service.
            clone.ForcedTimeZone = clone.TimeZone;
            clone.Reset();
            return clone;
        }

        /// <summary>
        /// Directs the wrapper to recreate the underlying service.
        /// </summary>
        public void Reset()
        {
            _service = null;
        }

        /// <summary>
        /// Gets the service for Exchange Web Service requests. Consumers should not keep
        /// the service in a field/property for long periods of time, and should only be
        /// kept within a using block as it is IDisposable.
        /// </summary>
        /// <returns>The service.</returns>
        protected ExchangeService GetService()
        {
            // The service is created lazily. _serviceCreator receives this wrapper so it can read
            // UseDelegation, Delegation and the time zone settings.
            if (_service == null)
            {
                _service = _serviceCreator(this);

                // Tracing is decided once, when the service is created. A service built while
                // debugging is off stays untraced until the next Reset.
                if (DebugHelper.IsActive)
                {
                    _service.TraceFlags = TraceFlags.EwsRequest | TraceFlags.EwsResponse;
                    _service.TraceEnabled = true;
                    _tracer = new ExchangeWebServiceTraceListener(this);
                    _service.TraceListener = _tracer;
                }

                ExchangeWebServiceResourceTracker.RegisterWrapperSession();
            }

            return _service;
        }

        /// <summary>
        /// Tries to trace an action that results in the service being used
        /// </summary>
        /// <param name="action">The action to trace</param>
        public void TraceAction(Action action)
        {
            Stopwatch latency = Stopwatch.StartNew();
            Exception error = null;
            try
            {
                action();
            }
            catch (Exception ex)
            {
                error = ex;
                // A bare throw keeps the original stack. The finally block still reports the
                // latency and error.
                throw;
            }
            finally
            {
                TraceResultFinish(latency, error);
            }
        }

        /// <summary>
        /// Tries to trace an action that returns a result and results in the service being used.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="action">The action to trace</param>
        /// <returns>The result</returns>
        public T Trace<T>(Func<T> action)
        {
            T result = default(T);
            TraceAction(() =>
            {
                // The result is captured through the closure. If action throws, the exception
                // propagates and the default value is never returned.
                result = action();
            });
            return result;
        }

        /// <summary>
        /// Called within a trace method when the request is finished being made and
        /// the results need to be finalized.
        /// </summary>
        /// <param name="error">An error that may have occurred.</param>
        protected void TraceResultFinish(Stopwatch latency, Exception error)
        {
            // _tracer is set only for services created while DebugHelper.IsActive, and Reset does
            // not clear it.
            if (_tracer != null)
            {
                IEnumerable<ExchangeWebServiceTraceListener.RequestState> requests = _tracer.GetRequestStates();

                StringBuilder requestBuilder = new StringBuilder();
                foreach (var request in requests)
                {
                    // "NONE" marks a request state that has no recorded response.
                    requestBuilder.AppendFormat("#{0} {1} -> {2} ({3})", request.Id, request.Request, request.Response ?? "NONE", request.Latency.Elapsed);
                }

                DebugHelper.IntrospectMessage("ews.request", new
                {
                    SmtpAddress = _smtpAddress,
                    TimeStamp = DateTime.UtcNow,
                    RequestLatency = latency.ElapsedMilliseconds,
                    RequestError = error,
                    RequestDump = requestBuilder.ToString(),
                    HttpResponseLatencies = requests.Select(s => s.Latency.ElapsedMilliseconds).ToArray()
                });
            }
        }


        /// <summary>
        /// Called before a request is made, and if the last response latency up to this
        /// point meets a certain threshold, the request will be delayed/backed off a few
        /// seconds.
        /// </summary>
        protected void BackOffRequestOnHighLatency()
        {
            if (_useBackOffStrategy)
            {
                // The average covers earlier requests only. The first request is never delayed,
                // since the average starts at zero.
                double latency = _averageResponseTime;

                //check for high latency cut off
                if (latency >= _backOffLatencyCutOff.TotalMilliseconds)
                {
                    // The delay is half the weighted average, capped at 30 seconds. For example,
                    // an average of 8000 ms gives a 4 s sleep, and an average of 80000 ms is
                    // capped at 30 s. The cut-off is 5000 ms, so the shortest delay ever taken is
                    // 2.5 s.
                    TimeSpan backOffDuration = TimeSpan.FromMilliseconds(Math.Min(latency / 2, TimeSpan.FromSeconds(30).TotalMilliseconds));
                    Logger.Log(Logger.Level.Warning, "BackOffRequestOnHighLatency", "Delay request for: " + backOffDuration);

                    DebugHelper.IntrospectMessage("ews.delayRequest", new
                    {
                        SmtpAddress = _smtpAddress,
                        TimeStamp = DateTime.UtcNow,
                        ResponseTimeAverage = latency,
                        Delay = backOffDuration
                    });

                    // This sleep runs inside the ExecuteSequenced callback, before the response
                    // timer starts, so the delay never counts toward the measured response time.
                    System.Threading.Thread.Sleep(backOffDuration);
                }
            }
        }

        /// <summary>
        /// Executes a single service request. This request will not be up by retries and
        /// will throw an exception up if it fails.
        /// </summary>
        /// <typeparam name="TResult">The type of the result of the service request</typeparam>
        /// <param name="request">A request to execute which returns a value on a fetched service</param>
        /// <returns>The value of the response</returns>
        public TResult DoOnce<TResult>(DoServiceRequestDelegate<TResult> request)
        {
            try
            {
                TResult result = default(TResult);

                //guarantee only one thread is doing exchange web service action at a time
                ExchangeWebServiceResourceSequencer.ExecuteSequenced(() =>
                {
                    //potential delay on request for back off due to high latency
                    BackOffRequestOnHighLatency();

                    //time for response on this thread
                    Stopwatch timer = Stopwatch.StartNew();

                    //trace request and get result
                    try
                    {
                        result = Trace(() => request(GetService()));
                    }
                    finally
                    {
                        //finally finished and had results
                        timer.Stop();

                        // This runs in finally, so failed requests also feed the average. The time
                        // includes tracing and, after a Reset, creating the service.
                        _responseTimes.Add(timer.ElapsedMilliseconds);
                        _averageResponseTime = _responseTimes.GetWeightedAverage();

                        DebugHelper.IntrospectMessage("ews.responseTime", new
                        {
                            SmtpAddress = _smtpAddress,
                            TimeStamp = DateTime.UtcNow,
                            ResponseTime = timer.ElapsedMilliseconds,
                            ResponseTimeAverage = _averageResponseTime
                        });
                    }
                });

                return result;
            }
            catch (Exception ex)
            {
                //reset service on any kind of error, ensures we can always move forward from failed requests
                Logger.Log(Logger.Level.Warning, "ExchangeWebServiceWrapper", "Do", ex.ToString());
                // Dropping the service makes the next GetService call run _serviceCreator again
                // and register with the resource tracker again. This is how each retry in Do gets
                // a fresh service.
                Reset();
                throw;
            }
        }

        /// <summary>
        /// Executes a single service request. This request will not be tried by retries and will throw
        /// an exception up if it fails.
        /// </summary>
        /// <param name="request">A request to execute that does not return a value and instead sets a value.</param>
        public void DoOnce(DoServiceRequestNoReturnValueDelegate request)
        {
            // The no-result overload wraps the request so it runs the same sequenced, timed and
            // traced path.
            DoOnce<object>(service =>
            {
                request(service);
                return null; //ignore object for return
            });
        }

        /// <summary>
        /// Executes a service request by retrying the request as necessary based on retry count.
        /// </summary>
        /// <typeparam name="TResult">The type of the result of the service request</typeparam>
        /// <param name="request">A request to execute which returns a value on a fetched service</param>
        /// <returns>The value of the response</returns>
        public TResult Do<TResult>(DoServiceRequestDelegate<TResult> request)
        {
            // _retryCount counts total attempts, not retries after the first: 15 means at most 15
            // calls to DoOnce. Attempts follow each other with no pause other than any
            // high-latency back-off.
            for (int attempt = 0; attempt < _retryCount; attempt++)
            {
                try
                {
                    return DoOnce(request);
                }
                catch (Exception)
                {
                    Logger.Log(Logger.Level.Debug, "ExchangWebServiceWrapper", "Do", "Unable to complete request (retry count: " + attempt + ")");

                    // The last failure rethrows the original exception with its stack. Earlier
                    // failures are only logged at Debug, with the zero-based attempt number.
                    if (attempt + 1 == _retryCount)
                    {
                        //last one, throw
                        throw;
                    }
                    else
                    {
                        //retry
                        continue;
                    }
                }
            }

            // Reached only when _retryCount is zero or negative, since every attempt either
            // returns or rethrows on the last one.
            throw new InvalidOperationException("Unable to complete Exchange Web Service request!");
        }

        /// <summary>
        /// Executes a service request by retrying the request as necessary based on retry count.
        /// </summary>
        /// <param name="request">A request to execute that does not return a value and instead sets a value.</param>
        public void Do(DoServiceRequestNoReturnValueDelegate request)
        {
            // The no-result overload wraps the request so it gets the same retry loop.
            Do<object>(service =>
            {
                request(service);
                return null; //ignore object for return
            });
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only a wrapper that currently holds a service deregisters from the resource tracker.
            if (_service != null)
            {
                ExchangeWebServiceResourceTracker.DeregisterWrapperSession();
            }
        }

        #endregion
    }

}
