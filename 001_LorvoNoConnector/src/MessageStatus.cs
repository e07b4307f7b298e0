namespace LorvoNo.Connector
{
	/// <summary>
	/// Queue state of a work item.
	/// </summary>
	public enum MessageStatus
	{
		Queued,
		Processing,
		Retry
	}
}
