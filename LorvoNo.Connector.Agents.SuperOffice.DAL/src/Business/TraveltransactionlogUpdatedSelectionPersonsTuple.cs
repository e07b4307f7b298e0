using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	/// <summary>
	/// Business Tuple Class for <see cref="Traveltransactionlog"/>.
	/// The class encapsulates a set of public properties representing table columns.
	/// </summary>
	public class TraveltransactionlogUpdatedSelectionPersonsTuple : TraveltransactionlogUpdatedSelectionPersonsTupleTransferObject
	{
        /// <summary>
        /// Gets or sets the TRAVELTRANSACTIONLOG_ID of the underlying row.
        /// </summary>
        public int TraveltransactionlogId { get { return traveltransactionlogId; } set { traveltransactionlogId = value;    } }
        /// <summary>
        /// Gets or sets the TTIME of the underlying row.
        /// </summary>
        public int Ttime { get { return ttime; } set { ttime = value;    } }
        /// <summary>
        /// Gets or sets the PREV_RECORD_ID of the underlying row.
        /// </summary>
        public int PrevRecordId { get { return prevRecordId; } set { prevRecordId = value;    } }
        /// <summary>
        /// Gets or sets the TYPE of the underlying row.
        /// </summary>
        public short Type { get { return type; } set { type = value;    } }
        /// <summary>
        /// Gets or sets the ASSOCIATE_ID of the underlying row.
        /// </summary>
        public int AssociateId { get { return associateId; } set { associateId = value;    } }
        /// <summary>
        /// Gets or sets the TABLENUMBER of the underlying row.
        /// </summary>
        public short Tablenumber { get { return tablenumber; } set { tablenumber = value;    } }
        /// <summary>
        /// Gets or sets the RECORD_ID of the underlying row.
        /// </summary>
        public int RecordId { get { return recordId; } set { recordId = value;    } }
        /// <summary>
        /// Gets or sets the FLAGS of the underlying row.
        /// </summary>
        public short? Flags { get { return flags; } set { flags = value;    } }
        /// <summary>
        /// Gets or sets the APPLICATION_ID of the underlying row.
        /// </summary>
        public int? ApplicationId { get { return applicationId; } set { applicationId = value;    } }
        /// <summary>
        /// Gets or sets the SYNCSELECTION_ID of the underlying row.
        /// </summary>
        public int SyncselectionId { get { return syncselectionId; } set { syncselectionId = value;    } }
        /// <summary>
        /// Gets or sets the SELECTION_ID of the underlying row.
        /// </summary>
        public int? SelectionId { get { return selectionId; } set { selectionId = value;    } }
        /// <summary>
        /// Gets or sets the SELECTIONMEMBER_ID of the underlying row.
        /// </summary>
        public int? SelectionmemberId { get { return selectionmemberId; } set { selectionmemberId = value;    } }
        /// <summary>
        /// Gets or sets the CONTACT_ID of the underlying row.
        /// </summary>
        public int? ContactId { get { return contactId; } set { contactId = value;    } }
        /// <summary>
        /// Gets or sets the PERSON_ID of the underlying row.
        /// </summary>
        public int? PersonId { get { return personId; } set { personId = value;    } }

        /// <summary>
        /// This method creates a <see cref="TraveltransactionlogUpdatedSelectionPersonsTuple"/> instance and sets all properties to their default values.
        /// </summary>
        public static TraveltransactionlogUpdatedSelectionPersonsTuple GetDefault()
        {
            // Every field is assigned explicitly below, so the returned values do not depend on
            // what the transfer-object base sets during construction.
            var tuple = new TraveltransactionlogUpdatedSelectionPersonsTuple();
            tuple.traveltransactionlogId = 0;
            tuple.ttime = 0;
            tuple.prevRecordId = 0;
            tuple.type = 0;
            tuple.associateId = 0;
            tuple.tablenumber = 0;
            tuple.recordId = 0;
            // Flags and ApplicationId are nullable, but both start at 0 rather than null, so
            // HasValue is true for each.
            tuple.flags = 0;
            tuple.applicationId = 0;
            // SyncselectionId is the only non-nullable id among the five that follow from here.
            // The other four are nullable.
            tuple.syncselectionId = 0;
            // SelectionId, SelectionmemberId, ContactId and PersonId all start at 0, not null, so
            // a null check reports every one of them as set on a default tuple.
            tuple.selectionId = 0;
            tuple.selectionmemberId = 0;
            tuple.contactId = 0;
            tuple.personId = 0;
            
			// Each call builds a new instance, so a caller can change the result without affecting
			// any other default tuple.
			return tuple;
        }
	}
}
