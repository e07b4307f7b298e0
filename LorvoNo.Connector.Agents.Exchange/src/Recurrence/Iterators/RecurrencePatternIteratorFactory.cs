/*
 * Picks the iterator subclass from the pattern's Frequency, cast to RecurrencePatternFrequency.
 * Daily, weekly, monthly and yearly patterns each get their own class. Any other value returns
 * null, and callers must check for null before they call GetInstances.
 */
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Connector.Agents.Exchange;
using LorvoNo.Connector.Agents.Exchange.Common;
using LorvoNo.Connector.Agents.Exchange.Recurrence.Iterators;

namespace LorvoNo.Connector.Agents.Exchange.Recurrence.Iterators
{
	public static class RecurrencePatternIteratorFactory
	{
		public static RecurrencePatternIterator CreateIterator( DataAgent agent, UserStoreTracker user, AppointmentMessage message, RecurrencePattern pattern, TimeZoneEx timezone )
		{
            switch( ( RecurrencePatternFrequency ) pattern.Frequency )
			{
                case RecurrencePatternFrequency.Daily:
					return new RecurrencePatternIteratorDaily( agent, user, message, pattern, timezone );

                case RecurrencePatternFrequency.Weekly:
					return new RecurrencePatternIteratorWeekly( agent, user, message, pattern, timezone );

                case RecurrencePatternFrequency.Monthly:
					return new RecurrencePatternIteratorMonthly( agent, user, message, pattern, timezone );

                case RecurrencePatternFrequency.Yearly:
					return new RecurrencePatternIteratorYearly( agent, user, message, pattern, timezone );

				default:
					return null;
			}
		}
	}
}
