/*
 * Exposes the 17 fields of TaskTransferObject as public properties, mixing int, short, nullable
 * short and string types, and adds GetDefault, which sets all 17 to 0 or string.Empty. Each
 * property reads and writes its base field directly with no validation. In GetDefault the literal
 * 0 converts implicitly to short for the short and short? fields.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>Business model for TASK</summary>
    public class Task : TaskTransferObject
    {
        #region Constructors

        /// <summary>
        /// TaskId is a non-nullable int, so it is always present, with 0 when set by GetDefault.
        /// </summary>
        public int TaskId { get { return taskId; } set { taskId = value; } }

        public string Name { get { return name; } set { name = value; } }

        /// <summary>
        /// Rank is a short?, so it holds values from -32768 to 32767 or null.
        /// </summary>
        public short? Rank { get { return rank; } set { rank = value; } }

        public string Tooltip { get { return tooltip; } set { tooltip = value; } }

        /// <summary>
        /// Deleted is a short? flag value; nothing here limits it to 0 or 1.
        /// </summary>
        public short? Deleted { get { return deleted; } set { deleted = value; } }

        /// <summary>
        /// RecordType is a non-nullable short, unlike the nullable Direction and ColorIndex.
        /// </summary>
        public short RecordType { get { return recordType; } set { recordType = value; } }

        public short? Direction { get { return direction; } set { direction = value; } }

        public short? ColorIndex { get { return colorIndex; } set { colorIndex = value; } }

        /// <summary>
        /// Registered and Updated are stored as plain int values with their associate ids; this
        /// class does no conversion on them.
        /// </summary>
        public int Registered { get { return registered; } set { registered = value; } }

        public int RegisteredAssociateId { get { return registeredAssociateId; } set { registeredAssociateId = value; } }

        public int Updated { get { return updated; } set { updated = value; } }

        public int UpdatedAssociateId { get { return updatedAssociateId; } set { updatedAssociateId = value; } }

        /// <summary>
        /// UpdatedCount is a non-nullable short, so it is kept to the -32768 to 32767 range; this
        /// class does not increment it.
        /// </summary>
        public short UpdatedCount { get { return updatedCount; } set { updatedCount = value; } }

        public short? DefaultAlldayEvent { get { return defaultAlldayEvent; } set { defaultAlldayEvent = value; } }

        public short? DefaultFreeBusy { get { return defaultFreeBusy; } set { defaultFreeBusy = value; } }

        public short? DefaultPublishType { get { return defaultPublishType; } set { defaultPublishType = value; } }

        public int? IntentId { get { return intentId; } set { intentId = value; } }


        /// <summary>Constructors</summary>
        public Task() { }

		/// <summary>
		/// GetDefault returns short? and int? fields as 0, not null, so
		/// GetDefault().Deleted.HasValue is true with value 0, and Name and Tooltip are empty
		/// strings.
		/// </summary>
		public static Task GetDefault()
        {
            return new Task {
				taskId = 0,
				name = string.Empty,
				rank = 0,
				tooltip = string.Empty,
				deleted = 0,
				recordType = 0,
				direction = 0,
				colorIndex = 0,
				registered = 0,
				registeredAssociateId = 0,
				updated = 0,
				updatedAssociateId = 0,
				updatedCount = 0,
				defaultAlldayEvent = 0,
				defaultFreeBusy = 0,
				defaultPublishType = 0,
				intentId = 0
            };
        }
        #endregion Constructors
	}
}
