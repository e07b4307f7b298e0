/*
 * Declares the Task factory contract, whose lookups return name and id tuples rather than full
 * Task rows, each with and without an explicit IConnectionContext.
 */
using System.Collections.Generic;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
    /// <summary>
    /// Task resolves to the Business type because System.Threading.Tasks is not imported here.
    /// </summary>
    public interface ITaskFactory : IFactory<Task>, IFactory
    {
        IEnumerable<TaskNameTuple> SelectTasks();
        IEnumerable<TaskNameTuple> SelectTasks(IConnectionContext connection);

        /// <summary>
        /// SelectTask and SelectOneId both take a taskId but return different tuples, TaskNameTuple
        /// and TaskIdTuple.
        /// </summary>
        TaskNameTuple SelectTask(int taskId);
        TaskNameTuple SelectTask(int taskId, IConnectionContext connection);

        TaskIdTuple SelectOneId(int taskId);
        TaskIdTuple SelectOneId(int taskId, IConnectionContext connection);
    }
}
