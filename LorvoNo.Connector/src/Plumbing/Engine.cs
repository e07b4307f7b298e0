/*
 * Central coordinator that owns the message queue and router, holds the registered data agents and
 * connectors, and passes lifecycle calls to all of them. Agents are registered first, then
 * Initialize and Start run. Initialize sets up the router before the agents, while Start and Stop
 * act on the agents before the router. Work items go onto the shared queue, which the router
 * receives at construction. Subscribers learn of agent registration, thread state changes and
 * fatal errors through its events.
 */
using System;
using System.Collections.Generic;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Connector.Queue;

namespace LorvoNo.Connector
{
    public class Engine : IServiceControllable
    {
        private List<IConnector> connectors = new List<IConnector>();
        private List<IDataAgent> agents = new List<IDataAgent>();

        private MessageQueue queue;
        private MessageRouter router;

        /// <summary>
        /// Ids start at 1000 and rise by one per registration, so the first three agents get 1000,
        /// 1001 and 1002.
        /// </summary>
        private long uniqueAgentId = 1000;

        private DataAgentRegistriationDelegate dataAgentRegistered;
        private DataAgentRegistriationDelegate dataAgentRemoved;
        private EngineThreadStateDelegate threadState;

        public event DataAgentRegistriationDelegate DataAgentRegistered
        {
            add { dataAgentRegistered += value;  }
            remove { dataAgentRegistered -= value; }
        }

        public event DataAgentRegistriationDelegate DataAgentRemoved
        {
            add { dataAgentRemoved += value; }
            remove { dataAgentRemoved -= value; }
        }

        public event EngineThreadStateDelegate ThreadState
        {
            add { threadState += value; }
            remove { threadState -= value; }
        }

        public event EventHandler<UnhandledExceptionEventArgs> FatalError;

        public IConnector[] Connectors
        {
            get { return connectors.ToArray(); }
        }

        public IDataAgent[] Agents
        {
            get { return agents.ToArray(); }
        }

        public MessageQueue Queue { get { return queue; } }
        public MessageRouter Router { get { return router; } }

        public Engine()
        {
            // The queue must exist before the router, which is given it at construction.
            queue = new MessageQueue(this);
            router = new MessageRouter(this,queue);

            
        }

        public void NotifyFatalError(Exception ex)
        {
            if (FatalError != null)
            {
                // Always reported as terminating; with no subscribers, the error goes nowhere.
                FatalError(this, new UnhandledExceptionEventArgs(ex, true));
            }
        }
        /// <summary>
        ///  Register a dataagent with this processor.
        ///  This will:
        ///     - assign a unique numeric ID to the agent
        ///     - register this engine with the agent
        /// </summary>
        public void RegisterAgent(IDataAgent agent)
        {
            // The id is set before RegisterEngine and before subscribers are told, so both already
            // see it.
            agent.AgentId = uniqueAgentId++;

            agents.Add(agent);
            agent.RegisterEngine(this);

            if (dataAgentRegistered != null)
            {
                dataAgentRegistered(this, agent);
            }
        }

        public void RegisterConnector(IConnector connector)
        {
            connectors.Add(connector);
        }

        public void PostMessage(Message message)
        {
            // Only writes a console line; the message is not queued or routed.
            Console.WriteLine("Message has arrived");
        }

        public void PostMessageWorkItem(IMessageWorkItem workitem)
        {
            queue.Enqueue(workitem);
        }

        public void Initialize()
        {
            // The router is initialized before the agents, which then follow in registration
            // order.
            router.Initialize();
            foreach (IDataAgent agent in agents)
            {
                agent.Initialize();
            }
        }

        public void Synchronize()
        {
            foreach (IDataAgent agent in agents)
            {
                agent.Synchronize();
            }
        }

        public void StartHousekeeping(DateTime utcLastRun)
        {
            foreach (IDataAgent agent in agents)
            {
                agent.StartHousekeeping(utcLastRun);
            }
        }

        public void Start()
        {
            // Agents start in registration order, and only then the router.
            foreach (IDataAgent agent in agents)
            {
                agent.Start();
            }
            router.Start();
        }

        public void Stop()
        {
            // Agents are stopped before the router, the same order as in Start.
            foreach (IDataAgent agent in agents)
            {
                agent.Stop();
            }
            router.Stop();
        }

        public void SuspendProcessing(bool waitUntilIdle)
        {
            // Pausing and resuming are handled entirely by the router, and waitUntilIdle is passed
            // on unchanged.
            this.router.SuspendProcessing(waitUntilIdle);
        }

        public void ResumeProcessing()
        {
            this.router.ResumeProcessing();
        }

        public MessageDescriptor GetDescriptor(Type interfaceType)
        {
            return MessageDescriptors.GetDescriptor(interfaceType);
        }

        public IEnumerable<MessageDescriptor> GetDescriptors()
        {
            // Iterator: descriptors are read only when the caller enumerates, not when this method
            // is called.
            foreach (MessageDescriptor descriptor in MessageDescriptors.GetDescriptors())
            {
                yield return descriptor;
            }
        }
        /// <summary>
        /// Returns all queue items with the specified messagekey
        /// </summary>
        public IEnumerable<IMessageWorkItem> FindQueueItems(IMessageQueueKey key)
        {
            // Also lazy, so the queue is searched at enumeration time and may differ from its
            // state at the call.
            foreach (IMessageWorkItem item in queue.FindItems(key))
            {
                yield return item;
            }
        }

        /// <summary>
        /// Removes a queue item from the queue if it is still in the waiting queue
        /// </summary>
        /// <returns>The item is removed or not</returns>
        public bool RemoveWaitingQueueItem(IMessageWorkItem item)
        {
            return queue.RemoveItemWaiting(item);
        }

        /// <summary>
        /// Internal hook for raising ThreadState; with no subscribers, nothing happens.
        /// </summary>
        internal void FireThreadState(EngineThreadState engineThreadState)
        {
            if (threadState != null)
            {
                threadState(this, engineThreadState);
            }
        }
    }
}
