namespace LorvoNo.Connector
{
	/// <summary>
	/// Queue state of a work item. Inbound and RetryInbound name the Queued and Retry lists;
	/// Completed is an item whose processing has ended.
	/// </summary>
	public enum MessageStatus
	{
		Queued,
		Processing,
		Retry,
		Completed,

		Inbound = Queued,
		RetryInbound = Retry
	}
}
