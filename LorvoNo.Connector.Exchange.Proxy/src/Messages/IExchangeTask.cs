/*
 * Task view over an Exchange message. It shares many members with IExchangeAppointment but adds
 * ExternalId and Completed, and has no location, busy status or recurrence-exception members.
 */
using System;

namespace LorvoNo.Connector.Exchange.Proxy.Messages
{
	public interface IExchangeTask : IExchangeMessage
	{
		bool IsRecurring { get; set; }

		int ExternalId { get; set; }

		string Body { get; set; }

		string Subject { get; set; }

		string[] Categories { get; set; }

		string[] Contacts { get; }
		
		byte[] ContactLinkEntry { get; }

		string ContactLinkName { get; }

		int Sensitivity { get; set; }

		DateTime Start { get; set; }

		DateTime End { get; set; }

		bool SkipReminder { get; set; }

		bool ReminderSet { get; set; }

		DateTime ReminderSignalTime { get; set; }

		DateTime ReminderTime { get; set; }

		int ReminderMinutesBeforeStart { get; set; }

		bool Completed { get; set; }
	}
}
