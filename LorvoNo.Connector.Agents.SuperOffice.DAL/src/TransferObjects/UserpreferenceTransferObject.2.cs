using System;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>This object represents the properties and methods of a Userpreference.</summary>
    [Serializable]
    public class UserpreferenceTransferObject
    {
        /// <summary>
        /// Deflevel and maxlevel are short and non-nullable; ownerId is a plain int, so an unset
        /// owner reads as 0.
        /// </summary>
        protected int userpreferenceId;
        protected short deflevel;
        protected short maxlevel;
        protected int ownerId;
        protected string prefsection;
        protected string prefkey;
        protected string prefvalue;
        protected int registered;
        protected int registeredAssociateId;
        protected int updated;
        protected int updatedAssociateId;
        protected short updatedCount;

    }
}
