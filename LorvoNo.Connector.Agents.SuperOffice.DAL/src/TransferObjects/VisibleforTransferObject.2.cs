using System;


namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>This object represents the properties and methods of a Visiblefor.</summary>
    [Serializable]
    public class VisibleforTransferObject
    {
        /// <summary>
        /// ForAll, forGroupId and forAssocId are non-nullable ints, so an unset value reads as 0,
        /// not null.
        /// </summary>
        protected int visibleForId;
        protected short tableId;
        protected int recordId;
        protected int forAll;
        protected int forGroupId;
        protected int forAssocId;
        protected string encryptedCheck;
        /// <summary>
        /// These four link ids are nullable, unlike recordId, which is always an int.
        /// </summary>
        protected int? appointmentId;
        protected int? saleId;
        protected int? saleHistId;
        protected int? selectionId;
        protected int registered;
        protected int registeredAssociateId;
        protected int updated;
        protected int updatedAssociateId;
        protected short updatedCount;

    }
}
