/*
 * Opens the appointment message for one instance of a recurrence pattern.
 */
namespace LorvoNo.Connector.Messages
{
	public interface IAppointmentExceptionManager
	{
		IAppointmentMessage OpenException(IRecurrencePatternInstance instance);
	}
}
