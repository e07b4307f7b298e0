namespace Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums
{
    /// <summary>
    /// Appointment is 0, so an unset value reads as Appointment.
    /// </summary>
    public enum CalendarType
    {
        Appointment,
        Task
    }
}
