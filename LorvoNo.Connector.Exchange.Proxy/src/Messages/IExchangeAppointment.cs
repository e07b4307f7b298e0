/*
 * Appointment view over an Exchange message: text fields, timing, reminders, and recurrence with
 * exception occurrences.
 */
using System;
using LorvoNo.Connector.Messages;

namespace LorvoNo.Connector.Exchange.Proxy.Messages
{
	public interface IExchangeAppointment : IExchangeMessage
	{
		bool IsRecurring { get; set; }

		string Body { get; set; }

		string Subject { get; set; }

		string[] Categories { get; set; }

		/// <summary>
		/// The contact link members are read-only through this interface.
		/// </summary>
		string[] Contacts { get; }
		
		byte[] ContactLinkEntry { get; }

		string ContactLinkName { get; }

		string Location { get; set; }

		DateTime Start { get; set; }

		DateTime End { get; set; }

		bool AllDayEvent { get; set; }

		int Duration { get; set; }

		bool SkipReminder { get; set; }

		bool ReminderSet { get; set; }

		DateTime ReminderSignalTime { get; set; }

		DateTime ReminderTime { get; set; }

		int ReminderMinutesBeforeStart { get; set; }

		int Sensitivity { get; set; }

		int BusyStatus { get; set; }

		bool ForceItemIdReload { get; set; }

		bool IsTenativeMeetingRequest { get; }

		/// <summary>
		/// OpenException takes an instance produced by this iterator. The other exception methods
		/// instead identify an occurrence by its original start date.
		/// </summary>
		IRecurrencePatternIterator GetRecurrencePatternIterator();

		IExchangeAppointmentException OpenException(IRecurrencePatternInstance instance);

		IExchangeAppointmentException FindException(DateTime originalStartDate);

		bool DeleteException(DateTime originalStartDate);

		IExchangeAppointmentException CreateException(DateTime originalStartDate, DateTime start, DateTime end);

		/// <summary>
		/// Takes an exception object that is already open, together with the original start date of
		/// the occurrence it replaces.
		/// </summary>
		bool UpdateException(IExchangeAppointmentException exception, DateTime originalStartDate, DateTime start, DateTime end);
	}
}
