namespace LorvoNo.Connector
{
	/// <summary>
	/// Result of posting a message. Retry asks for the message to be processed again.
	/// </summary>
	public enum MessageProcessingResult
	{
		Success,
		Retry,
		Skip,
		Error
	}
}
