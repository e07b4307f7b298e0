using System.Data.Odbc;
using CalbeNia.DAL.Interface;

namespace CalbeNia.DAL.Odbc
{
    /// <summary>
    /// Context of the database command
    /// </summary>
    public class OdbcCommandContext
    {
        #region Subclasses

        /// <summary>
        /// Command creator callback method
        /// </summary>
        /// <returns>Command instance</returns>
        public delegate OdbcCommandEx CreateCommandDelegate();
        
        #endregion
        #region Private Fields

        /// <summary>
        /// Command creator callback method
        /// </summary>
        private CreateCommandDelegate createCommandDelegate;
                
        /// <summary>
        /// Registered command slot
        /// </summary>
        private int handle;
        
        #endregion
        #region Public Properties

        /// <summary>
        /// Registered command slot
        /// </summary>
        public int Handle
        {
            get { return handle; }
            set { handle = value; }
        }
        
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OdbcCommandContext"/> class.
        /// </summary>
        /// <param name="createCommandDelegate">The create command delegate.</param>
        internal OdbcCommandContext(CreateCommandDelegate createCommandDelegate)
        {
            this.createCommandDelegate = createCommandDelegate;
        }
        
        #endregion

        #region Public Methods

        /// <summary>
        /// Acquires the command with given connection context
        /// </summary>
        /// <param name="connectionContext">The connection context.</param>
        /// <param name="releaseConnection">if set to <c>true</c> release connection context on exit.</param>
        /// <returns>Acquired command object and its context</returns>
        public OdbcCommandLease Acquire(IConnectionContext connectionContext, bool releaseConnection)
        {
            // A null context gives a null lease, so callers that go straight into a using block
            // and touch lease.Command will fail.
            if (connectionContext == null)
                return null;

            // Only contexts created by OdbcConnectionPool work here; any other IConnectionContext
            // throws InvalidCastException.
            OdbcConnectionContext odbcConnectionContext = (OdbcConnectionContext)connectionContext;
            // The handle is 1-based and is assigned at registration. A context created before this
            // command was registered has no slot for it and throws here.
            OdbcCommandEx command = odbcConnectionContext[handle];

            if (command == null)
            {
                // The command is created lazily once per connection and then cached, so each
                // connection reuses its own prepared command object.
                command = odbcConnectionContext[handle] = createCommandDelegate();
                command.Connection = odbcConnectionContext.Connection;
            }
            
            // The lease adds its own acquisition on the context. The releaseConnection flag makes
            // the lease also drop the reference taken by AcquireShared.
            return new OdbcCommandLease(odbcConnectionContext, command, releaseConnection);
        }

        /// <summary>
        /// Acquires the command with given connection context
        /// </summary>
        /// <param name="connectionContext">The connection context.</param>
        /// <returns>Acquired command object and its context</returns>
        public OdbcCommandLease Acquire(IConnectionContext connectionContext)
        {
            return Acquire(connectionContext, false);
        }
        
        /// <summary>
        /// Acquires the command with shared connection context
        /// </summary>
        /// <param name="connectionPool">The connection context.</param>
        /// <returns>Acquired command object and its context</returns>
        public OdbcCommandLease Acquire(IConnectionPool connectionPool)
        {
            if (connectionPool == null)
                return null;

            // Timeout.Infinite waits without limit for a free connection once the pool is full.
            IConnectionContext connectionContext = connectionPool.AcquireShared(System.Threading.Timeout.Infinite);
            if (connectionContext == null)
                return null;

            // Passes true because this method took the shared reference, so the lease must release
            // it.
            return Acquire(connectionContext, true);
        }

        /// <summary>
        /// Releases the command with given connection context
        /// </summary>
        /// <param name="connectionContext">The connection context.</param>
        public void Release(IConnectionContext connectionContext)
        {
            ((OdbcConnectionContext)connectionContext).Release();
        }

        #endregion
    }
}
