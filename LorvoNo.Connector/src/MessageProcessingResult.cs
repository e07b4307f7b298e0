namespace LorvoNo.Connector
{
	/// <summary>
	/// Result of posting a message. Retry asks for the message to be processed again.
	/// The router acts on four outcomes:
	/// Success (delivered, removed), Retry (kept and retried later), Skip (dropped now; a later
	/// change of the item may be delivered again) and Error (dropped for good).
	/// </summary>
	public enum MessageProcessingResult
	{
		Success,
		Retry,
		Skip,
		Error
	}
}
