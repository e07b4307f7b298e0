using System;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>This object represents the properties and methods of a Usergroup.</summary>
    [Serializable]
    public class UsergroupTransferObject
    {
        /// <summary>
        /// Rank, deleted and type are short? here, unlike Url, where the same names are
        /// non-nullable.
        /// </summary>
        protected int userGroupId;
        protected string name;
        protected short? rank;
        protected string tooltip;
        protected short? deleted;
        protected short? type;
        protected int registered;
        protected int registeredAssociateId;
        protected int updated;
        protected int updatedAssociateId;
        protected short updatedCount;

    }
}
