/*
 * Contract for a dispatcher that queues per-user or global mutations, opens and validates work
 * item messages and reacts to their processing results.
 */
using LorvoNo.Connector.Messages;

using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
    public interface IMutationDispatcherStrategy
    {
        void DispatchMutation(Mutation mutation, UserState user);
        void DispatchGlobalMutation(Mutation mutation);
        void OnWorkItemProcessed(SuperOfficeWorkItem item, MessageProcessingResult result);
        IMessage OpenWorkItemMessage(SuperOfficeWorkItem item);
        bool IsWorkItemStillValid(SuperOfficeWorkItem item);
    }
}
