using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	/// <summary>
	/// Business Tuple Class for <see cref="Traveltransactionlog"/>.
	/// The class encapsulates a set of public properties representing table columns.
	/// </summary>
	public class TraveltransactionlogDeletedAppointmentsTuple : TraveltransactionlogDeletedAppointmentsTupleTransferObject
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
        /// Gets or sets the EXTERNAL_ID of the underlying row.
        /// </summary>
        public string ExternalId { get { return externalId; } set { externalId = value;    } }

        /// <summary>
        /// This method creates a <see cref="TraveltransactionlogDeletedAppointmentsTuple"/> instance and sets all properties to their default values.
        /// </summary>
        public static TraveltransactionlogDeletedAppointmentsTuple GetDefault()
        {
            // Every field is assigned explicitly below, so the returned values do not depend on
            // what the transfer-object base sets during construction.
            var tuple = new TraveltransactionlogDeletedAppointmentsTuple();
            tuple.traveltransactionlogId = 0;
            tuple.ttime = 0;
            tuple.prevRecordId = 0;
            tuple.type = 0;
            tuple.associateId = 0;
            tuple.tablenumber = 0;
            tuple.recordId = 0;
            // Flags is nullable, but a default tuple holds 0 rather than null, so Flags.HasValue
            // is true.
            tuple.flags = 0;
            // ApplicationId is also 0, not null, so a null check will not mark a default tuple as
            // lacking an application id.
            tuple.applicationId = 0;
            // ExternalId starts non-null, so string members can be called on it without a null
            // check.
            tuple.externalId = string.Empty;
            
			// Each call builds a new instance, so a caller can change the result without affecting
			// any other default tuple.
			return tuple;
        }
	}
}
