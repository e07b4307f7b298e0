/*
 * Kinds of Google item; a work item's kind becomes its SourceFolder field.
 */
namespace LorvoNo.Connector.Google
{
    public enum GoogleMessageType
    {
        Appointment,
        Task,
        Contact
    }
}
