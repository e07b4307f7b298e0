/*
 * Signature for fetching byte-array-keyed boolean flags per user id and message type.
 */
using System;
using System.Collections.Generic;

namespace LorvoNo.Connector.Agents.Exchange
{
    public delegate IDictionary<byte[], bool> GetMessageStatesDelegate(int externalUserId, Type messageType);
}
