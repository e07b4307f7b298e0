namespace LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects
{
    /// <summary>This object represents the properties and methods of a Url.</summary>
    [System.Serializable]
    public class UrlTransferObject
    {
        /// <summary>
        /// Only the urlId, type, rank, audit and count fields are non-nullable; the link ids are
        /// int? and may be absent.
        /// </summary>
        protected int urlId;
        protected int? contactId;
        protected int? personId;
        protected int? projectId;
        protected int? reservedId1;
        protected int? reservedId2;
        /// <summary>
        /// Type and rank are short, so values outside the Int16 range cannot be held here.
        /// </summary>
        protected short type;
        protected string description;
        protected string urlAddress;
        protected short rank;
        protected int registered;
        protected int registeredAssociateId;
        protected int updated;
        protected int updatedAssociateId;
        protected short updatedCount;
        protected string urlAddress1;
        protected string urlAddress2;

    }
}
