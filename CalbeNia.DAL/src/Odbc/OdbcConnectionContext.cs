using System.Collections.Generic;
using System.Threading;
using System.Data.Odbc;
using CalbeNia.DAL.Interface;

namespace CalbeNia.DAL.Odbc
{
    /// <summary>
    /// Odbc connection context
    /// </summary>
    /// <remarks>
    /// Wrapper for connection with registered command collection and auto-release event,
    /// that is permanently reset and set in case of connection acquisition/release for
    /// pool monitoring operations.
    /// </remarks>
    public class OdbcConnectionContext : IConnectionContext
    {
        #region Private Fields
       
        /// <summary>
        /// ODBC connection instance
        /// </summary>
        private OdbcConnection connection;

        /// <summary>
        /// Registered commands
        /// </summary>
        private List<OdbcCommandEx> commands = new List<OdbcCommandEx>();
      
        /// <summary>
        /// Event with reset/set settings for connection availability indication
        /// </summary>
        private ManualResetEvent availableEvent = new ManualResetEvent(true);

        /// <summary>
        /// Connection counter lock object
        /// </summary>
        private object referenceLock = new object();

        /// <summary>
        /// Connection counter.
        /// </summary>
        private uint acquisitionCounter = 0;
        
        #endregion
        #region Public Properties
        
        /// <summary>
        /// Gets or sets the <see cref="OdbcCommandEx"/> with the specified handle.
        /// </summary>
        /// <value></value>
        public OdbcCommandEx this[int handle]
        {
            // Handles are 1-based because the pool sets Handle to the list count after adding, so
            // the first command registered gets handle 1.
            get { return commands[handle - 1]; }
            set { commands[handle - 1] = value; }
        }
        
        /// <summary>
        /// Gets or sets underlying ODBC connection.
        /// </summary>
        /// <value>The connection.</value>
        public OdbcConnection Connection 
        {
            get { return connection; }
            set { connection = value; }
        }

        /// <summary>
        /// Gets availability indicator.
        /// </summary>
        /// <value></value>
        public EventWaitHandle AvailableWaitHandle 
        {
            get { return availableEvent; } 
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OdbcConnectionContext"/> class.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="handles">The handles.</param>
        public OdbcConnectionContext(OdbcConnection connection, int handles)
        {
            this.connection = connection;
            
            // Pre-fills one null slot per registered command so the indexer can assign a slot
            // without inserting.
            for (int i=0; i<handles; i++)
                commands.Add(null);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Acquires connection.
        /// </summary>
        public void Acquire()
        {
            lock (referenceLock)
            {
                acquisitionCounter++;
                // A nonzero count keeps the event unsignalled, so the pool's WaitAny skips this
                // connection.
                availableEvent.Reset();
            }
        }

        /// <summary>
        /// Releases connection.
        /// </summary>
        public void Release()
        {
            lock (referenceLock)
            {
                // The count never drops below zero, so a surplus release does not wrap the uint.
                if (acquisitionCounter > 0)
                    acquisitionCounter--;

                if (acquisitionCounter == 0)
                    availableEvent.Set();
            }
        }

        #endregion
    }
}
