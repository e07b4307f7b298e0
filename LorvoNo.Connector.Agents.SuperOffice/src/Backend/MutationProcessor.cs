/*
 * Drives mutation handling. For a user's criteria it asks each registered provider for its
 * mutations and has that same provider dispatch them, timing each provider when statistics are on.
 * It also runs provider-wide global passes and drains mutations queued on a user state.
 */
using System.Linq;
using System.Diagnostics;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
    public class MutationProcessor
    {
        MutationProviders providers;
        public MutationProviders Providers { get { return providers; } }

        DataAgent agent;

        public MutationProcessor(DataAgent agent)
        {
            this.agent = agent;
            providers = new MutationProviders(agent);
        }

        public void Process(MutationCriteria criteria)
        {
            var stopwatch = new Stopwatch();
            Stopwatch subwatch = null;
            stopwatch.Start();

            // Go over all the active providers
            foreach (var provider in providers.GetProviders())
            {
                // Timings are collected and logged only when the agent's ShowStatistics is on, and
                // subwatch is created only in that case.
                if (agent.ShowStatistics)
                {
                    Logger.Log(Logger.Level.Debug, "Entering provider: " + provider.GetType().Name);
                    subwatch = new Stopwatch();
                    subwatch.Start();
                }

                // Process all the new mutations from this provider
                ProcessProvider(provider, criteria);

                if (agent.ShowStatistics)
                {
                    subwatch.Stop();
                    Logger.Log(Logger.Level.Debug, "Leaving provider in: " + subwatch.Elapsed.ToString());
                }
            }
            stopwatch.Stop();

            if (agent.ShowStatistics)
            {
                Logger.Log(Logger.Level.Debug, 
                    "Mutation processor done in: " + stopwatch.Elapsed.ToString() + " for user: " + criteria.UserState.UserId);
            }
        }

        /// <summary>
        /// Global pass without user criteria, using each provider's global mutation list and global
        /// dispatch.
        /// </summary>
        public void ProcessGlobal()
        {
            foreach (var provider in providers.GetProviders())
            {
                ProcessProviderGlobal(provider);
            }
        }

        public void ProcessProviderGlobal(MutationProvider provider)
        {
            foreach (var mutation in provider.GetMutationsGlobal())
            {
                provider.DispatchMutationGlobal(mutation);
            }
        }

        /// <summary>
        /// Walk over the mutations and pass them to the right mutation provider (appointments, emails, etc...)
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="criteria"></param>
        public void ProcessProvider(MutationProvider provider, MutationCriteria criteria)
        {
            // Iterate over all the mutations
            foreach (var mutation in provider.GetMutations(criteria))
            {
                // Mutations are dispatched as they are enumerated, in the order GetMutations
                // yields them.
                provider.DispatchMutation(mutation, criteria.UserState);
            }
        }

        /// <summary>
        /// Process events that were queued by someone.
        /// </summary>
        /// <param name="criteria"></param>
        public void ProcessQueuedMutations(MutationCriteria criteria)
        {
            Mutation mutation = null;
            // Loops until the user's queue returns null. Each mutation carries the provider that
            // dispatches it, so queued mutations from several providers are handled in dequeue
            // order.
            while ((mutation = criteria.UserState.DequeueMutation()) != null)
            {
                mutation.Provider.DispatchMutation(mutation, criteria.UserState);
            }
        }
    }
}
