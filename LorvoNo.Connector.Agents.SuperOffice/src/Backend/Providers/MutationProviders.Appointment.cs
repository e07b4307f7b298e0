/*
 * Turns appointment rows of traveltransactionlog into Mutation records for an
 * AppointmentDispatcher. Each per-user method is an iterator that reads one tracker from the
 * user's AppointmentState and yields Mutations. After its loop ends it writes back the highest log
 * id it counted, so a caller that stops enumerating early leaves the tracker as it was. FirstSync,
 * set in InitializeCriteria, makes the log readers advance their trackers without reporting rows,
 * while the Added reader instead reports every appointment already in range. GetMutationsGlobal
 * works across users, from syncsoapp rows whose recorded owner differs from the appointment's.
 */
using System.Collections.Generic;
using LorvoNo.Connector.Agents.SuperOffice.Backend.Dispatchers;
using C = LorvoNo.Connector.Agents.SuperOffice.DAL.Business;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend.Providers
{
    /// <summary>
    /// Reports diary appointments that were deleted, reassigned, added or changed, as
    /// TaskMutationProvider does for tasks, with the appointment trackers of syncusers. Moves
    /// between users are reported globally, from the sync state whose owner no longer matches.
    /// </summary>
    public class AppointmentMutationProvider : MutationProvider
    {
        public AppointmentMutationProvider(MutationProviders factory)
            : base(factory, new AppointmentDispatcher(factory.Agent))
        {
        }

        public override void Initialize()
        {
            InitializeTableNumber("appointment");
        }

        protected IMutationTrackerState GetState(MutationCriteria criteria)
        {
            return criteria.UserState.AppointmentState;
        }

        protected override void InitializeCriteria(MutationCriteria criteria)
        {
            // With calendar sync off, FirstSync is left as it is, and every method below yields
            // nothing and leaves its tracker unchanged.
            if (!criteria.UserState.Config.SynchronizeCalendar)
                return;

            IMutationTrackerState state = GetState(criteria);
            criteria.UserState.FirstSync = IsFirstSync(state);

            if (criteria.UserState.FirstSync)
            {
                Logger.Log(Logger.Level.Debug, "AppointmentMutationProvider: FirstSync for user: " + criteria.UserState.UserId);

                SetSyncStateMaxLog(new IMutationTrackerState[] { state });
            }
        }

        protected override IEnumerable<Mutation> GetMutationsDeleted(MutationCriteria criteria)
        {
            if (!criteria.UserState.Config.SynchronizeCalendar)
                yield break;

            IMutationTrackerState state = GetState(criteria);
            // trackerId starts at the stored value, so when there are no new rows the tracker is
            // written back unchanged.
            int trackerId = state.LastDeleted;

            foreach (C.TraveltransactionlogDeletedAppointmentsTuple log in Catalog.Traveltransactionlog.SelectDeletedAppointments(
                criteria.BeginDateRangeUnix, criteria.EndDateRangeUnix, tableNumber, criteria.UserState.UserId, state.LastDeleted, this.Connection))
            {
                // On first sync, rows are only counted into the tracker and not reported; existing
                // appointments come from the SelectNew loop of GetMutationsAdded instead.
                if (!criteria.UserState.FirstSync)
                {
                    // do not send an update if this user is the one who deleted this appointment //
                    if (factory.IgnoreSet.IsIgnored(log.TraveltransactionlogId))
                        continue;

                    yield return new Mutation(this, MutationType.Deleted)
                    {
                        TrackerId = log.TraveltransactionlogId,
                        RecordId = log.RecordId,
                        ExternalId = log.ExternalId
                    };
                }
                // An ignored row skips this step, so it alone does not move the tracker. With a
                // stored value of 100 and rows 101 and 105, the tracker becomes 105; if 105 is
                // ignored, it becomes 101.
                trackerId = System.Math.Max(trackerId, log.TraveltransactionlogId);
            }

            // Reached only when the caller enumerates to the end.
            state.LastDeleted = trackerId;
        }

        protected override IEnumerable<Mutation> GetMutationsMoved(MutationCriteria criteria)
        {
            if (!criteria.UserState.Config.SynchronizeCalendar)
                yield break;

            IMutationTrackerState state = GetState(criteria);
            int trackerId = state.LastMoved;

            // The user id is passed twice, once in the position of the user whose trackers are
            // read and once after state.LastMoved.
            foreach (C.TraveltransactionlogMovedAppointmentsTuple log in Catalog.Traveltransactionlog.SelectMovedAppointments(
                criteria.BeginDateRangeUnix, criteria.EndDateRangeUnix, tableNumber, criteria.UserState.UserId, state.LastMoved, criteria.UserState.UserId, criteria.SkipCompleted, this.Connection))
            {
                if (!criteria.UserState.FirstSync)
                {
                    if (factory.IgnoreSet.IsIgnored(log.TraveltransactionlogId))
                        continue;

                    // Reported as a move from this user to the associate now on the appointment.
                    yield return new Mutation(this, MutationType.Moved)
                    {
                        TrackerId = log.TraveltransactionlogId,
                        RecordId = log.RecordId,
                        ExternalId = log.ExternalId,
                        SourceAssociateId = criteria.UserState.UserId,
                        NewAssociateId = log.AppointmentAssociateId
                    };
                }
                trackerId = System.Math.Max(trackerId, log.TraveltransactionlogId);
            }

            state.LastMoved = trackerId;
        }

        protected override IEnumerable<Mutation> GetMutationsAdded(MutationCriteria criteria)
        {
            if (!criteria.UserState.Config.SynchronizeCalendar)
                yield break;

            IMutationTrackerState state = GetState(criteria);

            // On first sync, every appointment already in the date range is reported as Added.
            if (criteria.UserState.FirstSync)
            {
                // These Added mutations carry only a record id and no TrackerId, because they come
                // from the appointment table and not from the log.
                foreach (C.AppointmentNewTuple appointment in Catalog.Appointment.SelectNew(criteria.BeginDateRangeUnix, criteria.EndDateRangeUnix, criteria.UserState.UserId, criteria.SkipCompleted, criteria.ActivityFilter, this.Connection))
                {
                    yield return new Mutation(this, MutationType.Added)
                    {
                        RecordId = appointment.AppointmentId,
                    };
                }
            }

            int trackerId = state.LastInsert;

            foreach (C.TraveltransactionlogNewAppointmentsTuple log in Catalog.Traveltransactionlog.SelectNewAppointments(
                criteria.BeginDateRangeUnix, criteria.EndDateRangeUnix, state.LastInsert, tableNumber, criteria.UserState.UserId, criteria.SkipCompleted, criteria.ActivityFilter, this.Connection))
            {
                // Unlike the other readers, the tracker is advanced before the FirstSync and
                // ignore checks, so those rows are consumed too.
                trackerId = System.Math.Max(trackerId, log.TraveltransactionlogId);

                // On first sync the SelectNew loop above has already reported these appointments,
                // so the log rows are only counted.
                if (criteria.UserState.FirstSync)
                    continue;

                // do not send an update if this user has added this appointment //
                if (factory.IgnoreSet.IsIgnored(log.TraveltransactionlogId))
                    continue;

                yield return new Mutation(this, MutationType.Added)
                {
                    TrackerId = log.TraveltransactionlogId,
                    RecordId = log.RecordId,
                };
            }

            state.LastInsert = trackerId;
        }

        protected override IEnumerable<Mutation> GetMutationsChanged(MutationCriteria criteria)
        {
            if (!criteria.UserState.Config.SynchronizeCalendar)
                yield break;

            IMutationTrackerState state = GetState(criteria);
            int trackerId = state.LastUpdate;

            // Here state.LastUpdate comes before tableNumber, an argument order unlike the deleted
            // and moved queries.
            foreach (C.TraveltransactionlogUpdatedAppointmentsTuple log in Catalog.Traveltransactionlog.SelectUpdatedAppointments(
                criteria.BeginDateRangeUnix, criteria.EndDateRangeUnix, state.LastUpdate, tableNumber, criteria.UserState.UserId, criteria.SkipCompleted, criteria.ActivityFilter, this.Connection))
            {
                if (!criteria.UserState.FirstSync)
                {
                    // do not send an update if this user has updated this appointment //
                    if (factory.IgnoreSet.IsIgnored(log.TraveltransactionlogId))
                        continue;

                    yield return new Mutation(this, MutationType.Changed)
                    {
                        TrackerId = log.TraveltransactionlogId,
                        RecordId = log.RecordId
                    };
                }
                trackerId = System.Math.Max(trackerId, log.TraveltransactionlogId);
            }

            // Uses the same rule as the other trackers: the highest id counted, or the old value
            // if nothing new was counted.
            state.LastUpdate = trackerId;
        }

        /// <summary>
        /// Appointments whose owner differs from the owner recorded in their sync state (of this
        /// server: syncusers.rank is the server id). The recorded owner is set to the new one, so
        /// each move is reported once.
        /// </summary>
        public override IEnumerable<Mutation> GetMutationsGlobal()
        {
            // Without a system-wide config the server id is 0.
            int serverId = factory.Agent.SystemConfig == null ? 0 : factory.Agent.SystemConfig.ServerId;
            // The query result is copied into a list first, so reading has finished before the
            // rows it returned are updated below.
            var moved = new List<C.SyncsoappMovedTuple>(Catalog.Syncsoapp.SelectMovedAppointments(serverId, serverId, this.Connection));
            foreach (C.SyncsoappMovedTuple tuple in moved)
            {
                var syncState = Catalog.Syncsoapp.SelectOne(tuple.SyncsoappId, this.Connection);
                if (syncState != null)
                {
                    // Rewriting the recorded owner to the current one stops the row from matching
                    // on the next run. The log id of this write goes into IgnoreSet, so per-user
                    // change detection does not report the agent's own update.
                    syncState.SoAssociateId = tuple.AppointmentAssociateId;
                    Catalog.Syncsoapp.Update(syncState, this.Connection);
                    factory.IgnoreSet.AddIgnore(Provider.Log.Update(syncState, tuple.AppointmentAssociateId));
                }

                // Yielded even when the sync state row is not found; in that case the owner is not
                // rewritten and the same move can be found again next run.
                yield return new Mutation(this, MutationType.Moved)
                {
                    RecordId = tuple.AppointmentId,
                    SourceAssociateId = tuple.SoAssociateId.GetValueOrDefault(),
                    NewAssociateId = tuple.AppointmentAssociateId
                };
            }
        }
    }
}
