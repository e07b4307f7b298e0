/*
 * Maps a recurrence pattern instance to a task message opened for it.
 */
namespace LorvoNo.Connector.Messages
{
	public interface ITaskExceptionManager
	{
		ITaskMessage OpenException(IRecurrencePatternInstance instance);
	}
}
