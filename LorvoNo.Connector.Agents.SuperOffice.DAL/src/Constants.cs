namespace LorvoNo.Connector.Agents.SuperOffice.DAL
{
    /// <summary>
    /// Codes the SuperOffice agent passes to the sync-table queries and writes to appointment.status.
    /// </summary>
    public static class Constants
    {
        /// <summary>includeRecurring argument of the sync tables' SelectExternal* queries.</summary>
        public const int Appointment = 0, Appointment_Recurring = 1;

        public enum Status : short
        {
            NotStarted = 1,
            Started = 2,
            Completed = 3
        }
    }
}
