using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
	/// <summary>
	/// Business Tuple Class for <see cref="Traveltransactionlog"/>.
	/// The class encapsulates a set of public properties representing table columns.
	/// </summary>
	public class TraveltransactionlogUpdatedTasksTuple : TraveltransactionlogUpdatedTasksTupleTransferObject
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
        /// This method creates a <see cref="TraveltransactionlogUpdatedTasksTuple"/> instance and sets all properties to their default values.
        /// </summary>
        public static TraveltransactionlogUpdatedTasksTuple GetDefault()
        {
            var tuple = new TraveltransactionlogUpdatedTasksTuple();
            tuple.traveltransactionlogId = 0;
            tuple.ttime = 0;
            tuple.prevRecordId = 0;
            tuple.traveltransactionlogType = 0;
            tuple.traveltransactionlogAssociateId = 0;
            tuple.tablenumber = 0;
            tuple.recordId = 0;
            tuple.flags = 0;
            tuple.applicationId = 0;
            tuple.appointmentId = 0;
            tuple.appointmentType = 0;
            tuple.appointmentAssociateId = 0;
            tuple.doBy = 0;
            
			return tuple;
        }
	}
}
