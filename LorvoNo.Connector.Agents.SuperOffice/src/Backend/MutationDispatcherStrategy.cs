using System;
using LorvoNo.Connector.Messages;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
    /// <summary>
    /// This class serves as a base class for all mutation dispatchers
    /// </summary>
    public abstract class MutationDispatcherStrategy : IMutationDispatcherStrategy
    {
        protected DataAgent agent;

        protected abstract void DispatchDeletedMutation(Mutation mutation, UserState state);
        protected abstract void DispatchMovedMutation(Mutation mutation, UserState state);
        protected abstract void DispatchAddedMutation(Mutation mutation, UserState state);
        protected abstract void DispatchChangedMutation(Mutation mutation, UserState state);
        public abstract void OnWorkItemProcessed(SuperOfficeWorkItem item, MessageProcessingResult result);
        public abstract IMessage OpenWorkItemMessage(SuperOfficeWorkItem item);

        /// <summary>
        /// This method is called to enqueue a work item again in case the processing of that 
        /// item caused an exception. Only work items that are dynamically updated have a chance on 
        /// getting valid again.
        /// </summary>
        /// <param name="item"></param>
        public abstract bool IsWorkItemStillValid(SuperOfficeWorkItem item);
        
        public MutationDispatcherStrategy(DataAgent agent)
        {
            this.agent = agent;
        }

        protected void Log(string message)
        {
            Logger.Log(Logger.Level.Debug, GetType().Name, message);
        }

        protected void Log(string minorModule, string message)
        {
            Logger.Log(Logger.Level.Debug, GetType().Name, minorModule, message);
        }

        /// <summary>
        /// Dispatch mutations.
        /// </summary>
        /// <param name="mutation">Mutation</param>
        /// <param name="state">Current user state</param>
        public virtual void DispatchMutation(Mutation mutation, UserState state)
        {
            // Each mutation type goes to its own abstract dispatcher; a type outside these four
            // throws.
            switch (mutation.Type)
            {
                case MutationType.Deleted:
                    DispatchDeletedMutation(mutation, state);
                    break;
                case MutationType.Moved:
                    DispatchMovedMutation(mutation, state);
                    break;
                case MutationType.Added:
                    DispatchAddedMutation(mutation, state);
                    break;
                case MutationType.Changed:
                    DispatchChangedMutation(mutation, state);
                    break;
                default:
                    throw new Exception("Unhandled mutation type! " + mutation.Type.ToString());
            }
        }

        /// <summary>
        /// Dispatch global mutations (table mutations).
        /// </summary>
        /// <param name="mutation"></param>
        public virtual void DispatchGlobalMutation(Mutation mutation)
        {
        }
    }
}
