/*
 * Adds one query that returns a RecurrenceruleUsageCountTuple for a recurrence rule id, separate
 * from the full Recurrencerule entity, with an optional connection overload.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Factories
{
	public interface IRecurrenceruleFactory : IFactory<Recurrencerule>
	{
		RecurrenceruleUsageCountTuple SelectRecurrenceUsageCount( int recurrenceRuleId );
		RecurrenceruleUsageCountTuple SelectRecurrenceUsageCount( int recurrenceRuleId, IConnectionContext connection );
	}
}
