/*
 * Builds contact-and-person mutations for one user's sync run, keyed by contact id in TrackerId
 * and person id in RecordId, and returns nothing from any producer while SynchronizeContact is
 * off. Deleted mutations come from hard and soft-deleted match rows. Added mutations come from new
 * appointment and task contacts, and each is written to the Syncsocontact table and log as it is
 * handed out. Changed mutations come from the transaction log and move the contact and person
 * LastUpdate watermarks forward. GetMutationsChanged reads the table numbers cached by Initialize,
 * so Initialize has to run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend.Providers
{
    public class ContactMutationProvider : MutationProvider
    {
        /// <summary>
        /// Cached table numbers for the Contact and Person business types, used only as filters in
        /// the transaction log queries of GetMutationsChanged.
        /// </summary>
        private int contactsTableNumber;
        private int personsTableNumber;

        public ContactMutationProvider(MutationProviders factory)
			: base(factory, new Dispatchers.ContactDispatcher(factory.Agent))
		{
		}

        public override void Initialize()
		{
            contactsTableNumber = Provider.TableMapping[typeof(DAL.Business.Contact)].TableNumber;
            personsTableNumber = Provider.TableMapping[typeof(DAL.Business.Person)].TableNumber;
		}

        protected override void InitializeCriteria(MutationCriteria criteria)
		{
            if (!criteria.UserState.Config.SynchronizeContact) return;

            IMutationTrackerState contactState = criteria.UserState.ContactState;
            IMutationTrackerState personState = criteria.UserState.PersonState;
            // A first sync needs both tracker states to report one; if either has history, the run
            // counts as incremental for both.
            criteria.UserState.FirstSync = IsFirstSync(contactState) && IsFirstSync(personState);
            if (criteria.UserState.FirstSync)
            {
                Logger.Log(Logger.Level.Debug, "ContactMutationProvider", "InitializeCriteria", "FirstSync for user: " + criteria.UserState.UserId);
                // Both states go to SetSyncStateMaxLog in one call.
                SetSyncStateMaxLog(new IMutationTrackerState[] { contactState, personState });
            }


		}

        /// <summary>
        /// Linear search for the mutation with this contact and person pair; null when none exists,
        /// which lets callers keep one mutation per pair.
        /// </summary>
        protected Mutation FindMutation(List<Mutation> mutations, int contactId, int personId)
        {
            return mutations.Find(mut => mut.TrackerId == contactId && mut.RecordId == personId);
        }

        protected override IEnumerable<Mutation> GetMutationsDeleted(MutationCriteria criteria)
        {
            // Returning here also skips the housekeeping flag reset further down.
            if (!criteria.UserState.Config.SynchronizeContact)  yield break;

            // only do this task in housekeeping executions
            if (factory.Agent.SystemConfig.OptionsSettings.HouseKeepingIntensiveTasks)
                if (!criteria.UserState.ExecuteDatabaseIntensiveTasks)
                    yield break;

            // Statistics calls only run when ShowStatistics is on and bracket the query phases.
            if (factory.Agent.ShowStatistics) StatsStart(MethodBase.GetCurrentMethod());

            List<Mutation> mutations = new List<Mutation>();

            // The same user id is passed for all four query parameters.
            foreach (var deleted in Provider.Catalog.Syncsocontact.SelectDeletedContacts( criteria.UserState.UserId,
                                                                               criteria.UserState.UserId,
                                                                               criteria.UserState.UserId,
                                                                               criteria.UserState.UserId))
            {
                // Null ids become 0, so two rows for contact 5 with no person both map to the pair
                // (5, 0) and produce a single Deleted mutation.
                if (FindMutation(mutations, deleted.ContactId.GetValueOrDefault(), deleted.PersonId.GetValueOrDefault()) == null)
                {
                    var mutation = new Mutation(this, MutationType.Deleted);
                    mutation.CheckUniqueness = false;
                    mutation.TrackerId = deleted.ContactId.GetValueOrDefault();
                    mutation.RecordId = deleted.PersonId.GetValueOrDefault();
                    mutations.Add(mutation);
                }
            }


            // is there an outlook match that has been soft-deleted?
            // we need to delete it in the match table
            if (Provider.ModelMapping.HasSoftDelete)
            {
                // Soft-deleted matches join the same list and are checked against the hard
                // deletes, so a pair found by both queries is reported once.
                foreach (var deleted in Provider.Catalog.Syncsocontact.SelectSoftDeletedContacts(criteria.UserState.UserId))
                {
                    if (FindMutation(mutations, deleted.ContactId.GetValueOrDefault(), deleted.PersonId.GetValueOrDefault()) == null)
                    {
                        var mutation = new Mutation(this, MutationType.Deleted);
                        mutation.CheckUniqueness = false;
                        mutation.TrackerId = deleted.ContactId.GetValueOrDefault();
                        mutation.RecordId = deleted.PersonId.GetValueOrDefault();
                        mutations.Add(mutation);
                    }
                }
            }

            if (factory.Agent.ShowStatistics) StatsShow(MethodBase.GetCurrentMethod(), "Deleted");

    
            // The flag is cleared before the first mutation is yielded. A later call therefore
            // skips the intensive scan until something sets the flag again, even if the caller
            // stops enumerating early.
            if (factory.Agent.SystemConfig.OptionsSettings.HouseKeepingIntensiveTasks)
            {
                criteria.UserState.ExecuteDatabaseIntensiveTasks = false;
            }

            if (factory.Agent.ShowStatistics) StatsShow(MethodBase.GetCurrentMethod(), "Stale");

            // The whole list is built before anything is yielded, so the duplicate checks see
            // every row from both queries.
            foreach (Mutation mutation in mutations)
            {
                yield return mutation;
            }
            if (factory.Agent.ShowStatistics) StatsStop(MethodBase.GetCurrentMethod());
        }

        protected override IEnumerable<Mutation> GetMutationsMoved(MutationCriteria criteria)
		{
            // Contacts never report moved mutations.
            yield break;
		}

        protected override IEnumerable<Mutation> GetMutationsAdded(MutationCriteria criteria) 
        {
            if (!criteria.UserState.Config.SynchronizeContact) yield break;

            if (factory.Agent.ShowStatistics) StatsStart(MethodBase.GetCurrentMethod());

            List<Mutation> mutations = new List<Mutation>();

            // soft delete: check if there is a mutation from contact to outlook that is initially deleted but match later
            bool softDelete = Provider.ModelMapping.HasSoftDelete;

            // With soft delete on, the soft-delete-aware query variants are used for both
            // appointments and tasks.
            foreach (var contact in softDelete
                ? Provider.Catalog.Syncsoapp.SelectNewSoftDeleteContacts(criteria.UserState.UserId)
                : Provider.Catalog.Syncsoapp.SelectNewContacts(criteria.UserState.UserId))
            {
                // Appointment rows are added without a duplicate check; only the task rows below
                // are compared against the list.
                var mutation = new Mutation(this, MutationType.Added);
                mutation.CheckUniqueness = false;
                mutation.TrackerId = contact.ContactId.GetValueOrDefault();
                mutation.RecordId = contact.PersonId.GetValueOrDefault();
                mutations.Add(mutation);
            }
            if (factory.Agent.ShowStatistics) StatsShow(MethodBase.GetCurrentMethod(), "New appointments");



            foreach (var contact in softDelete
                ? Provider.Catalog.Syncsotask.SelectNewSoftDeleteContacts(criteria.UserState.UserId)
                : Provider.Catalog.Syncsotask.SelectNewContacts(criteria.UserState.UserId))
            {

                // A task row whose pair already came from appointments is skipped. For example,
                // contact 7 with person 3 found by both queries yields one Added mutation.
                var existingMutation = mutations.Find(mut => mut.TrackerId == contact.ContactId.GetValueOrDefault() && mut.RecordId == contact.PersonId.GetValueOrDefault());
                if (existingMutation == null)
                {
                    var mutation = new Mutation(this, MutationType.Added);
                    mutation.CheckUniqueness = false;
                    mutation.TrackerId = contact.ContactId.GetValueOrDefault();
                    mutation.RecordId = contact.PersonId.GetValueOrDefault();
                    mutations.Add(mutation);
                }
            }
            if (factory.Agent.ShowStatistics) StatsShow(MethodBase.GetCurrentMethod(), "New tasks");



            // Because this is an iterator, each Syncsocontact row and log entry is inserted only
            // when the consumer asks for that mutation. Mutations the caller never reaches are
            // never stored.
            foreach (Mutation mutation in mutations)
            {
                DAL.Business.Syncsocontact contact = DAL.Business.Syncsocontact.GetDefault();
                contact.AssociateId = criteria.UserState.UserId;
                contact.ContactId = mutation.TrackerId;
                contact.PersonId = mutation.RecordId;
                Provider.Catalog.Syncsocontact.Insert(contact);


                Provider.Log.Insert(contact, criteria.UserState.UserId);
                yield return mutation;
            }
            if (factory.Agent.ShowStatistics) StatsStop(MethodBase.GetCurrentMethod());
        }

        protected override IEnumerable<Mutation> GetMutationsChanged(MutationCriteria criteria)
		{
            if (!criteria.UserState.Config.SynchronizeContact) yield break;

            List<Mutation> mutations = new List<Mutation>();

            if (factory.Agent.ShowStatistics) StatsStart(MethodBase.GetCurrentMethod());
            // The contact scan starts from the contact state's LastUpdate watermark and only sees
            // log entries recorded after it.
            int trackerId = criteria.UserState.ContactState.LastUpdate;
            foreach (var contact in Provider.Catalog.Traveltransactionlog.SelectUpdatedContacts(trackerId, contactsTableNumber, criteria.UserState.UserId))
            {
                var existingMutation = mutations.Find(mut => mut.TrackerId == contact.ContactId.GetValueOrDefault() && mut.RecordId == contact.PersonId.GetValueOrDefault());
                // Rows whose associate is in TtlIgnoreAssociateIds are left out, and a null list
                // ignores no one.
                if (existingMutation == null && (factory.Agent.TtlIgnoreAssociateIds == null || !factory.Agent.TtlIgnoreAssociateIds.Contains(contact.AssociateId)))
                    {
                    var mutation = new Mutation(this, MutationType.Changed);
                    mutation.CheckUniqueness = false;
                    mutation.TrackerId = contact.ContactId.GetValueOrDefault();
                    mutation.RecordId = contact.PersonId.GetValueOrDefault();
                    // SourceStep works as bit flags: 1 marks a mutation found by the contact scan
                    // and 2 one found by the person scan, so 3 means both.
                    mutation.SourceStep = 1;
                    mutations.Add(mutation);
                    }

                // The watermark advances for every row read, including skipped duplicates and
                // ignored associates, so those entries are not read again. For example, LastUpdate
                // 100 with rows 101 and 105 ends at 105.
                trackerId = Math.Max(trackerId, contact.TraveltransactionlogId);
            }
		    // The watermark is saved before anything is yielded, so the first step of enumeration
		    // already commits it.
		    criteria.UserState.ContactState.LastUpdate = trackerId;
            if (factory.Agent.ShowStatistics) StatsShow(MethodBase.GetCurrentMethod(), "Updated contacts");

            trackerId = criteria.UserState.PersonState.LastUpdate;
            foreach (var person in Provider.Catalog.Traveltransactionlog.SelectUpdatedPersons(trackerId, personsTableNumber, criteria.UserState.UserId))
            {
                // This lookup can find a mutation from the contact scan for the same pair, which
                // then gets the person bit added instead of a second mutation.
                var existingMutation = mutations.Find(mut => mut.TrackerId == person.ContactId.GetValueOrDefault() && mut.RecordId == person.PersonId.GetValueOrDefault());
                // An ignored associate neither creates a mutation nor adds bit 2 to an existing
                // one.
                if (factory.Agent.TtlIgnoreAssociateIds == null || !factory.Agent.TtlIgnoreAssociateIds.Contains(person.AssociateId))
                {
                    if (existingMutation == null)
                    {
                        var mutation = new Mutation(this, MutationType.Changed);
                        mutation.CheckUniqueness = false;
                        mutation.TrackerId = person.ContactId.GetValueOrDefault();
                        mutation.RecordId = person.PersonId.GetValueOrDefault();
                        mutation.SourceStep = 2;
                        mutations.Add(mutation);
                    }
                    else
                    {
                        // reuse existing mutation as it will contain the same person
                        existingMutation.SourceStep |= 2;
                    }
                }
                
                trackerId = Math.Max(trackerId, person.TraveltransactionlogId);
            }
            if (factory.Agent.ShowStatistics) StatsShow(MethodBase.GetCurrentMethod(), "Updated persons");
            // Like the contact watermark, the person watermark is stored before any mutation
            // reaches the caller.
            criteria.UserState.PersonState.LastUpdate = trackerId;


            // Changed mutations are handed out in order of discovery: contact-scan results first,
            // then person-only ones.
            foreach (Mutation mutation in mutations)
            {
                yield return mutation;
            }
            if (factory.Agent.ShowStatistics) StatsStop(MethodBase.GetCurrentMethod());
		}
    }
} 
