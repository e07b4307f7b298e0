/*
 * Index entries pair an internal id with a byte-array external id and serial, and tracker state
 * keeps last insert, update, move and delete markers.
 */
using System;

using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.Messages;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
    public interface IMutationTrackerIndex
    {
        int InternalId { get; set; }
        byte[] ExternalId { get; set; }
        int Serial { get; set; }
    }

    public interface IMutationTrackerState
    {
        Int32 LastInsert { get; set; }
        Int32 LastUpdate { get; set; }
        Int32 LastMoved { get; set; }
        Int32 LastDeleted { get; set; }
    }
}
