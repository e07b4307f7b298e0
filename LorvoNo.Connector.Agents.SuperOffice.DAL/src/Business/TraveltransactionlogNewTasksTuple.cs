using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	/// <summary>
	/// Business Tuple Class for <see cref="Traveltransactionlog"/>.
	/// The class encapsulates a set of public properties representing table columns.
	/// </summary>
	public class TraveltransactionlogNewTasksTuple : TraveltransactionlogNewTasksTupleTransferObject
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
        public short TraveltransactionlogType { get { return traveltransactionlogType; } set { traveltransactionlogType = value;    } }
        /// <summary>
        /// Gets or sets the ASSOCIATE_ID of the underlying row.
        /// </summary>
        public int TraveltransactionlogAssociateId { get { return traveltransactionlogAssociateId; } set { traveltransactionlogAssociateId = value;    } }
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
        /// Gets or sets the APPOINTMENT_ID of the underlying row.
        /// </summary>
        public int AppointmentId { get { return appointmentId; } set { appointmentId = value;    } }
        /// <summary>
        /// Gets or sets the TYPE of the underlying row.
        /// </summary>
        public short? AppointmentType { get { return appointmentType; } set { appointmentType = value;    } }
        /// <summary>
        /// Gets or sets the ASSOCIATE_ID of the underlying row.
        /// </summary>
        public int AppointmentAssociateId { get { return appointmentAssociateId; } set { appointmentAssociateId = value;    } }
        /// <summary>
        /// Gets or sets the DO_BY of the underlying row.
        /// </summary>
        public int? DoBy { get { return doBy; } set { doBy = value;    } }

        /// <summary>
        /// This method creates a <see cref="TraveltransactionlogNewTasksTuple"/> instance and sets all properties to their default values.
        /// </summary>
        public static TraveltransactionlogNewTasksTuple GetDefault()
        {
            // Every field is assigned explicitly below, so the returned values do not depend on
            // what the transfer-object base sets during construction.
            var tuple = new TraveltransactionlogNewTasksTuple();
            tuple.traveltransactionlogId = 0;
            tuple.ttime = 0;
            tuple.prevRecordId = 0;
            // The log row's TYPE is kept here as a non-nullable short. The appointment's TYPE is
            // kept apart in appointmentType, which is nullable.
            tuple.traveltransactionlogType = 0;
            // The log's associate id and the appointment's associate id are two fields. Both start
            // at 0, and changing one leaves the other as it is.
            tuple.traveltransactionlogAssociateId = 0;
            tuple.tablenumber = 0;
            tuple.recordId = 0;
            // Flags and ApplicationId are nullable, but both start at 0 rather than null, so
            // HasValue is true for each.
            tuple.flags = 0;
            tuple.applicationId = 0;
            tuple.appointmentId = 0;
            // AppointmentType is nullable yet set to 0, so a default tuple reports a value here
            // and not null.
            tuple.appointmentType = 0;
            tuple.appointmentAssociateId = 0;
            // DoBy is nullable and also starts at 0, not null.
            tuple.doBy = 0;
            
			// Each call builds a new instance, so a caller can change the result without affecting
			// any other default tuple.
			return tuple;
        }
	}
}
