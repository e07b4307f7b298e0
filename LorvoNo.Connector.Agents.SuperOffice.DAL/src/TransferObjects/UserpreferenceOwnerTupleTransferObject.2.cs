using System;
using System.ComponentModel;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>
    /// DataObject marks the class for design-time data binding; it holds only an owner id.
    /// </summary>
    [DataObject]
    [Serializable]
    public class UserpreferenceOwnerTupleTransferObject
    {
        protected int ownerId;

    }
}
