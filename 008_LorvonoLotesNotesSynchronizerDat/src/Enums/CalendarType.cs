namespace Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums
{
    /// <summary>
    /// Calendar is 0, so an unset value reads as Calendar.
    /// </summary>
    public enum CalendarType
    {
        Calendar,
        Task
    }
}
