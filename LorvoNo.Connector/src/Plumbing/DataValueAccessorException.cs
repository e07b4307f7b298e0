/*
 * Base exception for failures while reading or writing data values, able to wrap an inner
 * exception, carry a message, or both.
 */
using System;

namespace LorvoNo.Connector.Plumbing
{
    public class DataValueAccessorException:Exception
    {
        public DataValueAccessorException(Exception innerException):base("See the inner exception for more information",innerException)
        {
            
        }
        public DataValueAccessorException(string message)
            : base(message)
        {

        }
        public DataValueAccessorException(string message, Exception innerException)
            : base(message,innerException)
        {

        }
    }
}
