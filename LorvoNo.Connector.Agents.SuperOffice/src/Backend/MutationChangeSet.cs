/*
 * Records which record ids have been handled, using a dictionary keyed by id as a set. The
 * Mutation overloads key on RecordId, so two mutations for the same record count as one handled
 * entry.
 */
using System.Collections.Generic;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
    public class MutationChangeSet
    {
        SortedDictionary<int, bool> changeSet = new SortedDictionary<int, bool>();

        public bool IsHandled(int id)
        {
            return changeSet.ContainsKey(id);
        }

        public void SetHandled(int id)
        {
            changeSet[id] = true;
        }

        public bool IsHandled(Mutation mutation)
        {
            return IsHandled(mutation.RecordId);
        }

        public void SetHandled(Mutation mutation)
        {
            SetHandled(mutation.RecordId);
        }
    }
}
