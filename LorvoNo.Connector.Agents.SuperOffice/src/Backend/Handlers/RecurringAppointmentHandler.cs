/*
 * Synchronizes a recurring appointment message into SuperOffice by expanding its recurrence
 * pattern into one ordinary appointment per instance inside the user's date window. ProcessMessage
 * indexes the series' stored mappings by day in SyncsoappBookmark objects, then matches each
 * generated instance or exception against them to insert, update, skip on an unchanged hash, or
 * delete. All instances share one Recurrencerule, which GetRecurrenceRuleId and
 * CalculateRecurrenceRule create or refresh on first need. Afterwards, unmatched mappings inside
 * the window are deleted and the rule is dropped if unused. Removal messages go to
 * DeleteAppointments, which ends with the same rule check.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend.Handlers
{
    /// <summary>
    /// Handles Recurring Appointments, generates normal appointments for each instance
    /// </summary>
    public class RecurringAppointmentHandler : AppointmentHandlerBase
    {
        /// <summary>
        /// Adds no state of its own beyond what the base handler keeps.
        /// </summary>
        public RecurringAppointmentHandler(MessageProcessor processor, DataAgent agent)
            : base(processor, agent)
        {}

        /// <summary>
        /// Returns Error when the source user, its local user, the external id or the recurrence
        /// pattern cannot be resolved, and Skip when SkipMessageBase rejects the whole message.
        /// Otherwise it returns Success once every instance in the window is processed. An
        /// exception thrown while processing instances returns Error before the stale-instance
        /// cleanup runs, so no mappings are deleted in that case.
        /// </summary>
        public override MessageProcessingResult ProcessMessage(IAppointmentMessage message, MessageAction action)
        {
            Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentRecurringMessage", "Handling message: " + message.Id + " action: " + action);
            // Without a source user there is no account to map the series to, so the message fails
            // before any lookup.
            if (!Field.IsAvailable(message.SourceUser))
            {
                Logger.Log(Logger.Level.Error, "SuperOfficeAgent", "AppointmentRecurringMessage", " - Unable to retrieve source user");
                return MessageProcessingResult.Error;
            }
            UserState user = Agent.FindUser((int)message.SourceUser.Value.Integer);
            if (user == null)
            {
                Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentRecurringMessage", " - Unable to locate destination user.");
                return MessageProcessingResult.Error;
            }

            // Removal is handled before the origin check and the pattern parse, so a delete goes
            // through even when the message carries no recurrence pattern.
            if (action == MessageAction.Removed)
            {
                return DeleteAppointments(message, user);
            }

            // ignore on which this agent is the origin
            if (SkipMessageBase(message, user))
                return MessageProcessingResult.Skip;

            // resolve external ID from message
            IMessageId extid = message.Id.Value.GetDirect<IMessageId>();
            // ExtendedKey identifies the whole series, and every mapping lookup below keys on its
            // string form, so without it there is nothing to match against.
            if (extid == null || extid.ExtendedKey == null)
            {
                Logger.Log(Logger.Level.Error, "SuperOfficeAgent", GetType().Name, "Unable to resolve external id of message, dropping action..");
                return MessageProcessingResult.Error;
            }

            // convert to recurring message
            IRecurrencePatternIterator patternIterator = null;
            // GetDirect may throw on a pattern it cannot read. The catch only logs, which leaves
            // patternIterator null so the check after it returns Error.
            try
            {
                if (!Field.IsAvailable(message.RecurrencePattern))
                {
                    Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentRecurringMessage", "No recurrence pattern available");
                    return MessageProcessingResult.Error;
                }
                patternIterator = message.RecurrencePattern.Value.GetDirect<IRecurrencePatternIterator>();
            }
            catch (Exception ex)
            {
                Logger.Log(Logger.Level.Error, "SuperOfficeAgent", "AppointmentRecurringMessage", "Unable to parse recurrence pattern: " + ex.ToString());
            }
            if (patternIterator == null)
            {
                Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentRecurringMessage", "Unable to open recurrence pattern iterator interface on message");
                return MessageProcessingResult.Error;
            }

            // fetch existing syncstate info
            Syncsoapp existingSyncSoapp =
                Provider.Catalog.Syncsoapp.SelectExternalOne(user.UserId, DAL.Constants.Appointment, extid.ExtendedKey.ToString());
            // A plain-appointment mapping under the same external key means the item was
            // synchronized earlier as a single appointment. That copy is redirected as a Removed
            // normal-appointment message before instances are created, so the item is not kept
            // twice.
            if (existingSyncSoapp != null)
            {
                // if a normal appointment already exists for the external id, it must have been converted to recurring
                Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentRecurringMessage", "Appointment has been moved from normal appointment to recurring appointment, deleting normal appointment");
                // delete normal appointment
                processor.RedirectMessageAsNormalAppointment(message, MessageAction.Removed);
            }

            // fetch existing sync bookmarks
            SortedDictionary<int, SyncsoappBookmark> bookmarksByDate = new SortedDictionary<int, SyncsoappBookmark>();
            // Each stored mapping of this series is keyed by the day of its DoBy. The value is
            // converted to a DateTime, cropped to midnight with Date, and turned back into Unix
            // seconds. A mapping at 14:30 and an instance at 09:00 on the same day therefore share
            // one key.
            foreach (Syncsoapp state in Provider.Catalog.Syncsoapp.SelectRecurringExternal(user.UserId, extid.ExtendedKey.ToString()))
            {
                SyncsoappBookmark bookmark = new SyncsoappBookmark();
                bookmark.SyncState = state;
                bookmark.Visited = false;

                // crop, subtract time component
                DateTime dt = SuperOfficeTools.ToDateTime(state.DoBy.GetValueOrDefault());
                int dayNumber = SuperOfficeTools.ToUnixTime(dt.Date);

                // The indexer overwrites, so when several mappings fall on one day only the last
                // one read is kept in the index.
                bookmarksByDate[dayNumber] = bookmark;
            }

            // attempt to find / create recurrence rule
            Recurrencerule rule = null;

            // create appointments for all instances
            DateTime start = user.DateRangeStartNow;
            // The window bounds are read once, so the instance expansion and the stale-mapping
            // check after the loop use the same start and end.
            DateTime end = user.DateRangeEndNow;
            // This series-level hasher is never modified below; each regular instance hashes its
            // own clone.
            MessageHasher hasher = message.MessageHash.Value.GetValue<MessageHasher>();
            // Evaluated once for the series. When true, regular instances are skipped, but
            // exceptions are still checked one by one against their own message.
            bool shouldSkipMessage = SkipMessage(message, user);
            try
            {
                // GetInstances yields regular instances and exceptions between start and end. Each
                // is matched to a mapping by the local calendar day of its UTC start.
                foreach (IRecurrencePatternInstance instance in patternIterator.GetInstances(start, end))
                {
                    Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentRecurringMessage", "Recurring instance: " +
                        "Start = " + instance.StartDate + 
                        ", End = " + instance.EndDate + 
                        ", Exception = " + instance.IsException);

                    SyncsoappBookmark exists = null;
                    SortedDictionary<int, SyncsoappBookmark> bookmarks = bookmarksByDate;
                    bookmarks.TryGetValue(SuperOfficeTools.ToUnixTime(instance.StartDateUtc.ToLocalTime().Date), out exists);

                    Syncsoapp existingMapping = null;
                    // The bookmark is marked visited before any skip or hash check, so a matched
                    // mapping is never treated as stale, even when its instance is skipped or left
                    // unchanged.
                    if (exists != null)
                    {
                        existingMapping = exists.SyncState;
                        exists.Visited = true;
                    }

                    Appointment superOfficeAppointment = null;

                    // is direct instance
                    if (!instance.IsException)
                    {
                        if (shouldSkipMessage)
                        {
                            Logger.Log(Logger.Level.Info, "SuperOfficeAgent", GetType().Name, "Skipping recurring instance");
                            continue;
                        }
                        // calculate message hash
                        MessageHasher hasherIns = hasher.Clone() as MessageHasher;
                        // Cloning keeps the series hasher intact for the next instance. Adding
                        // this occurrence's start and end makes the hash change when only this
                        // occurrence moves, and gives each instance of one series a distinct hash.
                        hasherIns.Add(instance.StartDateUtc);
                        hasherIns.Add(instance.EndDateUtc);
                        string messageHash = hasherIns.ComputeHashString();

                        // create new appointment
                        if (existingMapping == null)
                        {
                            // A new instance gets the shared rule id, which is computed on first
                            // use and reused through the ref parameter. Its mapping is stored with
                            // the series external id and the instance hash.
                            superOfficeAppointment = InsertAppointment(message, user, instance.StartDateUtc.ToLocalTime(), instance.EndDateUtc.ToLocalTime(), GetRecurrenceRuleId(patternIterator, extid, user, ref rule));
                            // No mapping is recorded here when the insert returns null.
                            if (superOfficeAppointment != null)
                                user.UpdateRecurringAppointment(Provider, superOfficeAppointment, extid, messageHash);

                            continue;
                        }

                        // ignore duplicate hash values
                        if(messageHash != null && existingMapping.ExternalHash != null)
                        {
                            // Equal non-null hashes mean neither the series nor this occurrence's
                            // times changed since the last sync. A null on either side always
                            // falls through to an update.
                            if(messageHash == existingMapping.ExternalHash)
                            {
                                Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentRecurringMessage", "Appointment hash equal to message hash, dropping change.");
                                continue;
                            }
                        }
                        // update it
                        superOfficeAppointment = UpdateAppointment(message, user, existingMapping.AppointmentId.GetValueOrDefault(),
                            instance.StartDateUtc.ToLocalTime(), instance.EndDateUtc.ToLocalTime(), GetRecurrenceRuleId(patternIterator, extid, user, ref rule));

                        // Only the appointment and the new hash are passed here; the external id
                        // was recorded when the mapping was inserted.
                        if (superOfficeAppointment != null)
                            user.UpdateRecurringAppointment(Provider, superOfficeAppointment, messageHash);
                    }
                    // is exception to recurring appointment
                    else
                    {
                        // fetch existing bookmark for exception
                        if (existingMapping == null)
                        {
                            // The exception's appointment is written with the exception's own
                            // start, so its mapping sits under that day. When that day differs
                            // from the instance's start day, the first lookup misses and this
                            // second lookup finds the mapping.
                            exists = null;
                            bookmarks = bookmarksByDate;
                            bookmarks.TryGetValue(SuperOfficeTools.ToUnixTime(instance.Exception.StartDateUtc.ToLocalTime().Date), out exists);
                            if (exists != null)
                            {
                                existingMapping = exists.SyncState;
                                exists.Visited = true;
                            }
                        }

                        // create / update exception
                        if (!instance.Exception.Deleted)
                        {
                            // OpenException returns a message for this single exception. It
                            // replaces the series message for the skip check, hashing, insert and
                            // update.
                            IAppointmentMessage ex = message.Exception.Value.GetDirect<IAppointmentExceptionManager>().OpenException(instance);
                            if (ex == null)
                            {
                                Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentRecurringMessage", "Unable to open recurring exception message! index = " + instance.Exception.Index);
                            }
                            else
                            {
                                // Skipping here only suppresses the write; any mapping found above
                                // stays visited and is not removed as stale.
                                if (SkipMessage(ex, user))
                                {
                                    Logger.Log(Logger.Level.Info, "SuperOfficeAgent", GetType().Name, "Skipping recurrence exception instance");
                                }
                                else
                                {
                                    string hashStr = null;
                                    if (ex != null && ex.MessageHash != null)
                                    {
                                        // The exception's hasher comes from its own message and is
                                        // extended with the exception's start and end, like the
                                        // regular-instance hash. If the value is empty, hashStr
                                        // stays null and the duplicate check below cannot match.
                                        IDataValue dv = ex.MessageHash.Value;
                                        if (dv != null)
                                        {
                                            MessageHasher hasherEx = dv.GetDirect<MessageHasher>();
                                            hasherEx.Add(instance.Exception.StartDateUtc);
                                            hasherEx.Add(instance.Exception.EndDateUtc);
                                            hashStr = hasherEx.ComputeHashString();
                                        }
                                        else
                                        {
                                            Logger.Log(Logger.Level.Info, "SuperOfficeAgent", GetType().Name, "Empty message hash for exception message!");
                                        }
                                    }
                                    // Exceptions with their own external id are mapped under it,
                                    // and others fall back to the series id. The rule lookup still
                                    // uses the series id, so exceptions share the series' rule.
                                    IMessageId exid = instance.Exception.ExternalId ?? extid;
                                    Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "AppointmentRecurringMessage", "Recurring external id: " + exid.ExtendedKey + " instance id: " + exid.InstanceKey);

                                    // This follows the same rule as regular instances. With no
                                    // mapping the appointment is inserted, equal non-null hashes
                                    // drop the change, and anything else updates the mapped
                                    // appointment.
                                    if (existingMapping == null)
                                    {
                                        superOfficeAppointment = InsertAppointment(ex, user, instance.Exception.StartDateUtc.ToLocalTime(), instance.Exception.EndDateUtc.ToLocalTime(),
                                            GetRecurrenceRuleId(patternIterator, extid, user, ref rule));
                                        if (superOfficeAppointment != null)
                                            user.UpdateRecurringAppointment(Provider, superOfficeAppointment, exid, hashStr);
                                    }
                                    else
                                    {
                                        // ignore duplicate hash values
                                        if (hashStr != null && existingMapping.ExternalHash != null && hashStr == existingMapping.ExternalHash)
                                        {
                                            Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentRecurringMessage", "Appointment hash equal to message hash, dropping change.");
                                        }
                                        else
                                        {
                                            // update it
                                            superOfficeAppointment = UpdateAppointment(ex, user, existingMapping.AppointmentId.GetValueOrDefault(),
                                                instance.Exception.StartDateUtc.ToLocalTime(), instance.Exception.EndDateUtc.ToLocalTime(),
                                                GetRecurrenceRuleId(patternIterator, extid, user, ref rule));

                                            if (superOfficeAppointment != null)
                                                user.UpdateRecurringAppointment(Provider, superOfficeAppointment, hashStr);
                                        }
                                    }
                                }
                                // RecurrenceClose is only logged; it does not change what was
                                // written.
                                if (ex != null && ex.RecurrenceClose != null)
                                {
                                    Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentRecurringMessage", "Close exception: " + ex.RecurrenceClose.Value.Bool);
                                }
                            }
                        }
                        // delete exception instance
                        else
                        {
                            // A deleted exception removes its mapped appointment; with no mapping
                            // there is nothing to remove. Each appointment yielded by
                            // DeleteAppointment is then passed to DeleteAppointmentGlobal.
                            if (existingMapping != null)
                            {
                                foreach (Appointment app in DeleteAppointment(user, existingMapping.AppointmentId.GetValueOrDefault()))
                                {
                                    user.DeleteAppointmentGlobal(Provider, app);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the loop ends the whole message with Error. Appointments already
                // written in this pass remain, and the stale cleanup and the rule check are
                // skipped.
                Logger.Log(Logger.Level.Error, "SuperOfficeAgent", "AppointmentRecurringMessage", "Unable to handle recurring message: " + ex.Message);
                Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", "AppontmentRecurringMessage", ex.ToString());

                return MessageProcessingResult.Error;
            }

            // delete stale instances
            foreach (SyncsoappBookmark bookmark in bookmarksByDate.Values)
            {
                // A mapping no instance matched between the window start and end is deleted when
                // its appointment lies inside the current window; ones outside it are kept.
                DateTime bookmarkDate = SuperOfficeTools.ToDateTime(bookmark.SyncState.DoBy.GetValueOrDefault());
                // The bounds are inclusive. For example, with a window from day 0 to day 90, an
                // unvisited mapping on day 40 is deleted, while one on day -5 is kept because this
                // pass could not have generated it.
                if (!bookmark.Visited && bookmarkDate >= start && bookmarkDate <= end)
                {
                    Logger.Log(Logger.Level.Info, "SuperOfficeAgent", "AppointmentRecurringMessage", "Stale recurrance instance, deleting: AppointmentId = " + bookmark.SyncState.AppointmentId);
                    foreach (Appointment app in DeleteAppointment(user, bookmark.SyncState.AppointmentId.GetValueOrDefault()))
                    {
                        user.DeleteAppointmentGlobal(Provider, app);
                    }
                }
            }
            // rule is set only when GetRecurrenceRuleId ran for an insert or update in this pass.
            // The check deletes the rule when no appointment references it.
            if (rule != null)
            {
                // recurrence rule might not be in use anymore
                CheckRecurrenceRuleUsage(rule.RecurrenceRuleId, user);
            }

            return MessageProcessingResult.Success;
        }

        /// <summary>
        /// Resolves the series' rule on the first call and caches it in the caller's variable
        /// through ref, so later calls in the same message reuse it unless CalculateRecurrenceRule
        /// returned null. Returns 0 when no rule is obtained.
        /// </summary>
        protected int GetRecurrenceRuleId(IRecurrencePatternIterator iterator, IMessageId externalId, UserState user, ref Recurrencerule rule)
        {
            if (rule == null)
            {
                rule = CalculateRecurrenceRule(iterator, externalId, user);
            }
            if (rule == null)
                return 0;
            return rule.RecurrenceRuleId;
        }

        /// <summary>
        /// Attempts to resolve the current recurrence rule of this series, or otherwise create a new recurrence rule
        /// </summary>
        /// <param name="iterator"></param>
        /// <returns></returns>
        protected Recurrencerule CalculateRecurrenceRule(IRecurrencePatternIterator iterator, IMessageId externalId, UserState user)
        {
            Recurrencerule rule = null;
            // The rule id is found through the sync mappings of the series external key. When this
            // lookup finds nothing, or the referenced rule row cannot be loaded, a default rule is
            // created below.
            SyncsoappRecurrenceRuleTuple existingRecurrenceRuleInfo =
                Provider.Catalog.Syncsoapp.SelectRecurrenceRule(user.UserId, externalId.ExtendedKey.ToString());
            if (existingRecurrenceRuleInfo != null)
            {
                rule = Provider.Catalog.Recurrencerule.SelectOne(existingRecurrenceRuleInfo.RecurrenceRuleId.GetValueOrDefault());
            }

            bool wasCreated = false;
            bool changes = false;
            if (rule == null)
            {
                wasCreated = true;
                rule = Recurrencerule.GetDefault();
            }
            // The stored pattern is forced to Custom. The start is the pattern's start in local
            // time and the end is the user's window end, so the end date moves forward with the
            // window.
            if (rule.Pattern != (short)Recurrencerule.Patterns.Custom)
            {
                rule.Pattern = (short)Recurrencerule.Patterns.Custom;
                changes = true;
            }

            int startDate = SuperOfficeTools.ToUnixTime(iterator.PatternStartDate.ToLocalTime());
            int endDate = SuperOfficeTools.ToUnixTime(user.DateRangeEndNow);
            // For example, if neither date moved and the pattern is already Custom, changes stays
            // false and an existing rule is not written at all.
            if (rule.StartDate != startDate || rule.EndDate != endDate)
            {
                rule.StartDate = startDate;
                rule.EndDate = endDate;
                changes = true;
            }

            // A new rule is inserted with registration stamps. An existing one is updated with
            // update stamps only when something changed. Both kinds of write also go to
            // Provider.Log.
            if (wasCreated)
            {
                rule.Registered = SuperOfficeTools.ToUnixTimeUtc(DateTime.Now);
                rule.RegisteredAssociateId = user.UserId;
                Provider.Catalog.Recurrencerule.Insert(rule);
                Provider.Log.Insert(rule, user.UserId);
            }
            else if (changes)
            {
                rule.Updated = SuperOfficeTools.ToUnixTimeUtc(DateTime.Now);
                rule.UpdatedAssociateId = user.UserId;
                Provider.Catalog.Recurrencerule.Update(rule);
                Provider.Log.Update(rule, user.UserId);
            }

            return rule;
        }

        /// <summary>
        /// Returns true only when the id is positive and the usage count is below 1, in which case
        /// the rule is deleted. A missing count row is treated as 0.
        /// </summary>
        protected bool CheckRecurrenceRuleUsage(int recurrenceRuleId, UserState user)
        {
            // verify if recurrence rule is still used by any appointment
            if(recurrenceRuleId > 0)
            {
                RecurrenceruleUsageCountTuple usage = Provider.Catalog.Recurrencerule.SelectRecurrenceUsageCount(recurrenceRuleId);
                int usageCount = 0;
                if (usage != null) usageCount = usage.UsageCount;

                if (usageCount < 1)
                {
                    Logger.Log(Logger.Level.Info, "RecurringAppointmentHandler", "CheckRecurrenceRuleUsage", 
                        "Deleting recurrence rule (not in use anymore): " + recurrenceRuleId);
                    // The delete log entry takes a Recurrencerule object, so a stub carrying only
                    // the id is built for it.
                    Recurrencerule recurrenceRule = new Recurrencerule();
                    recurrenceRule.RecurrenceRuleId = recurrenceRuleId;
                    Provider.Catalog.Recurrencerule.Delete(recurrenceRuleId);

                    Provider.Log.Delete(recurrenceRule, user.UserId);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes every appointment mapped to the series. Returns Error only when the external id
        /// is unusable, and Success otherwise, including when no mapping is found.
        /// </summary>
        protected MessageProcessingResult DeleteAppointments(IAppointmentMessage message, UserState user)
        {
            IMessageId extid = message.Id.Value.GetDirect<IMessageId>();
            if (extid == null || extid.ExtendedKey == null)
            {
                Logger.Log(Logger.Level.Info, "SuperOfficeAgent", GetType().Name, "Unable to resolve external id of message, dropping action..");
                return MessageProcessingResult.Error;
            }

            // resolve existing recurrence rule
            SyncsoappRecurrenceRuleTuple recurrenceRuleInfo = Provider.Catalog.Syncsoapp.SelectRecurrenceRule(user.UserId, extid.ExtendedKey.ToString());

            // resolve all syncstates based on external id
            List<Syncsoapp> bookmarks = new List<Syncsoapp>();
            // The rule info above is read before any appointment is deleted, so its id is still at
            // hand for the usage check at the end.
            foreach (Syncsoapp state in Provider.Catalog.Syncsoapp.SelectRecurringExternal(user.UserId, extid.ExtendedKey.ToString()))
                bookmarks.Add(state);

            // if none can be found, attempt to lookup one by one the instance keys
            if (bookmarks.Count < 1 && !String.IsNullOrEmpty(extid.InstanceKey.ToString()))
            {
                // The instance key is tried only when the series key finds no mappings.
                foreach (Syncsoapp state in Provider.Catalog.Syncsoapp.SelectRecurringExternalInstanceKey(user.UserId, extid.InstanceKey.ToString()))
                    bookmarks.Add(state);

                if (bookmarks.Count > 0)
                {
                    Logger.Log(Logger.Level.Info, "RecurringAppointmentHandler", "DeleteAppointments", "Resolving deletion by external instance id!: " + extid.ExtendedKey + " instance key: " + extid.InstanceKey);
                }
            }

            // iterate over all syncstates found
            foreach(Syncsoapp syncstate in bookmarks)
            {
                Logger.Log(Logger.Level.Info, "RecurringAppointmentHandler", "DeleteAppointments", "Deleting appointment: " + syncstate.AppointmentId);
                int deleteCount = 0;
                // determine soft-delete
                if (user.Config.ExternalSettings.SoftDelete)
                {
                    // With soft delete on, an appointment whose DoBy is at or before now is kept
                    // and marked Completed instead of being deleted. Future appointments, and ones
                    // that cannot be loaded, fall through to the hard delete.
                    Appointment app = Provider.Catalog.Appointment.SelectOne(syncstate.AppointmentId.GetValueOrDefault());
                    if (app != null)
                    {
                        int doByDateTime = SuperOfficeTools.ToUnixTime(DateTime.Now);
                        if (app.DoBy <= doByDateTime)
                        {
                            Logger.Log(Logger.Level.Info, "SuperOfficeAgent", GetType().Name, "Appointment occurs in the past, marking it as completed");
                            app.Status = (short?)Appointment.Statuses.Completed;
                            Provider.Catalog.Appointment.Update(app);
                            // The log entry returned by the update is added to the agent's ignore
                            // set, and continue skips the hard delete for this mapping.
                            agent.IgnoreSet.AddIgnore(
                                Provider.Log.Update(app, user.UserId));

                            // To speed up the update and re-generation of the message, call this method instead of best practice
                            user.DeleteAppointmentGlobal(Provider, app);

                            // ignore below
                            continue;
                        }
                    }
                }
                // DeleteAppointment yields each removed appointment. A zero count only logs; it
                // does not fail the message.
                foreach (Appointment app in DeleteAppointment(user, syncstate.AppointmentId.GetValueOrDefault()))
                {
                    user.DeleteAppointmentGlobal(Provider, app);
                    deleteCount++;
                }
                if (deleteCount < 1)
                {
                    Logger.Log(Logger.Level.Info, "RecurringAppointmentHandler", "DeleteAppointments", " - not found: " + syncstate.AppointmentId);
                }
            }


            // check recurrence rule
            if (recurrenceRuleInfo != null)
            {
                // GetValueOrDefault turns a missing id into 0, which CheckRecurrenceRuleUsage
                // ignores.
                CheckRecurrenceRuleUsage(recurrenceRuleInfo.RecurrenceRuleId.GetValueOrDefault(), user);
            }

            return MessageProcessingResult.Success;
        }

        /// <summary>
        /// Pairs a stored mapping with whether an instance in the current window matched it.
        /// Unvisited ones inside the window are deleted as stale.
        /// </summary>
        private class SyncsoappBookmark
        {
            /// <summary>
            /// The stored mapping row; its DoBy gives the day key, and its AppointmentId gives the
            /// appointment to update or delete.
            /// </summary>
            public Syncsoapp SyncState;
            /// <summary>
            /// Set by ProcessMessage when an instance's start day, or an exception's own start day,
            /// matches this mapping. Bookmarks are rebuilt on every call, so this starts false for
            /// each message.
            /// </summary>
            public bool Visited;
        }
    }
}
