/*
 * Exposes one method returning a dictionary of byte-array keys to booleans.
 */
using System.Collections.Generic;

namespace LorvoNo.Connector.Agents.Exchange
{
    public interface IMessageStateEnumerator
    {
        IDictionary<byte[], bool> GetMutableMessageSet();
    }
}
