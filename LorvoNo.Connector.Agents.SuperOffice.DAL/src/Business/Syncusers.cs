/*
 * Puts public read-write properties over the 27 fields inherited from SyncusersTransferObject and
 * adds a GetDefault factory that sets all 27 to 0 or string.Empty. Each property is a plain
 * pass-through to its base field with no validation, so nothing here stops a caller from storing
 * null, a negative number or an empty string. The numeric fields are grouped by prefix (Ls, LsExt,
 * Opt), but the class treats each one as an independent value and never derives one from another.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>Business model for SYNCUSERS</summary>
    public class Syncusers : SyncusersTransferObject
    {
        #region Constructors

        /// <summary>
        /// SyncusersId is the only non-nullable number here; all other numeric properties are int?
        /// and may be null.
        /// </summary>
        public int SyncusersId { get { return syncusersId; } set { syncusersId = value; } }

        public int? AssociateId { get { return associateId; } set { associateId = value; } }

        /// <summary>
        /// UserstoreId and UserstoreName are strings that GetDefault sets to string.Empty; the
        /// setters accept null as well, so readers should check for both.
        /// </summary>
        public string UserstoreId { get { return userstoreId; } set { userstoreId = value; } }

        public string UserstoreName { get { return userstoreName; } set { userstoreName = value; } }

        public string Emailaddress { get { return emailaddress; } set { emailaddress = value; } }

        public int? Rank { get { return rank; } set { rank = value; } }

        /// <summary>
        /// The LsSo properties come in Insert, Update, Moved and Delete sets for appointments and
        /// tasks, plus single values for contacts, persons and selections; each is a separate int?.
        /// </summary>
        public int? LsSoAppInsert { get { return lsSoAppInsert; } set { lsSoAppInsert = value; } }

        public int? LsSoAppUpdate { get { return lsSoAppUpdate; } set { lsSoAppUpdate = value; } }

        public int? LsSoAppMoved { get { return lsSoAppMoved; } set { lsSoAppMoved = value; } }

        public int? LsSoAppDelete { get { return lsSoAppDelete; } set { lsSoAppDelete = value; } }

        /// <summary>
        /// Each LsExt value is split into a Hi and a Lo int?, for appointments, tasks and contacts
        /// alike; the halves are stored independently and are never merged here.
        /// </summary>
        public int? LsExtAppUpdateHi { get { return lsExtAppUpdateHi; } set { lsExtAppUpdateHi = value; } }

        public int? LsExtAppUpdateLo { get { return lsExtAppUpdateLo; } set { lsExtAppUpdateLo = value; } }

        public int? LsSoTaskInsert { get { return lsSoTaskInsert; } set { lsSoTaskInsert = value; } }

        public int? LsSoTaskUpdate { get { return lsSoTaskUpdate; } set { lsSoTaskUpdate = value; } }

        public int? LsSoTaskMoved { get { return lsSoTaskMoved; } set { lsSoTaskMoved = value; } }

        public int? LsSoTaskDelete { get { return lsSoTaskDelete; } set { lsSoTaskDelete = value; } }

        public int? LsExtTaskUpdateHi { get { return lsExtTaskUpdateHi; } set { lsExtTaskUpdateHi = value; } }

        public int? LsExtTaskUpdateLo { get { return lsExtTaskUpdateLo; } set { lsExtTaskUpdateLo = value; } }

        public int? LsSoContacts { get { return lsSoContacts; } set { lsSoContacts = value; } }

        public int? LsExtContactsUpdateHi { get { return lsExtContactsUpdateHi; } set { lsExtContactsUpdateHi = value; } }

        public int? LsExtContactsUpdateLo { get { return lsExtContactsUpdateLo; } set { lsExtContactsUpdateLo = value; } }

        public int? LsSoPerson { get { return lsSoPerson; } set { lsSoPerson = value; } }

        public int? LsSoSelContacts { get { return lsSoSelContacts; } set { lsSoSelContacts = value; } }

        public int? LsSoSelPerson { get { return lsSoSelPerson; } set { lsSoSelPerson = value; } }

        /// <summary>
        /// OptCalendar, OptTask and OptContact are plain int? values; nothing in this class limits
        /// them to particular numbers.
        /// </summary>
        public int? OptCalendar { get { return optCalendar; } set { optCalendar = value; } }

        public int? OptTask { get { return optTask; } set { optTask = value; } }

        public int? OptContact { get { return optContact; } set { optContact = value; } }


        /// <summary>Constructors</summary>
        public Syncusers() { }

		/// <summary>
		/// GetDefault sets every nullable value to 0 rather than null, so
		/// GetDefault().LsSoTaskDelete.HasValue is true and the value is 0; code that treats null
		/// as unset will see these fields as set.
		/// </summary>
		public static Syncusers GetDefault()
        {
            return new Syncusers {
				syncusersId = 0,
				associateId = 0,
				userstoreId = string.Empty,
				userstoreName = string.Empty,
				emailaddress = string.Empty,
				rank = 0,
				lsSoAppInsert = 0,
				lsSoAppUpdate = 0,
				lsSoAppMoved = 0,
				lsSoAppDelete = 0,
				lsExtAppUpdateHi = 0,
				lsExtAppUpdateLo = 0,
				lsSoTaskInsert = 0,
				lsSoTaskUpdate = 0,
				lsSoTaskMoved = 0,
				lsSoTaskDelete = 0,
				lsExtTaskUpdateHi = 0,
				lsExtTaskUpdateLo = 0,
				lsSoContacts = 0,
				lsExtContactsUpdateHi = 0,
				lsExtContactsUpdateLo = 0,
				lsSoPerson = 0,
				lsSoSelContacts = 0,
				lsSoSelPerson = 0,
				optCalendar = 0,
				optTask = 0,
				optContact = 0
            };
        }
        #endregion Constructors
	}
}
