using System;
using System.Data.Odbc;
using CalbeNia.DAL.DataDictionary;

namespace CalbeNia.DAL.Odbc
{
    /// <summary>
    /// Odbc data reader extension
    /// </summary>
    public class OdbcDataReaderEx : IDisposable
    {
        #region Protected Fields
       
        /// <summary>
        /// ODBC command (underlying)
        /// </summary>
        protected OdbcCommandEx command;
       
        /// <summary>
        /// ODBC data reader (underlying)
        /// </summary>
        protected OdbcDataReader reader;
        
        #endregion
        #region Public Properties

        /// <summary>
        /// ODBC data reader instance
        /// </summary>
        public OdbcDataReader Reader
        {
            get { return reader; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has rows.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has rows; otherwise, <c>false</c>.
        /// </value>
        public bool HasRows
        {
            get 
            {
                try
                {
                    return reader.HasRows;
                }
                catch (Exception ex)
                {
                    // With retryable false the handler can only report the error. When no handler
                    // is set, the exception is rethrown.
                    command.HandleConnectionError(ex, false);
                    // A connection failure during reading looks like an empty result to the
                    // caller.
                    return false;
                }
            }
        }

        /// <summary>
        /// Gets the field count.
        /// </summary>
        /// <value>The field count.</value>
        public int FieldCount
        {
            get 
            {
                try
                {
                    return reader.FieldCount;
                }
                catch (Exception ex)
                {
                    // The same failure looks like a row with no columns.
                    command.HandleConnectionError(ex, false);
                    return 0;
                }
            }
        }
        
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OdbcDataReaderEx"/> class.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="reader">The reader.</param>
        public OdbcDataReaderEx(OdbcCommandEx command, OdbcDataReader reader)
        {
            this.command = command;
            this.reader = reader;
        }
     
        #endregion

        #region Public Methods

        /// <summary>
        /// Reads this instance.
        /// </summary>
        /// <returns></returns>
        public bool Read()
        {
            try
            {
                return reader.Read();
            }
            catch (Exception ex)
            {
                // Stops iteration when the error is swallowed, so a dropped connection can make a
                // result set appear truncated.
                command.HandleConnectionError(ex, false);
                return false;
            }
        }

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns></returns>
        public int GetValues(object[] values)
        {
            try
            {
                return reader.GetValues(values);
            }
            catch (Exception ex)
            {
                command.HandleConnectionError(ex, false);
                return 0;
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <filterpriority>2</filterpriority>
        public void Dispose()
        {
            try
            {
                // Errors during disposal are swallowed so that closing a reader on a broken
                // connection does not throw.
                reader.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Close reader.
        /// </summary>
        public void Close()
        {
            try
            {
                reader.Close();
            }
            catch { }
        } 
        
        #endregion
    }
}
