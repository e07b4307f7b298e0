/*
 * Exposes the 11 fields of TextTransferObject as properties, with the text itself in TextValue and
 * numeric metadata as int, short and short? values. Each property passes straight to its base
 * field without validation. GetDefault sets all 11 to 0 or string.Empty.
 */
using System;
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>Business model for TEXT</summary>
    public class Text : TextTransferObject
    {
        #region Constructors

        /// <summary>
        /// TextId and the registered and updated values are non-nullable int, while Type, OwnerId,
        /// Lcid and Seqno can be null.
        /// </summary>
        public int TextId { get { return textId; } set { textId = value; } }

        public short? Type { get { return type; } set { type = value; } }

        public int? OwnerId { get { return ownerId; } set { ownerId = value; } }

        public int Registered { get { return registered; } set { registered = value; } }

        public int RegisteredAssociateId { get { return registeredAssociateId; } set { registeredAssociateId = value; } }

        public int Updated { get { return updated; } set { updated = value; } }

        public int UpdatedAssociateId { get { return updatedAssociateId; } set { updatedAssociateId = value; } }

        public short UpdatedCount { get { return updatedCount; } set { updatedCount = value; } }

        /// <summary>
        /// TextValue holds the text string as given, with no length limit or trimming in this
        /// class.
        /// </summary>
        public string TextValue { get { return textValue; } set { textValue = value; } }

        public short? Lcid { get { return lcid; } set { lcid = value; } }

        public short? Seqno { get { return seqno; } set { seqno = value; } }


        /// <summary>Constructors</summary>
        public Text() { }

		/// <summary>
		/// GetDefault sets every nullable number to 0 and TextValue to string.Empty, so
		/// GetDefault().Lcid.HasValue is true with value 0.
		/// </summary>
		public static Text GetDefault()
        {
            return new Text {
				textId = 0,
				type = 0,
				ownerId = 0,
				registered = 0,
				registeredAssociateId = 0,
				updated = 0,
				updatedAssociateId = 0,
				updatedCount = 0,
				textValue = string.Empty,
				lcid = 0,
				seqno = 0
            };
        }
        #endregion Constructors
	}
}
