/*
 * Writes incoming appointment messages onto diary appointments and decides which messages to skip.
 * UpdateAppointmentCustom overrides the calendar base's per-appointment step. It sets type and
 * task only on insert, and on every call it copies location, all-day and busy status when the
 * message carries them. The two short overloads forward to the base overloads with a fixed last
 * argument. SkipMessage calls SkipMessageBase first, so the direction check comes before the
 * all-day, free and private filters.
 */
using System;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;

namespace LorvoNo.Connector.Agents.SuperOffice.Backend.Handlers
{
    /// <summary>
    /// Base of the appointment handlers: diary entries (type InDiary) with location, all-day and
    /// free/busy taken from the message, and the user's rules for skipping a message.
    /// </summary>
    public abstract class AppointmentHandlerBase : CalendarHandlerBase<IAppointmentMessage>
    {
        public AppointmentHandlerBase(MessageProcessor processor, DataAgent agent)
            : base(processor, agent, false)
        {
        }

        protected override void UpdateAppointmentCustom(IAppointmentMessage message, UserState user, Appointment appointment, bool inserting)
        {
            // Type and task are set only when the row is new, so an update keeps the type and task
            // the appointment already has.
            if (inserting)
            {
                appointment.Type = (short)AppointmentType.InDiary;
                appointment.TaskIdx = user.Config.SuperOfficeSIXSettings.TaskType1;
            }
            // Each field is copied only when the message makes it available, so an absent field
            // leaves the stored value unchanged.
            if (Field.IsAvailable(message.Location))
                appointment.Location = SafeString(message.Location.Value.String, 254);
            if (Field.IsAvailable(message.AllDayEvent))
                appointment.AlldayEvent = (short)(message.AllDayEvent.Value.Bool ? 1 : 0);
            if (Field.IsAvailable(message.BusyStatus))
                appointment.FreeBusy = (short)(message.BusyStatus.Value.Integer == 0 ? 1 : 0);
        }

        protected Appointment InsertAppointment(IAppointmentMessage message, UserState user, DateTime start, DateTime end)
        {
            return InsertAppointment(message, user, start, end, 0);
        }

        protected Appointment UpdateAppointment(IAppointmentMessage message, UserState user, int appointmentId, DateTime start, DateTime end)
        {
            return UpdateAppointment(message, user, appointmentId, start, end, null);
        }

        /// <summary>
        /// True when the user takes no incoming changes (synchronization direction).
        /// </summary>
        protected bool SkipMessageBase(IAppointmentMessage message, UserState user)
        {
            // Only the SixToExternal direction blocks incoming messages; every other direction
            // returns false here.
            if (user.Config.SynchronizationDirectionSettings.SynchronizationDirection == SynchronizationDirection.SixToExternal)
            {
                Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", GetType().Name, " - Skipping message because of synchronisation direction, on user request");
                return true;
            }
            return false;
        }

        /// <summary>
        /// SkipMessageBase, plus the user's choice to leave out all-day, free or private items.
        /// </summary>
        protected bool SkipMessage(IAppointmentMessage message, UserState user)
        {
            if (SkipMessageBase(message, user))
                return true;

            var settings = user.Config.ExternalSettings;
            string reason = null;
            // The checks run in order and the first match sets the reason, so an all-day item that
            // is also free is logged as "all day event". Each check needs both the setting and an
            // available field, so a missing field never causes a skip.
            if (settings.SkipAllDay && Field.IsAvailable(message.AllDayEvent) && message.AllDayEvent.Value.Bool)
                reason = "all day event";
            else if (settings.SkipFreeTime && Field.IsAvailable(message.BusyStatus) && message.BusyStatus.Value.Integer == 0)
                reason = "free time";
            else if (settings.NoPrivateItems && Field.IsAvailable(message.Sensitivity) && message.Sensitivity.Value.Integer > 0)
                reason = "private item";

            if (reason != null)
                Logger.Log(Logger.Level.Debug, "SuperOfficeAgent", GetType().Name, " - Skipping message (" + reason + "), on user request");
            return reason != null;
        }
    }
}
