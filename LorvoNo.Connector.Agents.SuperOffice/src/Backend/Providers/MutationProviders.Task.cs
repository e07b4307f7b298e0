/*
 * Turns appointment-table entries in the travel transaction log into task mutations for a
 * TaskDispatcher, with one pass each for deleted, moved, added and changed tasks. Each pass reads
 * log rows past its own watermark in the user's TaskState (LastDeleted, LastMoved, LastInsert or
 * LastUpdate) and raises that watermark to the highest row id it advances over. InitializeCriteria
 * sets FirstSync from that single task tracker. On a first sync the log passes report nothing and
 * only advance their watermarks, while the added pass lists the tasks already in the date range
 * straight from the appointment table. Log rows found in the factory's IgnoreSet are not reported.
 */
using System.Collections.Generic;
using CalbeNia.Journalling;
using LorvoNo.Connector.Agents.SuperOffice.Backend.Dispatchers;
using C = LorvoNo.Connector.Agents.SuperOffice.DAL.Business;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend.Providers
{
    public class TaskMutationProvider : MutationProvider
    {
        public TaskMutationProvider(MutationProviders factory)
            : base(factory, new TaskDispatcher(factory.Agent))
        {
        }

        public override void Initialize()
        {
            InitializeTableNumber("appointment");
        }

        protected IMutationTrackerState GetState(MutationCriteria criteria)
        {
            return criteria.UserState.TaskState;
        }

        protected override void InitializeCriteria(MutationCriteria criteria)
        {
            if (!criteria.UserState.Config.SynchronizeTask)
                return;

            IMutationTrackerState state = GetState(criteria);
            // Unlike the selection provider, this single task tracker alone decides FirstSync.
            criteria.UserState.FirstSync = IsFirstSync(state);

            if (criteria.UserState.FirstSync)
            {
                Logger.Log(Logger.Level.Debug, "TaskMutationProvider: FirstSync for user: " + criteria.UserState.UserId);

                SetSyncStateMaxLog(new IMutationTrackerState[] { state });
            }
        }

        protected override IEnumerable<Mutation> GetMutationsDeleted(MutationCriteria criteria)
        {
            if (!criteria.UserState.Config.SynchronizeTask)
                yield break;

            IMutationTrackerState state = GetState(criteria);
            int trackerId = state.LastDeleted;

            foreach (C.TraveltransactionlogDeletedTasksTuple log in Catalog.Traveltransactionlog.SelectDeletedTasks(
                criteria.BeginDateRangeUnix, criteria.EndDateRangeUnix, tableNumber, criteria.UserState.UserId, state.LastDeleted, this.Connection))
            {
                // On a first sync deletions are not reported, but the watermark still moves past
                // them so that they are not reported on a later run either.
                if (!criteria.UserState.FirstSync)
                {
                    // do not send an update if this user is the one who deleted this task //
                    if (factory.IgnoreSet.IsIgnored(log.TraveltransactionlogId))
                        continue;

                    Mutation mutation = new Mutation(this, MutationType.Deleted)
                    {
                        TrackerId = log.TraveltransactionlogId,
                        RecordId = log.RecordId,
                        ExternalId = log.ExternalId
                    };

                    yield return mutation;
                }
                trackerId = System.Math.Max(trackerId, log.TraveltransactionlogId);
            }

            // This line runs only when enumeration reaches the end of the loop. A caller that
            // stops early leaves LastDeleted unchanged, so the same rows are read again next time;
            // the other passes follow the same rule.
            state.LastDeleted = trackerId;
        }

        protected override IEnumerable<Mutation> GetMutationsMoved(MutationCriteria criteria)
        {
            if (!criteria.UserState.Config.SynchronizeTask)
                yield break;

            IMutationTrackerState state = GetState(criteria);
            int trackerId = state.LastMoved;

            foreach (C.TraveltransactionlogMovedTasksTuple log in Catalog.Traveltransactionlog.SelectMovedTasks(
                criteria.BeginDateRangeUnix, criteria.EndDateRangeUnix, tableNumber, criteria.UserState.UserId, state.LastMoved, criteria.UserState.UserId, criteria.SkipCompleted, this.Connection))
            {
                if (!criteria.UserState.FirstSync)
                {
                    // do not send an update if this user is the one who changed this task //
                    if (factory.IgnoreSet.IsIgnored(log.TraveltransactionlogId))
                        continue;

                    // NewAssociateId is the appointment's associate id taken from the log row.
                    Mutation mutation = new Mutation(this, MutationType.Moved)
                    {
                        TrackerId = log.TraveltransactionlogId,
                        RecordId = log.RecordId,
                        ExternalId = log.ExternalId,
                        NewAssociateId = log.AppointmentAssociateId
                    };

                    yield return mutation;
                }
                trackerId = System.Math.Max(trackerId, log.TraveltransactionlogId);
            }

            state.LastMoved = trackerId;
        }

        protected override IEnumerable<Mutation> GetMutationsAdded(MutationCriteria criteria)
        {
            if (!criteria.UserState.Config.SynchronizeTask)
                yield break;

            IMutationTrackerState state = GetState(criteria);

            // A first sync takes the existing tasks from the appointment table within the date
            // range, filtered by SkipCompleted and ActivityFilter. Only rows of type Task become
            // mutations, and only their RecordId is set.
            if (criteria.UserState.FirstSync)
            {
                foreach (C.AppointmentNewTasksTuple log in Catalog.Appointment.SelectNewTasks(criteria.BeginDateRangeUnix, criteria.EndDateRangeUnix, criteria.UserState.UserId, criteria.SkipCompleted, criteria.ActivityFilter, this.Connection))
                {
                    if (log.Type == (int)C.AppointmentType.Task)
                    {
                        Mutation mutation = new Mutation(this, MutationType.Added)
                        {
                            RecordId = log.AppointmentId,
                        };
                        yield return mutation;
                    }
                }
            }

            int trackerId = state.LastInsert;

                  foreach (C.TraveltransactionlogNewTasksTuple log in Catalog.Traveltransactionlog.SelectNewTasks(
                criteria.BeginDateRangeUnix, criteria.EndDateRangeUnix, state.LastInsert, tableNumber, criteria.UserState.UserId, criteria.SkipCompleted, criteria.ActivityFilter, this.Connection))
            {
                // The watermark is raised before any skip, so first-sync rows, non-task
                // appointments and ignored rows all move LastInsert forward. Example: LastInsert
                // 50 with row 51 (non-task) and row 53 (task) ends at 53 and yields one mutation.
                trackerId = System.Math.Max(trackerId, log.TraveltransactionlogId);

                // On a first sync the log rows are only consumed, because the appointment-table
                // query above has already reported those tasks.
                if (criteria.UserState.FirstSync || (log.AppointmentType != (int)C.AppointmentType.Task))
                    continue;

                // do not send an update if this user has added this task //
                if (factory.IgnoreSet.IsIgnored(log.TraveltransactionlogId))
                    continue;

                Mutation mutation = new Mutation(this, MutationType.Added)
                {
                    TrackerId = log.TraveltransactionlogId,
                    RecordId = log.RecordId,
                };

                yield return mutation;
            }

            state.LastInsert = trackerId;
        }

        protected override IEnumerable<Mutation> GetMutationsChanged(MutationCriteria criteria)
        {
            if (!criteria.UserState.Config.SynchronizeTask)
                yield break;

            IMutationTrackerState state = GetState(criteria);
            int trackerId = state.LastUpdate;

            foreach (C.TraveltransactionlogUpdatedTasksTuple log in Catalog.Traveltransactionlog.SelectUpdatedTasks(
                criteria.BeginDateRangeUnix, criteria.EndDateRangeUnix, state.LastUpdate, tableNumber, criteria.UserState.UserId, criteria.SkipCompleted, criteria.ActivityFilter, this.Connection))
            {
                // Follows the same first-sync rule as the deleted pass: changes are consumed
                // without being reported.
                if (!criteria.UserState.FirstSync)
                {
                    // do not send an update if this user has updated this task //
                    if (factory.IgnoreSet.IsIgnored(log.TraveltransactionlogId))
                        continue;

                    Mutation mutation = new Mutation(this, MutationType.Changed)
                    {
                        TrackerId = log.TraveltransactionlogId,
                        RecordId = log.RecordId
                    };

                    yield return mutation;
                }
                trackerId = System.Math.Max(trackerId, log.TraveltransactionlogId);
            }

            state.LastUpdate = trackerId;
        }
    }
}
