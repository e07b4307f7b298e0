/*
 * Thrown when a data value is missing; both constructors use the fixed message "Value is not
 * available", and one also wraps the underlying cause.
 */
using System;

namespace LorvoNo.Connector.Plumbing
{
    public class DataValueNotAvailableException : DataValueAccessorException
    {
        public DataValueNotAvailableException()
            : base("Value is not available")
        {
            
        }

        public DataValueNotAvailableException(Exception innerException)
            : base("Value is not available",innerException)
        {
            
        }

    }
}
