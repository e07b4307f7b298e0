using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Threading;
using CalbeNia.DAL.Interface;

namespace CalbeNia.DAL.Odbc
{
    /// <summary>
    /// Odbc connection pool instance
    /// </summary>
    public class OdbcConnectionPool : IConnectionPool
    {
        #region Subclasses

        /// <summary>
        /// Connection allocator method.
        /// </summary>
        /// <returns>New connection instance.</returns>
        public delegate OdbcConnection AllocateConnectionDelegate();

        #endregion
        #region Private Fields

        /// <summary>
        /// Registered commands list.
        /// </summary>
        private List<OdbcCommandContext> commands = new List<OdbcCommandContext>();
        
        /// <summary>
        /// Connections with registered commands list.
        /// </summary>
        private List<OdbcConnectionContext> connections = new List<OdbcConnectionContext>();
        
        /// <summary>
        /// Connection limit.
        /// </summary>
        private int limit = 8;

        /// <summary>
        /// Connection allocation method.
        /// </summary>
        private AllocateConnectionDelegate allocateConnectionDelegate;
       
        /// <summary>
        /// Set after the first acquisition. After this (collections) cannot be modified.
        /// </summary>
        private volatile bool immutable;
        
        #endregion
        #region Public Properties

        /// <summary>
        /// Gets or sets the connection limit.
        /// </summary>
        public int ConnectionLimit 
        {
            get { return limit; }
            set { limit = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OdbcConnectionPool"/> class.
        /// </summary>
        /// <param name="allocateConnectionDelegate">Connection allocator delegate that is invoked for new connection registration.</param>
        public OdbcConnectionPool(AllocateConnectionDelegate allocateConnectionDelegate)
        {
            this.allocateConnectionDelegate = allocateConnectionDelegate;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Acquires exclusive connection context.
        /// </summary>
        /// <returns>Exclusive context.</returns>
        public IConnectionContext AcquireExclusive()
        {
            // The first acquisition of any kind freezes command registration, which keeps the slot
            // counts of all contexts equal to commands.Count.
            immutable = true;

            OdbcConnection connection = allocateConnectionDelegate();
            if (connection == null)
                return null;

            // Exclusive contexts are not added to the pool list or counted against the limit. They
            // start with a count of zero, and only leases acquire them.
            return new OdbcConnectionContext(connection, commands.Count);
        }

        /// <summary>
        /// Acquires shared available connection context.
        /// </summary>
        /// <param name="timeoutInMilliseconds">Time out in milliseconds to wait.</param>
        /// <returns>Shared context.</returns>
        public IConnectionContext AcquireShared(int timeoutInMilliseconds)
        {
            immutable = true;

            // Runs at most two passes. The first tries immediately; if that fails and the pool is
            // full, it waits for a handle and then tries once more.
            for (int loop = 0; loop < 2; loop++)
            {
                EventWaitHandle[] waitHandles;
                lock (((System.Collections.ICollection)connections).SyncRoot)
                {
                    waitHandles = new EventWaitHandle[connections.Count];

                    int indexWaitAny = 0;
                    foreach (OdbcConnectionContext context in connections)
                        waitHandles[indexWaitAny++] = context.AvailableWaitHandle;

                    if (waitHandles.Length == 0)
                        indexWaitAny = WaitHandle.WaitTimeout;
                    else
                        indexWaitAny = WaitHandle.WaitAny(waitHandles, 0, false);

                    if (waitHandles.Length > 0 && indexWaitAny != WaitHandle.WaitTimeout)
                    {
                        OdbcConnectionContext context = connections[indexWaitAny];
                        
                        context.Acquire();
                        return context;
                    }

                    // The pool grows lazily up to the limit. With the default of 8, the ninth
                    // concurrent request has to wait for a release.
                    if (connections.Count < limit)
                    {
                        OdbcConnection connection = allocateConnectionDelegate();
                        // A failed allocation returns null straight away, with no wait and no
                        // retry.
                        if (connection == null)
                            return null;

                        OdbcConnectionContext context = new OdbcConnectionContext(connection, commands.Count);

                        connections.Add(context);
                        context.Acquire();

                        return context;
                    }
                }

                // The wait happens outside the lock so that releases can proceed. A signal means
                // only that some connection became free, and the second pass competes for it
                // again.
                if (timeoutInMilliseconds == 0 || loop > 0 || waitHandles.Length < 1 || 
                    WaitHandle.WaitAny(waitHandles, timeoutInMilliseconds, false) == WaitHandle.WaitTimeout)
                    break;
            }

            return null;
        }

        /// <summary>
        /// Acquires shared available connection context, waiting as long as it takes.
        /// </summary>
        /// <returns>Shared context.</returns>
        public IConnectionContext AcquireShared()
        {
            return AcquireShared(Timeout.Infinite);
        }

        /// <summary>
        /// Registers the command.
        /// </summary>
        /// <param name="command">The command.</param>
        public void RegisterCommand(OdbcCommandContext command)
        {
            // Registration after the first acquisition is silently ignored, and the handle of the
            // passed context stays unset.
            if (immutable)
                return;

            commands.Add(command);
            // The handle equals the list count after adding, so it runs from 1 to N.
            command.Handle = commands.Count;
        }

        /// <summary>
        /// Registers the command.
        /// </summary>
        /// <param name="createCommandDelegate">The create command delegate.</param>
        /// <returns></returns>
        public OdbcCommandContext RegisterCommand(OdbcCommandContext.CreateCommandDelegate createCommandDelegate)
        {
            if (immutable)
                return null;

            OdbcCommandContext context = new OdbcCommandContext(createCommandDelegate);
            
            RegisterCommand(context);

            return context;
        } 

        #endregion
    }
}
