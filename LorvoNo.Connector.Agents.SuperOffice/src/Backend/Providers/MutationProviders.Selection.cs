/*
 * Finds changes to a user's selection memberships and turns them into Mutation objects for a
 * SelectionDispatcher. Initialize caches the contact and person table numbers that
 * GetMutationsChanged needs to query the travel transaction log, so it must run before changes are
 * read. InitializeCriteria marks the user's first sync only when both the selection contact
 * tracker and the selection person tracker report one. Added members are written to the
 * Syncselection table as they are reported, and deleted members are read back from that table,
 * which links the added and deleted passes. The changed pass moves the LastUpdate watermarks of
 * both trackers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using CalbeNia.Journalling;
using LorvoNo.Connector.Agents.SuperOffice.Backend.Dispatchers;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using C = LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using System.ComponentModel.Composition;
using System;
using Newtonsoft.Json;
using LorvoNo.Connector.Agents.SuperOffice.Backend.SynchronizerState;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend.Providers
{
    public class SelectionMutationProvider : MutationProvider
    {
        private int contactsTableNumber;
        private int personsTableNumber;

        public SelectionMutationProvider(MutationProviders factory)
            : base(factory, new SelectionDispatcher(factory.Agent))
        {
        }

        /// <summary>
        /// Must run before GetMutationsChanged, because until then both table-number fields are 0
        /// and the log queries would filter on table 0.
        /// </summary>
        public override void Initialize()
        {
            contactsTableNumber = Provider.TableMapping[typeof(C.Contact)].TableNumber;
            personsTableNumber = Provider.TableMapping[typeof(C.Person)].TableNumber;
        }

        protected override void InitializeCriteria(MutationCriteria criteria)
        {
            // With contact sync off, FirstSync keeps its previous value and neither tracker is
            // touched.
            if (!criteria.UserState.Config.SynchronizeContact)
                return;

            IMutationTrackerState s = criteria.UserState.SelectionContactState;
            IMutationTrackerState p = criteria.UserState.SelectionPersonState;
            
            // Both trackers must be on their first sync; if only one of them is, this run counts
            // as a regular sync.
            criteria.UserState.FirstSync = IsFirstSync(s) && IsFirstSync(p);

            if (criteria.UserState.FirstSync)
            {
                Logger.Log(Logger.Level.Debug, "SelectionMutationProvider", "InitializeCriteria", "FirstSync for user: " + criteria.UserState.UserId);

                SetSyncStateMaxLog(new IMutationTrackerState[] { s, p });
            }
        }

        protected override IEnumerable<Mutation> GetMutationsDeleted(MutationCriteria criteria)
        {
            if (!criteria.UserState.Config.SynchronizeContact || 
                !criteria.UserState.Config.SuperOfficeSIXSettings.SyncSelection)
                yield break;

            // Soft-delete models need their own query, but in both cases each row is one member
            // removed from one selection. Null contact, person or selection ids become 0 in the
            // mutation, and TrackerId holds the contact id rather than a log row id.
            foreach (C.Syncselection m in (Provider.ModelMapping.HasSoftDelete ? 
                Provider.Catalog.Syncselection.SelectSoftDeletedMembers(criteria.UserState.UserId, criteria.SearchCategoryId) : 
                Provider.Catalog.Syncselection.SelectDeletedMembers(criteria.UserState.UserId, criteria.SearchCategoryId)))
            {
                Mutation mutation = new Mutation(this, MutationType.Deleted)
                {
                    CheckUniqueness = false,
                    TrackerId = m.ContactId.GetValueOrDefault(),
                    RecordId = m.PersonId.GetValueOrDefault(),
                    SelectionId = m.SelectionId.GetValueOrDefault()
                };

                yield return mutation;
            }
        }

        protected override IEnumerable<Mutation> GetMutationsMoved(MutationCriteria criteria)
        {
            yield break; // never moved (association change can be found is update)
        }

        protected override IEnumerable<Mutation> GetMutationsAdded(MutationCriteria criteria)
        {
            if (!criteria.UserState.Config.SynchronizeContact ||
                !criteria.UserState.Config.SuperOfficeSIXSettings.SyncSelection)
                yield break;

            // Keeps members unique by their contact and person pair. The first row for a pair
            // wins, so its selection and member ids are the ones stored. Example: rows (contact 7,
            // person 3, selection 10) and then (7, 3, selection 12) keep only selection 10.
            List<C.SelectionNewMembersTuple> mutations = new List<C.SelectionNewMembersTuple>();

            foreach(C.SelectionNewMembersTuple member in 
                Provider.ModelMapping.HasSoftDelete ? 
                Provider.Catalog.Selection.SelectSoftDeleteNewMembers(criteria.UserState.UserId, criteria.SearchCategoryId) :
                Provider.Catalog.Selection.SelectNewMembers(criteria.UserState.UserId, criteria.SearchCategoryId))
            {
                C.SelectionNewMembersTuple existingMember = mutations.Find(memberToCompare => memberToCompare.ContactId == member.ContactId && memberToCompare.PersonId == member.PersonId);
                if (existingMember == null)
                {
                    mutations.Add(member);
                }
            }

            foreach (C.SelectionNewMembersTuple member in mutations)
            {
                // The member is stored in Syncselection and the insert is logged before the
                // mutation is yielded. Because this method is an iterator, each insert happens
                // only when the caller asks for that mutation, so members that are never
                // enumerated are not stored.
                C.Syncselection selection = C.Syncselection.GetDefault();
                selection.AssociateId = criteria.UserState.UserId;
                selection.SelectionId = member.SelectionId;
                selection.SelectionmemberId = member.SelectionmemberId;
                selection.ContactId = member.ContactId;
                selection.PersonId = member.PersonId;

                Provider.Catalog.Syncselection.Insert(selection);
                Provider.Log.Insert(selection, criteria.UserState.UserId);

                Mutation mutation = new Mutation(this, MutationType.Added)
                {
                    CheckUniqueness = false,
                    TrackerId = member.ContactId,
                    RecordId = member.PersonId.GetValueOrDefault(),
                    SelectionId = member.SelectionId
                };

                yield return mutation;
            }
        }

        protected override IEnumerable<Mutation> GetMutationsChanged(MutationCriteria criteria)
        {
            if (!criteria.UserState.Config.SynchronizeContact ||
                !criteria.UserState.Config.SuperOfficeSIXSettings.SyncSelection)
                yield break;

            // The contact pass and the person pass share this list, so a contact and person pair
            // yields at most one changed mutation.
            List<Mutation> mutations = new List<Mutation>();

            // Selection
            int trackerId = criteria.UserState.SelectionContactState.LastUpdate;
            // Reads contact-table log rows past the stored LastUpdate. Rows written by associates
            // in TtlIgnoreAssociateIds are skipped, and a null TtlIgnoreAssociateIds skips none.
            foreach (C.TraveltransactionlogUpdatedSelectionContactsTuple contact in
                Provider.Catalog.Traveltransactionlog.SelectUpdatedSelectionContacts(trackerId, contactsTableNumber, criteria.UserState.UserId))
            {
                Mutation existingMutation = mutations.Find(mut => mut.TrackerId == contact.ContactId.GetValueOrDefault() &&
                    mut.RecordId == contact.PersonId.GetValueOrDefault());

                if (existingMutation == null && 
                    (factory.Agent.TtlIgnoreAssociateIds == null || !factory.Agent.TtlIgnoreAssociateIds.Contains(contact.AssociateId)))
                {
                    Mutation mutation = new Mutation(this, MutationType.Changed)
                    {
                        CheckUniqueness = false,
                        TrackerId = contact.ContactId.GetValueOrDefault(),
                        RecordId = contact.PersonId.GetValueOrDefault(),
                        SelectionId = contact.SelectionId.GetValueOrDefault(),
                        SourceStep = 1 // selection
                    };
                    mutations.Add(mutation);
                }
                // The watermark moves past every row that is read, including skipped and duplicate
                // rows. Example: LastUpdate 100 with rows 104 and 102 ends at 104.
                trackerId = Math.Max(trackerId, contact.TraveltransactionlogId);
            }
            criteria.UserState.SelectionContactState.LastUpdate = trackerId;

            // Person
            trackerId = criteria.UserState.SelectionPersonState.LastUpdate;
            foreach (C.TraveltransactionlogUpdatedSelectionPersonsTuple person in
                Provider.Catalog.Traveltransactionlog.SelectUpdatedSelectionPersons(trackerId, personsTableNumber, criteria.UserState.UserId))
            {
                Mutation existingMutation = mutations.Find(mut => mut.TrackerId == person.ContactId.GetValueOrDefault() &&
                    mut.RecordId == person.PersonId.GetValueOrDefault());

                if (existingMutation == null)
                {
                    if (factory.Agent.TtlIgnoreAssociateIds == null || !factory.Agent.TtlIgnoreAssociateIds.Contains(person.AssociateId))
                    {
                        Mutation mutation = new Mutation(this, MutationType.Changed)
                        {
                            CheckUniqueness = false,
                            TrackerId = person.ContactId.GetValueOrDefault(),
                            RecordId = person.PersonId.GetValueOrDefault(),
                            SelectionId = person.SelectionId.GetValueOrDefault(),
                            SourceStep = 2 // person
                        };
                        mutations.Add(mutation);
                    }
                } else {
                    // SourceStep is a bit set: 1 comes from the contact pass and 2 from the person
                    // pass, so a pair found by both passes ends with 3.
                    existingMutation.SourceStep = existingMutation.SourceStep | 2;
                }
                
                trackerId = Math.Max(trackerId, person.TraveltransactionlogId);
            }
            criteria.UserState.SelectionPersonState.LastUpdate = trackerId;

            // The whole list and both watermarks are settled before the first yield. Once a caller
            // starts enumerating, both LastUpdate values have already moved, even if the caller
            // stops early.
            foreach (Mutation mutation in mutations)
            {
                yield return mutation;
            }
        }
    }
}
