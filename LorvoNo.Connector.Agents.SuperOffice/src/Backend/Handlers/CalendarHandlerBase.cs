/*
 * Creates, updates and deletes appointment records from incoming calendar messages, and keeps each
 * record's text, visibility row and recurrence rule in step with it. Insert and update first
 * reject items whose start falls outside a date window. They then copy the message fields that are
 * present, resolve a contact from a linked e-mail address and call the subclass hook
 * UpdateAppointmentCustom before the row is saved. Each write goes to both Provider.Catalog and
 * Provider.Log, and the log ids of appointment writes are added to agent.IgnoreSet. Deleting a
 * mother appointment removes its whole group, and a recurrence rule is dropped once nothing uses
 * it.
 */
using System;
using System.Collections.Generic;

using LorvoNo.Connector;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
using LorvoNo.Connector.Agents.SuperOffice.Backend.Dispatchers;
using Newtonsoft.Json;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend.Handlers
{
    /// <summary>
    /// The ICalendarMessage constraint gives access to the reminder, sensitivity, contact, body,
    /// category and recurrence fields read below.
    /// </summary>
    public abstract class CalendarHandlerBase<TMessage> : MessageHandler<TMessage> where TMessage : ICalendarMessage
    {
        /// <summary>
        /// Chooses whether the task provider or the appointment provider receives the rollback
        /// mutation when a group appointment is edited.
        /// </summary>
        protected bool taskHandler;
        /// <summary>
        /// Looked up once from the table mapping and used as the table id for the visibility rows
        /// of appointments.
        /// </summary>
        protected int appointmentTableId;

        public CalendarHandlerBase(MessageProcessor processor, DataAgent agent, bool taskHandler)
            : base(processor, agent)
        {
            this.taskHandler = taskHandler;
            // Indexing the mapping throws if Appointment has no entry, so construction fails early
            // rather than on the first visibility write.
            appointmentTableId = Provider.TableMapping[typeof(Appointment)].TableNumber;
        }

        /// <summary>
        /// Called with inserting true before the row is inserted and with false before it is
        /// updated, so any field set here is saved by that same write.
        /// </summary>
        protected abstract void UpdateAppointmentCustom(TMessage message, UserState user, Appointment appointment, bool inserting);

        /// <summary>
        /// Sets the contact only when a nonzero company id is found. PersonId is written together
        /// with it and may be 0. Example: an address row with ContactId null and PersonId 42, whose
        /// person has ContactId 7, gives ContactId 7 and PersonId 42. An unknown address, or a
        /// person row that cannot be found, leaves the appointment unchanged.
        /// </summary>
        protected void ResolveLinkedContact(Appointment appointment, string linkedContact)
        {
            if (string.IsNullOrEmpty(linkedContact)) return;
            var email = Provider.Catalog.Email.SelectAddress(linkedContact);
            if (email != null)
            {
                // Null ids count as 0, so a row with neither id has no effect.
                int contactId = email.ContactId ?? 0;
                int personId = email.PersonId ?? 0;
                if (contactId == 0 && personId != 0)
                {
                    var person = Provider.Catalog.Person.SelectOne(personId);
                    if (person != null)
                    {
                        contactId = person.ContactId;
                    }
                }
                if (contactId != 0)
                {
                    appointment.ContactId = contactId;
                    appointment.PersonId = personId;
                }
            }            
        }

        /// <summary>
        /// Always inserts a new row and never looks for an existing one. privateOnly true gives
        /// ForAll 0 and ForAssocId set to the user; otherwise ForAll is 1 and ForAssocId is 0.
        /// RecordId and AppointmentId both receive recordId. The row is written to the catalog and
        /// the log, but its log id is not added to the ignore set.
        /// </summary>
        protected Visiblefor SetVisibleFor(int recordId, short tableId, bool privateOnly, UserState user)
        {
            var visibleFor = Visiblefor.GetDefault();
            visibleFor.EncryptedCheck = " ";
            visibleFor.ForAll = privateOnly ? 0 : 1;
            visibleFor.ForAssocId = privateOnly ? user.UserId : 0;
            visibleFor.ForGroupId = 0;
            visibleFor.RecordId = recordId;
            visibleFor.Registered = SuperOfficeTools.ToUnixTimeUtc(DateTime.Now);
            visibleFor.RegisteredAssociateId = user.UserId;
            visibleFor.TableId = tableId;
            visibleFor.Updated = 0;
            visibleFor.UpdatedAssociateId = 0;
            visibleFor.UpdatedCount = 0;
            visibleFor.AppointmentId = recordId;
            Provider.Catalog.Visiblefor.Insert(visibleFor);
            Provider.Log.Insert(visibleFor, user.UserId);
            return visibleFor;
        }

        /// <summary>
        /// Only the first row returned for the table and record is changed, and any further rows
        /// stay as they were. When no row exists it falls back to SetVisibleFor, so the record ends
        /// up with a visibility row in either case.
        /// </summary>
        protected Visiblefor UpdateVisibleFor(int recordId, short tableId, bool privateOnly, UserState user)
        {
            Visiblefor visibleFor = null;
            foreach (var item in Provider.Catalog.Visiblefor.SelectRecord(tableId, recordId))
            {
                visibleFor = item; break;
            }
            if (visibleFor == null)
            {
                return SetVisibleFor(recordId, tableId, privateOnly, user);
            }

            visibleFor.ForAll = privateOnly ? 0 : 1;
            visibleFor.ForAssocId = privateOnly ? user.UserId : 0;            
            visibleFor.Updated = SuperOfficeTools.ToUnixTimeUtc(DateTime.Now);
            visibleFor.UpdatedAssociateId = user.UserId;
            
            Provider.Catalog.Visiblefor.Update(visibleFor);
            Provider.Log.Update(visibleFor, user.UserId);            
            return visibleFor;
        }

        /// <summary>
        /// Returns null without writing anything when the start lies outside the user's current
        /// range. Otherwise it returns the inserted appointment, whose text, visibility row and
        /// ExternalId are already set.
        /// </summary>
        protected Appointment InsertAppointment(TMessage message, UserState user, DateTime start, DateTime end, int recurrenceRuleId)
        {
            var startDateThreshold = user.DateRangeStartNow;
            var endDateThreshold = user.DateRangeEndNow;

            // The window is half-open: a start equal to DateRangeEndNow is rejected. The end time
            // is not checked.
            if (start < startDateThreshold || start >= endDateThreshold)
            {
                Logger.Log(Logger.Level.Debug, this.GetType().Name, "InsertAppointment", 
                    $"Appointment falls outside date range: Start: {startDateThreshold} End: {endDateThreshold} StartDate of item: {start}");
                return null;
            }
            
            Appointment appointment = Appointment.GetDefault();
            appointment.AssociateId = user.UserId;
            appointment.GroupIdx = user.Config.GroupId;            
            appointment.Registered = SuperOfficeTools.ToUnixTimeUtc(DateTime.Now);
            appointment.RegisteredAssociateId = user.UserId;
            // Start and end are converted with ToUnixTime, while the audit timestamps use
            // ToUnixTimeUtc.
            int startTime = SuperOfficeTools.ToUnixTime(start);
            int endTime = SuperOfficeTools.ToUnixTime(end);
            appointment.DoBy = startTime;
            appointment.EndDate = endTime;
            appointment.Status = (short)AppointmentStatus.NotStarted;
            appointment.Type = (short)AppointmentType.InDiary;

			// Set ActiveDate to startTime, so that follow-up reques will be based on start rather than end time:
			appointment.ActiveDate = appointment.DoBy;

            appointment.Location = appointment.RejectReason = string.Empty;
            appointment.RecurrenceRuleId = recurrenceRuleId;

            if (user.Config.PreferredTzLocation!=null)
            {
                appointment.PreferredTZLocation = user.Config.PreferredTzLocation.TZLocationId;
            }

            // The alarm fields are copied only when the message carries them and NoOutlookAlarm is
            // off; otherwise the values from GetDefault stay.
            if (!user.Config.ExternalSettings.NoOutlookAlarm && Field.IsAvailable(message.ReminderSet)) appointment.HasAlarm = (short)(message.ReminderSet.Value.Bool ? 1 : 0);
            if (!user.Config.ExternalSettings.NoOutlookAlarm && Field.IsAvailable(message.ReminderMinutesBeforeStart)) appointment.Alarm = (short)message.ReminderMinutesBeforeStart.Value.Integer;
            // Sensitivity is read here as a bool for Private; the visibility step further down
            // reads the same field as an integer.
            if (Field.IsAvailable(message.Sensitivity)) appointment.Private = (short)(message.Sensitivity.Value.Bool ? 1 : 0);

            // Ids sent in the message take precedence. The linked address is tried only when both
            // ids are still 0, and the default company only after that.
            if (Field.IsAvailable(message.ContactId)) appointment.ContactId = (int)message.ContactId.Value.Integer;
            if (Field.IsAvailable(message.PersonId)) appointment.PersonId = (int)message.PersonId.Value.Integer;

            if (appointment.ContactId==0 &&  appointment.PersonId==0)
            {
                if (Field.IsAvailable(message.LinkedContacts))
                {
                    ResolveLinkedContact(appointment, message.LinkedContacts.Value.String);
                }
            }

            if (appointment.ContactId == 0 && appointment.PersonId == 0)
            {
                if (user.Config.ExternalSettings.UseDefaultCompany)
                {
                    // Only ContactId is set, so PersonId stays 0 for the default company.
                    appointment.ContactId = user.Config.ExternalSettings.DefaultCompany;
                }
            }

            string body = string.Empty;
            if (Field.IsAvailable(message.Body)) body = message.Body.Value.String ?? string.Empty;
            // The text row is inserted before the appointment so that TextId can be set now. Its
            // OwnerId is filled in once the appointment id exists.
            Text text = InsertText(body, user);
            appointment.TextId = text.TextId;

            // The hook runs before the category and recurrence steps below, so a TaskIdx or
            // RecurrenceRuleId it sets can still be replaced there.
            UpdateAppointmentCustom(message, user, appointment, true);

            if (user.Config.SuperOfficeSIXSettings.SyncExternalCategory)
            {
                if (Field.IsAvailable(message.Categories))
                {
                    string categoryOrtask = message.Categories.Value.String;
                    if (!string.IsNullOrEmpty(categoryOrtask))
                    {
                        // A negative result means no match, and then the TaskIdx from GetDefault
                        // or from the hook stays.
                        int taskIdx = agent.TaskCatalog.MatchTask(categoryOrtask.Trim());
                        if (taskIdx >= 0)
                        {
                            appointment.TaskIdx = taskIdx;
                        }
                    }                
                }
            }

            // For an expanded recurring instance the recurrenceRuleId argument is replaced by a
            // Custom rule found or created for ExpandedRecurrenceIdentifier. Passing rule as null
            // forces that lookup, and the pattern start is the user's range start rather than the
            // item start.
            if (Field.IsAvailable(message.IsExpandedRecurringInstance) && message.IsExpandedRecurringInstance.Value.Bool)
            {
                if (Field.IsAvailable(message.ExpandedRecurrenceIdentifier) && !string.IsNullOrWhiteSpace(message.ExpandedRecurrenceIdentifier.Value.String))
                {
                    Recurrencerule rule = null;
                    appointment.RecurrenceRuleId = GetRecurrenceRuleIdForExpandedInstance(user.DateRangeStartNow, message.ExpandedRecurrenceIdentifier.Value.String, user, ref rule);
                }
            }
                
            Provider.Catalog.Appointment.Insert(appointment);
            // Only the appointment's log id goes into the ignore set. The text and visibility log
            // entries written afterwards are not added.
            agent.IgnoreSet.AddIgnore(Provider.Log.Insert(appointment, user.UserId));

            // Debug output only. Any exception from serializing or reselecting is swallowed, so
            // this step cannot stop the insert.
            if (AppointmentDispatcher.IgnoreErrantGlobalMoves)            
            {
                try
                {
                    Logger.Log(Logger.Level.Debug, "SuperOffice", "InsertAppointment", $"Appointment: {JsonConvert.SerializeObject(appointment)}");

                    // Reads the row back by the id the insert gave the appointment, so the logged
                    // record shows what was actually stored.
                    LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Appointment insertedAppointment = Provider.Catalog.Appointment.SelectOne(appointment.AppointmentId);
                    Logger.Log(Logger.Level.Debug, "SuperOffice", "InsertAppointment", $"Inserted Appointment: {JsonConvert.SerializeObject(insertedAppointment)}");
                }
                catch { }
            }

            
            if (message.ExternalId != null)
            {
                // Writes the new appointment id back into the message so that later steps working
                // with the message can see it.
                message.ExternalId.Value = new DataValue(appointment.AppointmentId);
            }

            if (text!=null)
            {
                // The owner becomes known only after the insert, so the text is updated a second
                // time.
                text.OwnerId = appointment.AppointmentId;
                UpdateAppointmentText(text, false, 0);
            }

            bool privateOnly = false;
            // privateOnly is true for any positive Sensitivity value, and it decides whether the
            // visibility row is limited to this user.
            if (Field.IsAvailable(message.Sensitivity)) privateOnly = message.Sensitivity.Value.Integer > 0;
            SetVisibleFor(appointment.AppointmentId, (short)appointmentTableId, privateOnly, user);
            return appointment;
        }

        /// <summary>
        /// Returns null when the appointment is missing, when the start is outside the follow-up
        /// window, or when the record belongs to a group. Otherwise it returns the updated
        /// appointment.
        /// </summary>
        public Appointment UpdateAppointment(TMessage message, UserState user, 
            int appointmentId, DateTime start, DateTime end, int? recurrenceRuleId)
        {
            Appointment appointment = Provider.Catalog.Appointment.SelectOne(appointmentId);
            if (appointment == null)
            {
                Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", GetType().Name, "Could not locate appointment: " + appointmentId);
                return null;
            }

            DateTime now = DateTime.Now;
            DateTime today = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0, DateTimeKind.Local);
            DateTime startDateThreshold = today.AddDays(-user.Config.FollowUpSettings.DaysInPast);
            // The +1 makes the last future day inclusive. Example: today March 10 with DaysInPast
            // 7 and DaysInFuture 30 gives the window [March 3 00:00, April 10 00:00).
            DateTime endDateThreshold = today.AddDays(user.Config.FollowUpSettings.DaysInFuture + 1); // inclusive
            if (start < startDateThreshold || start >= endDateThreshold)
            {
                Logger.Log(Logger.Level.Debug, this.GetType().Name, "UpdateAppointment",
                    $"Appointment falls outside date range: Start: {startDateThreshold} End: {endDateThreshold} StartDate of item: {start}");
                return null;
            }

            // Any record with a nonzero MotherId takes this branch, including a mother whose
            // MotherId is its own id. Only alarm changes are saved. Every other incoming change is
            // undone by queuing a mutation for the record, and null is returned.
            if (appointment.MotherId != null && appointment.MotherId != 0)
            {
                MutationProvider provider = null;
                if (taskHandler) provider = agent.Processor.Providers.TaskProvider;
                else provider = agent.Processor.Providers.AppointmentProvider;

                // It would be much easier to do this on mother appointments, but it just isn't supported. So tweak the child
                if (!user.Config.ExternalSettings.NoOutlookAlarm)
                {
                    // Tracks whether either alarm value really changed, so an unchanged reminder
                    // causes no write and no log entry.
                    bool modified = false;
                    if (Field.IsAvailable(message.ReminderSet))
                    {
                        short value = (short)(message.ReminderSet.Value.Bool ? 1 : 0);
                        if (value != appointment.HasAlarm)
                        {
                            modified = true;
                        }
                        appointment.HasAlarm = value;
                    }
                    if (Field.IsAvailable(message.ReminderMinutesBeforeStart))
                    {
                        short value = (short)message.ReminderMinutesBeforeStart.Value.Integer;
                        if (value != appointment.Alarm)
                        {
                            modified = true;
                        }
                        appointment.Alarm = (short)message.ReminderMinutesBeforeStart.Value.Integer;
                    }
                    if (modified)
                    {
                        Provider.Catalog.Appointment.Update(appointment);
                        agent.IgnoreSet.AddIgnore(Provider.Log.Update(appointment, user.UserId));
                    }
                }

                // An artificial Changed mutation with TrackerId 0 on this record goes to the
                // user's queue, which lets the stored state be sent out again over the edited
                // item.
                Mutation m = new Mutation(provider, MutationType.Changed);
                m.TrackerId = 0;
                m.RecordId = appointmentId;
                m.Artificial = true;
                user.AddMutation(m);
                Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", GetType().Name, "Rolling back user-change to group appointment: " + appointmentId);
                return null;
            }

            int startTime = SuperOfficeTools.ToUnixTime(start);
            int endTime = SuperOfficeTools.ToUnixTime(end);
            appointment.DoBy = startTime;
            appointment.EndDate = endTime;

            // Set ActiveDate to startTime, so that follow-up reques will be based on the current date rather than an older date:
            appointment.ActiveDate = appointment.DoBy;

            // A null argument keeps the stored rule. Any value, including 0, overwrites it.
            if (recurrenceRuleId!=null)
            {
                appointment.RecurrenceRuleId = recurrenceRuleId.Value;
            }

            appointment.Updated = SuperOfficeTools.ToUnixTimeUtc(DateTime.Now);
            appointment.UpdatedAssociateId = user.UserId;

            string body = string.Empty;
            if (Field.IsAvailable(message.Body))
            {
                body = message.Body.Value.String ?? string.Empty;
            }

            // A missing TextId is treated as 0. An existing text gets the body cut to 2045
            // characters by SafeString and is updated with the user's id. Otherwise a new text is
            // inserted and given this appointment as owner.
            Text text = Provider.Catalog.Text.SelectOne(appointment.TextId.GetValueOrDefault());
            if (text!=null)
            {
                text.TextValue = SafeString(body, 2045);
                UpdateAppointmentText(text, true, user.UserId);
            }
            else
            {
                text = InsertText(body, user);
                if (text != null)
                {
                    text.OwnerId = appointment.AppointmentId;
                    UpdateAppointmentText(text, false, 0);
                }
            }
            appointment.TextId = text.TextId;

            if (!user.Config.ExternalSettings.NoOutlookAlarm && Field.IsAvailable(message.ReminderSet)) appointment.HasAlarm = (short)(message.ReminderSet.Value.Bool ? 1 : 0);
            if (!user.Config.ExternalSettings.NoOutlookAlarm && Field.IsAvailable(message.ReminderMinutesBeforeStart)) appointment.Alarm = (short)message.ReminderMinutesBeforeStart.Value.Integer;
            if (Field.IsAvailable(message.Sensitivity)) appointment.Private = (short)(message.Sensitivity.Value.Bool ? 1 : 0);

            // Unlike insert, the linked address is resolved even when the appointment already has
            // a contact, so a matched address replaces the stored contact and person.
            if (Field.IsAvailable(message.LinkedContacts))
            {
                ResolveLinkedContact(appointment, message.LinkedContacts.Value.String);
            }
         
            UpdateAppointmentCustom(message, user, appointment, false);

            bool privateOnly = false;
            if (Field.IsAvailable(message.Sensitivity)) privateOnly = message.Sensitivity.Value.Integer > 0;
            // Visibility is updated before the appointment row itself is written.
            UpdateVisibleFor(appointment.AppointmentId, (short)appointmentTableId, privateOnly, user);

            Provider.Catalog.Appointment.Update(appointment);
            agent.IgnoreSet.AddIgnore(Provider.Log.Update(appointment, user.UserId));
            return appointment;
        }

        /// <summary>
        /// An iterator: nothing is read or deleted until the result is enumerated, and the
        /// recurrence check runs only if enumeration goes on past the last item. A missing record
        /// yields nothing. A standalone or child record is deleted and yielded alone. A mother
        /// deletes and yields every member of its group.
        /// </summary>
        public IEnumerable<Appointment> DeleteAppointment(UserState state, int appointmentId)
        {
            Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", GetType().Name, "Deleting SO appointment...");
            Appointment app = Provider.Catalog.Appointment.SelectOne(appointmentId);

            if (app == null)
            {
                Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", GetType().Name, "SuperOffice appointment is already deleted or unavailable: " + appointmentId);
            }
            else
            {
                // True for independent records (MotherId 0) and for children (MotherId pointing to
                // another record). Only a mother, whose MotherId is its own id, goes to the else
                // branch.
                if (app.MotherId.GetValueOrDefault() == 0 || app.AppointmentId != app.MotherId.GetValueOrDefault())
                {
                    // Children or independant record:
                    DeleteAppointment(state, app);

                    //update mother appointment in outbound journal to permit Outlook-based identifying the master
                    if (app.MotherId.GetValueOrDefault() != 0)
                    {
                        // The ids of the other group members are gathered first, skipping the
                        // appointment being deleted.
                        var childs = new List<int>();
                        foreach (AppointmentIdsTuple child in Provider.Catalog.Appointment.SelectGroupIds(app.MotherId.GetValueOrDefault()))
                        {
                            if (child.AppointmentId == appointmentId) continue;
                            childs.Add(child.AppointmentId);
                        }

                        foreach (var childId in childs)
                        {
                            // A bare appointment that carries only the id is enough for the log
                            // entry. No catalog row is changed here, and these log ids are not
                            // ignored.
                            var childToDelete = new LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Appointment();
                            childToDelete.AppointmentId = childId;
                            var transactionId = Provider.Log.Update(childToDelete, state.UserId);
                            Logger.Log(Logger.Level.Debug, $"Creating update travel transaction log entry for updated mother/child appointment: {childId} ttl: {transactionId}");
                        }
                    }


                    yield return app;
                }
                else
                {
                    // The group is copied into a list before any row is deleted, so the query is
                    // not read while its rows are being removed.
                    var deletes = new List<Appointment>();
                    foreach (Appointment child in Provider.Catalog.Appointment.SelectGroup(app.MotherId.GetValueOrDefault()))
                    {
                        deletes.Add(child);
                    }
                    foreach (Appointment child in deletes)
                    {
                        DeleteAppointment(state, child);
                    }
                    foreach (Appointment child in deletes)
                    {
                        yield return child;
                    }
                }

                // Runs after the deletes, so the usage count no longer includes the removed rows.
                if (app != null && app.RecurrenceRuleId.HasValue && app.RecurrenceRuleId.Value != 0)
                {
                    CheckRecurrenceRuleUsageForExpandedInstance(app.RecurrenceRuleId.Value, state);
                }
            }
       }
       

        /// <summary>
        /// Removes one appointment together with its visibility rows and, for mothers or
        /// independent records, its text. The appointment row is deleted last, and only its log id
        /// is added to the ignore set.
        /// </summary>
        private void DeleteAppointment(UserState state, Appointment appointment)
        {
            if (appointment.MotherId == null || appointment.MotherId == 0 || appointment.MotherId == appointment.AppointmentId)
            {
                // Delete textField only for mother/independant appointments:
                Text text = Provider.Catalog.Text.SelectOne(appointment.TextId.GetValueOrDefault());
                if (text != null)
                {
                    DeleteAppointmentText(text, appointment.AppointmentId, state.UserId);
                }
            }

            // Visibility rows are copied into a list first so that deleting them does not disturb
            // the select being read.
            List<Visiblefor> deletes = new List<Visiblefor>();
            // The table id comes from the mapping of the runtime type rather than from the cached
            // appointmentTableId.
            foreach (var visibleFor in Provider.Catalog.Visiblefor.SelectRecord(Provider.TableMapping[appointment.GetType()].TableNumber, appointment.AppointmentId))
            {
                deletes.Add(visibleFor);
            }
            foreach (var visibleFor in deletes)
            {
                Provider.Catalog.Visiblefor.Delete(visibleFor.VisibleForId);
                Provider.Log.Delete(visibleFor, state.UserId);
            }

            Provider.Catalog.Appointment.Delete(appointment.AppointmentId);
            agent.IgnoreSet.AddIgnore(Provider.Log.Delete(appointment, state.UserId));
            Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", GetType().Name, "--- Deleted appointment: " + appointment.AppointmentId);
        }

        /// <summary>
        /// The ref parameter lets a caller reuse a rule it already has: the rule is calculated only
        /// when null. The result is 0 when there is no rule.
        /// </summary>
        protected int GetRecurrenceRuleIdForExpandedInstance(DateTime patternStart, string externalRecurrenceId, UserState user, ref Recurrencerule rule)
        {
            if (rule == null)
            {
                rule = CalculateRecurrenceRuleForExpandedInstance(patternStart, externalRecurrenceId, user);
            }
            if (rule == null)
            {
                return 0;
            }
            return rule.RecurrenceRuleId;
        }

        /// <summary>
        /// Finds the rule linked to this user and external instance id through the sync table, or
        /// starts a new default rule. The rule is forced to the Custom pattern and spans from
        /// patternStart to the user's range end. A new rule is always inserted; an existing one is
        /// updated only if its pattern or dates changed.
        /// </summary>
        protected Recurrencerule CalculateRecurrenceRuleForExpandedInstance(DateTime patternStart, string externalRecurrenceId, UserState user)
        {
            Recurrencerule rule = null;            
            SyncsoappRecurrenceRuleTuple calcRtObj = Provider.Catalog.Syncsoapp.SelectRecurrenceRuleOnExternalInstanceId(user.UserId, externalRecurrenceId);
            if (calcRtObj != null)
            {
                rule = Provider.Catalog.Recurrencerule.SelectOne(calcRtObj.RecurrenceRuleId.GetValueOrDefault());
            }

            bool insert = false;
            bool changed = false;
            if (rule == null)
            {
                insert = true;
                rule = Recurrencerule.GetDefault();
            }            
            if (rule.Pattern != (short)Recurrencerule.Patterns.Custom)
            {
                rule.Pattern = (short)Recurrencerule.Patterns.Custom; // no fixed pattern. expanded instance.
                changed = true;
            }            

            // patternStart is turned into local time before conversion. The end date always
            // follows the user's current range end, so an existing rule is updated whenever that
            // range has moved.
            int startDateAsInt = SuperOfficeTools.ToUnixTime(patternStart.ToLocalTime()); 
            int endDateAsInt = SuperOfficeTools.ToUnixTime(user.DateRangeEndNow);
            if (rule.StartDate != startDateAsInt || rule.EndDate != endDateAsInt)
            {
                rule.StartDate = startDateAsInt;
                rule.EndDate = endDateAsInt;
                changed = true;
            }
            if (insert)
            {
                rule.Registered = SuperOfficeTools.ToUnixTimeUtc(DateTime.Now);
                rule.RegisteredAssociateId = user.UserId;
                Provider.Catalog.Recurrencerule.Insert(rule);
                Provider.Log.Insert(rule, user.UserId);
            }
            else if (changed)
            {
                rule.Updated = SuperOfficeTools.ToUnixTimeUtc(DateTime.Now);
                rule.UpdatedAssociateId = user.UserId;
                Provider.Catalog.Recurrencerule.Update(rule);
                Provider.Log.Update(rule, user.UserId);
            }
            return rule;            
        }

        /// <summary>
        /// Returns true only when the rule was deleted. A non-positive id returns false at once. A
        /// missing usage row counts as 0 uses, so the rule is then deleted.
        /// </summary>
        protected bool CheckRecurrenceRuleUsageForExpandedInstance(int recurrenceRuleId, UserState user)
        {
            if (recurrenceRuleId > 0)
            {                
                RecurrenceruleUsageCountTuple summaryCountObj =  Provider.Catalog.Recurrencerule.SelectRecurrenceUsageCount(recurrenceRuleId);
                int count = 0;
                if (summaryCountObj != null)
                    count = summaryCountObj.UsageCount;

                if (count < 1)
                {
                    Logger.Log(Logger.Level.Debug, "AppointmentHandler", "CheckRecurrenceRuleUsageForExpandedInstance", "Deleting recurrence rule (not in use anymore): " + recurrenceRuleId);
                    // The log entry needs only the id, so a bare rule object is used instead of
                    // reading the row.
                    var rule = new Recurrencerule();
                    rule.RecurrenceRuleId = recurrenceRuleId;
                    Provider.Catalog.Recurrencerule.Delete(recurrenceRuleId);
                    Provider.Log.Delete(rule, user.UserId);
                    return true;
                }
            }
            return false;
        }
    }
}
