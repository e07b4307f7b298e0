/*
 * Recurrence frequencies with explicit consecutive values, from Daily up to Yearly.
 */
namespace LorvoNo.Connector.Agents.Exchange.Recurrence
{
    public enum RecurrencePatternFrequency
    {
        Daily = 0x200A,
        Weekly = 0x200B,
        Monthly = 0x200C,
        Yearly = 0x200D
    }
}
