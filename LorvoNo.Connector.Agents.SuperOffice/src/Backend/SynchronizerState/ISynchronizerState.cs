/*
 * Per-item sync fields: the associate, the external id and instance, and a message hash.
 */
using System;

using CalbeNia.Journalling;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend.SynchronizerState
{
    public interface ISynchronizerState
    {
        Nullable<int> AssociateId { get; set; }
        string ExternalId { get; set; }
        string ExternalInstanceId { get; set; }
        string MessageHash { get; set; }
    }
}
