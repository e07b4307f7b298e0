/*
 * Holds a single non-nullable TaskId over the inherited field, with GetDefault returning an
 * instance whose id is 0.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>Business model for TaskIdTuple</summary>
    public class TaskIdTuple : TaskIdTupleTransferObject
    {
        #region Constructors

        public int TaskId { get { return taskId; } set { taskId = value; } }


        /// <summary>Constructors</summary>
        public TaskIdTuple() { }

		public static TaskIdTuple GetDefault()
        {
            return new TaskIdTuple {
				taskId = 0
            };
        }
        #endregion Constructors
	}
}
