/*
 * Recurrence pattern kinds with explicit values; the Hj-prefixed members jump ahead to 0xA through
 * 0xC.
 */
namespace LorvoNo.Connector.Agents.Exchange.Recurrence
{
    public enum RecurrencePatternType
    {
        Minute = 0x0,
        Week = 0x1,
        Month = 0x2,
        MonthNth = 0x3,
        MonthEnd = 0x4,
        HjMonth = 0xA,
        HjMonthNth = 0xB,
        HjMonthEnd = 0xC
    }
}
