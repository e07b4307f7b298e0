/*
 * Keeps plain lists of agents and connections and routes nothing itself. Add does not reject
 * duplicates, and Remove takes out only the first equal entry.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace LorvoNo.Connector.Plumbing
{
    public class Connector : IConnector
    {
        private List<IDataAgent> agents = new List<IDataAgent>();
        private List<IConnection> connections = new List<IConnection>();

        public IDataAgent[] Agents
        {
            // Returns a copy, so callers can loop over it while the connector changes without
            // disturbing the list.
            get { return agents.ToArray(); }
        }

        public IConnection[] Connections
        {
            get { return connections.ToArray(); }
        }

        public Connector()
        {

        }

        public void AddAgent(IDataAgent agent)
        {
            agents.Add(agent);
        }

        public void RemoveAgent(IDataAgent agent)
        {
            agents.Remove(agent);
        }

        public void AddConnection(IConnection connection)
        {
            connections.Add(connection);
        }

        public void RemoveConnection(IConnection connection)
        {
            connections.Remove(connection);
        }
    }
}
