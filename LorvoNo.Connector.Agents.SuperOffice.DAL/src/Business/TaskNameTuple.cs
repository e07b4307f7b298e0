/*
 * Pairs a non-nullable TaskId with a Name string, and GetDefault returns TaskId 0 with an empty
 * Name rather than null.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>Business model for TaskNameTuple</summary>
    public class TaskNameTuple : TaskNameTupleTransferObject
    {
        #region Constructors

        public int TaskId { get { return taskId; } set { taskId = value; } }

        public string Name { get { return name; } set { name = value; } }


        /// <summary>Constructors</summary>
        public TaskNameTuple() { }

		/// <summary>
		/// GetDefault fills both fields, so Name can be used without a null check on a default
		/// tuple.
		/// </summary>
		public static TaskNameTuple GetDefault()
        {
            return new TaskNameTuple {
				taskId = 0,
				name = string.Empty
            };
        }
        #endregion Constructors
	}
}
