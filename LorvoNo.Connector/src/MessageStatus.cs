namespace LorvoNo.Connector
{
	/// <summary>
	/// Queue state of a work item. Completed is an item whose processing has ended.
	/// </summary>
	public enum MessageStatus
	{
		Queued,
		Processing,
		Retry,
		Completed
	}
}
