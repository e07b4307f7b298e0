namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Business
{
    /// <summary>
    /// Values of appointment.type (the agent's appointmentTypeTag table names them in this order).
    /// </summary>
    public enum AppointmentType : short
    {
        Unknown = 0,
        InDiary = 1,
        InChecklist = 2,
        Note = 3,
        Document = 4,
        SavedReport = 5,
        BookingForDiary = 6,
        BookingForChecklist = 7,
        MergeDraft = 8,
        MergeFinal = 9,
        /// <summary>A task is an appointment kept in the checklist.</summary>
        Task = InChecklist
    }
}
