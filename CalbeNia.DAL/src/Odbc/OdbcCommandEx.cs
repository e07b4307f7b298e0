using System;
using System.Data.Odbc;
using System.Data;
using System.Runtime.ExceptionServices;
using System.Threading;
using CalbeNia.DAL.DataDictionary;
using DataColumn = CalbeNia.DAL.DataDictionary.DataColumn;

namespace CalbeNia.DAL.Odbc
{
    /// <summary>
    /// Odbc command extension
    /// </summary>
    /// <remarks>
    /// Command extension wrapper with auto-retry execution in case of temporary connection error
    /// </remarks>
    public class OdbcCommandEx
    {
        #region Subclasses
      
        /// <summary>
        /// Command execution callback
        /// </summary>
        /// <typeparam name="TModel"></typeparam>
        /// <returns></returns>
        private delegate TModel ExecuteCommandDelegate<TModel>();
        
        #endregion
        #region Private Fields

        /// <summary>
        /// Random number generator for retry interval
        /// </summary>
        private Random random = new Random();
        
        #endregion
        #region Public Fields
        
        /// <summary>
        /// Retry sleep interval (default: 4000)
        /// </summary>
        public static int RetryInterval = 4000;
        
        /// <summary>
        /// Retry attempts of command execution (default: 16)
        /// </summary>
        public static int RetryTimes = 16;
        
        #endregion
        #region Private Fields
        
        /// <summary>
        /// Connection error handler delegate
        /// </summary>
        private OdbcConnectionErrorHandlerDelegate connectionErrorHandlerDelegate;
        
        /// <summary>
        /// ODBC command instance
        /// </summary>
        private OdbcCommand command;
      
        /// <summary>
        /// Command parametersflags (enabled/disabled)
        /// </summary>
        private bool[] parametersEnabled;
      
        /// <summary>
        /// Command parameters reference columns
        /// </summary>
        private DataColumn[] parameterColumns;
        
        #endregion
        #region Public Properties
        
        /// <summary>
        /// Gets ODBC command reference.
        /// </summary>
        /// <value>The command.</value>
        public OdbcCommand Command
        {
            get { return command; }
        }

        /// <summary>
        /// Gets or sets the command text.
        /// </summary>
        /// <value>The command text.</value>
        public string CommandText
        {
            get { return command.CommandText; }
            set { command.CommandText = value; }
        }
       


        /// <summary>
        /// Gets or sets the type of the command.
        /// </summary>
        /// <value>The type of the command.</value>
        public CommandType CommandType
        {
            get { return command.CommandType; }
            set { command.CommandType = value; }
        }

 
        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        /// <value>The connection.</value>
        public OdbcConnection Connection 
        {
            get { return command.Connection; }
            set { command.Connection = value; }
        }
      
        /// <summary>
        /// Gets or sets the command parameters enabled flags.
        /// </summary>
        /// <value>The parameters enabled flags.</value>
        public bool[] ParametersEnabled 
        {
            get { return parametersEnabled; }
            set { parametersEnabled = value; }
        }
      
        /// <summary>
        /// Gets or sets the command parameters reference columns.
        /// </summary>
        /// <value>The parameter columns.</value>
        public DataColumn[] ParameterColumns 
        {
            get { return parameterColumns; }
            set { parameterColumns = value; }
        }

        /// <summary>
        /// Gets parameter collection.
        /// </summary>
        /// <value>The parameters.</value>
        public OdbcParameterCollection Parameters 
        {
            get { return command.Parameters; }
        }
        
        /// <summary>
        /// Gets or sets the transaction reference.
        /// </summary>
        /// <value>The transaction.</value>
        public OdbcTransaction Transaction 
        {
            get { return command.Transaction; }
            set { command.Transaction = value; }
        }

        #endregion
       
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OdbcCommandEx"/> class.
        /// </summary>
        /// <param name="errorHandler">Connection error handler that is called in case of error while command execution.</param>
        public OdbcCommandEx(OdbcConnectionErrorHandlerDelegate errorHandler)
        {
            connectionErrorHandlerDelegate = errorHandler;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OdbcCommandEx"/> class.
        /// </summary>
        /// <param name="errorHandler">Connection error handler that is called in case of error while command execution.</param>
        /// <param name="command">The command.</param>
        public OdbcCommandEx(OdbcConnectionErrorHandlerDelegate errorHandler, OdbcCommand command)
            : this(errorHandler)
        {
            this.command = command;
        }
       
        /// <summary>
        /// Initializes a new instance of the <see cref="OdbcCommandEx"/> class.
        /// </summary>
        /// <param name="errorHandler">Connection error handler that is called in case of error while command execution.</param>
        /// <param name="command">The command.</param>
        /// <param name="parametersEnabled">The parameters enabled flags.</param>
        public OdbcCommandEx(OdbcConnectionErrorHandlerDelegate errorHandler, OdbcCommand command, bool[] parametersEnabled)
            : this(errorHandler)
        {
            this.command = command;
            this.parametersEnabled = parametersEnabled;
        }
       
        #endregion
        
        #region Protected Methods

        /// <summary>
        /// Executes the command with given delegate
        /// </summary>
        /// <typeparam name="TModel">Execution result model</typeparam>
        /// <param name="executor">The executor.</param>
        /// <returns></returns>
        private TModel ExecuteCommand<TModel>(ExecuteCommandDelegate<TModel> executor)
        {
            // The number of attempts is read from RetryTimes at each check, so a change to the
            // static value affects loops that are already running.
            Exception error = null;
            for (int attempt = 0; attempt < RetryTimes; attempt++)
            {
                try
                {
                    return executor();
                }
                catch (Exception ex)
                {
                    // The handler decides whether to retry. When no handler is set,
                    // HandleConnectionError rethrows, so the error reaches the caller on the first
                    // attempt.
                    error = ex;
                    if (!HandleConnectionError(ex, true))
                        break;
                }
                // Randomised back-off between 750 ms inclusive and RetryInterval exclusive, which
                // spreads concurrent retries apart. A RetryInterval below 750 makes Random.Next
                // throw.
                Thread.Sleep(random.Next(750, RetryInterval));
            }

            // Running out of attempts, or a handler that refuses to retry, throws the last error.
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return default(TModel);
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Executes the scalar.
        /// </summary>
        /// <returns></returns>
        public object ExecuteScalar()
        {
            return ExecuteCommand<object>(command.ExecuteScalar);
        }

        /// <summary>
        /// Executes the reader.
        /// </summary>
        /// <returns></returns>
        public OdbcDataReaderEx ExecuteReader()
        {
            // A reader that cannot be opened throws the last error of its attempts.
            return ExecuteCommand<OdbcDataReaderEx>(() => new OdbcDataReaderEx(this, command.ExecuteReader()));
        }

        /// <summary>
        /// Executes the non query.
        /// </summary>
        /// <returns>Number of affected rows</returns>
        public int ExecuteNonQuery()
        {
            // Zero means no row was affected; a command whose attempts all failed throws.
            return ExecuteCommand<int>(command.ExecuteNonQuery);
        }

        /// <summary>
        /// Handles the connection error
        /// </summary>
        /// <param name="ex">Exception reference</param>
        /// <param name="retryable">if set to <c>true</c> error is retryable.</param>
        /// <returns>TRUE if connection error was successfully handled</returns>
        internal bool HandleConnectionError(Exception ex, bool retryable)
        {
            if (connectionErrorHandlerDelegate != null)
                return connectionErrorHandlerDelegate(this, ex, retryable);

            // throw ex resets the stack trace of the original exception.
            throw ex;
        } 
       
        #endregion
    }
}
