/*
 * Explicit values let a stored integer cast straight to its member; NeverEndBug is -1.
 */
namespace LorvoNo.Connector.Agents.Exchange.Recurrence
{
    public enum RecurrencePatternEndType
    {
        EndAfterDate = 0x2021,
        EndAfterNOccurrences = 0x2022,
        NeverEnd = 0x2023,
        NeverEndBug = -1
    }
}
