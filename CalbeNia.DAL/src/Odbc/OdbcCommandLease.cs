using System;
using CalbeNia.DAL.Interface;

namespace CalbeNia.DAL.Odbc
{
    /// <summary>
    /// ODBC command lease
    /// </summary>
    public class OdbcCommandLease : IDisposable
    {
        #region Private Fields

        /// <summary>
        /// ODBC Connection context reference.
        /// </summary>
        private OdbcConnectionContext context;
        
        /// <summary>
        /// ODBC Command reference.
        /// </summary>
        private OdbcCommandEx command;
        
        /// <summary>
        /// Indicates if the underlying ODBC connection needs to be also released.
        /// </summary>
        private bool releaseConnection;

        #endregion
        #region Public Properties
        
        /// <summary>
        /// Connection context
        /// </summary>
        public OdbcConnectionContext Context
        {
            get { return context; }
        }
        
        /// <summary>
        /// Command instance
        /// </summary>
        public OdbcCommandEx Command
        {
            get { return command; }
        }
        
        /// <summary>
        /// Flag if the connection has to be releases immediately
        /// </summary>
        public bool ReleaseConnection
        {
            get { return releaseConnection; }
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OdbcCommandLease"/> class.
        /// </summary>
        /// <param name="context">Connection context</param>
        /// <param name="command">Command instance</param>
        /// <param name="releaseConnection">if set to <c>true</c> underlying connection will be released on command release.</param>
        public OdbcCommandLease(OdbcConnectionContext context, OdbcCommandEx command, bool releaseConnection)
        {
            this.context = context;
            this.command = command;
            this.releaseConnection = releaseConnection;
            // Each lease holds one reference on the context for as long as it lives, which keeps
            // the connection marked busy for pool selection.
            context.Acquire();
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Releases the lease.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the lease.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> indicates that the release of delegates is needed.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (context != null)
                {
                    // Balances the Acquire made in the constructor.
                    context.Release();

                    // if command has been specified to release underlying connection
                    if (releaseConnection)
                        context.Release();

                    // Clearing the context makes a repeated Dispose call a no-op, so no reference
                    // is released twice.
                    context = null;
                }
                if (command != null)
                {
                    command = null;
                }
            }
        }
        
        #endregion
    }
}
