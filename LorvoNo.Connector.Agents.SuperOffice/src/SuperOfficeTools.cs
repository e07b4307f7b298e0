using System;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Common;
using LorvoNo.Connector.Plumbing;

namespace LorvoNo.Connector.Agents.SuperOffice
{
    /// <summary>
    /// SuperOffice keeps times as seconds since 1970-01-01 of the wall clock (local time, no
    /// zone), except the registered/updated stamps, which are UTC.
    /// </summary>
    public static class SuperOfficeTools
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1);

        public static int ToUnixTime(DateTime value)
        {
            return (int)(new DateTime(value.Ticks) - Epoch).TotalSeconds;
        }

        public static int ToUnixTimeUtc(DateTime value)
        {
            return ToUnixTime(value.ToUniversalTime());
        }

        public static DateTime ToDateTime(int value)
        {
            return DateTime.SpecifyKind(Epoch.AddSeconds(value), DateTimeKind.Local);
        }

        public static DateTime GetMidnightNow()
        {
            return DateTime.Now.Date;
        }

        /// <summary>The salutation (mrmrs) list value in the current language, trimmed.</summary>
        public static string FilterMrMrs(string value)
        {
            return (ListInternationalizationSupport.ConvertItem(value) ?? string.Empty).Trim();
        }
    }

    /// <summary>appointment.status codes (CalendaringDispatcherBase.appointmentStatusTag names them in this order).</summary>
    public enum AppointmentStatus : short
    {
        Unknown = 0, NotStarted = 1, Started = 2, Completed = 3, Hidden = 4, Booking = 5, BookingMoved = 6,
        BookingSeen = 7, BookingMovedSeen = 8, BookingDeclined = 9, BookingDeleted = 10, Assignment = 11,
        AssignmentSeen = 12, AssignmentDeclined = 13
    }

    /// <summary>The same codes as a task's state.</summary>
    public enum AppointmentState : short
    {
        Planned = AppointmentStatus.NotStarted, Started = AppointmentStatus.Started, Completed = AppointmentStatus.Completed
    }

    public enum StatusState : short
    {
        NotStarted = AppointmentStatus.NotStarted, Started = AppointmentStatus.Started, Finished = AppointmentStatus.Completed
    }
}

namespace LorvoNo.Connector.Agents.SuperOffice.Backend
{
    public static class Constants
    {
        public static class BaseType
        {
            /// <summary>Initial value of a field value before the getter's value is set.</summary>
            public const string String = "";
        }
    }
}
