namespace LorvoNo.Connector
{
	/// <summary>
	/// Marker for every message an agent posts or receives; its fields are declared by the
	/// message interfaces (IAppointmentMessage, ITaskMessage, IContactMessage, IUserMessage).
	/// </summary>
	public interface IMessage
	{
	}
}
