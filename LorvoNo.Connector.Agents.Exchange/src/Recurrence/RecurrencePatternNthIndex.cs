/*
 * Which occurrence in a period is meant, First through Fourth, then Last as 5.
 */
namespace LorvoNo.Connector.Agents.Exchange.Recurrence
{
    public enum RecurrencePatternNthIndex
    {
        First = 0x1,
        Second = 0x2,
        Third = 0x3,
        Fourth = 0x4,
        Last = 0x5,
    }
}
