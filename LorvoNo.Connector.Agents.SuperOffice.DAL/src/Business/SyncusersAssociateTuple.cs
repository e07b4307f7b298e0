/*
 * Carries the same 27 fields and properties as Syncusers, plus a Name string, over
 * SyncusersAssociateTupleTransferObject. Each property reads and writes its inherited field
 * directly with no checks. GetDefault fills all 28 fields with 0 or string.Empty, so a default
 * tuple has no null values.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>Business model for SyncusersAssociateTuple</summary>
    public class SyncusersAssociateTuple : SyncusersAssociateTupleTransferObject
    {
        #region Constructors

        /// <summary>
        /// SyncusersId is a non-nullable int, while AssociateId and the other numbers are int? and
        /// can be null.
        /// </summary>
        public int SyncusersId { get { return syncusersId; } set { syncusersId = value; } }

        public int? AssociateId { get { return associateId; } set { associateId = value; } }

        public string UserstoreId { get { return userstoreId; } set { userstoreId = value; } }

        public string UserstoreName { get { return userstoreName; } set { userstoreName = value; } }

        public string Emailaddress { get { return emailaddress; } set { emailaddress = value; } }

        /// <summary>
        /// Rank is an unchecked int?; any value, including null or a negative number, is stored as
        /// given.
        /// </summary>
        public int? Rank { get { return rank; } set { rank = value; } }

        /// <summary>
        /// The LsSo group repeats the Insert, Update, Moved and Delete values for appointments and
        /// tasks; each is its own int? with no link to the others.
        /// </summary>
        public int? LsSoAppInsert { get { return lsSoAppInsert; } set { lsSoAppInsert = value; } }

        public int? LsSoAppUpdate { get { return lsSoAppUpdate; } set { lsSoAppUpdate = value; } }

        public int? LsSoAppMoved { get { return lsSoAppMoved; } set { lsSoAppMoved = value; } }

        public int? LsSoAppDelete { get { return lsSoAppDelete; } set { lsSoAppDelete = value; } }

        /// <summary>
        /// LsExt values are held as separate Hi and Lo int? halves; this class never combines them,
        /// so a caller must read both.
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
        /// The Opt values are unconstrained int?; nothing here maps them to fixed options.
        /// </summary>
        public int? OptCalendar { get { return optCalendar; } set { optCalendar = value; } }

        public int? OptTask { get { return optTask; } set { optTask = value; } }

        public int? OptContact { get { return optContact; } set { optContact = value; } }

        /// <summary>
        /// Name is the one field beyond those of Syncusers; it is a string that GetDefault sets to
        /// string.Empty and the setter lets be null.
        /// </summary>
        public string Name { get { return name; } set { name = value; } }


        /// <summary>Constructors</summary>
        public SyncusersAssociateTuple() { }

		/// <summary>
		/// GetDefault sets all 28 fields, using 0 for nullable numbers rather than null; for
		/// example GetDefault().OptTask.HasValue is true with value 0, and GetDefault().Name is
		/// empty, not null.
		/// </summary>
		public static SyncusersAssociateTuple GetDefault()
        {
            return new SyncusersAssociateTuple {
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
				optContact = 0,
				name = string.Empty
            };
        }
        #endregion Constructors
	}
}
