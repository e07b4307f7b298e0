namespace LorvoNo.Connector
{
	/// <summary>
	/// Result of posting a message. Retry asks for the message to be processed again.
	/// Every name the agents use is one of four outcomes, which the router acts on:
	/// Success (delivered, removed), Retry (kept and retried later), Skip (dropped now; a later
	/// change of the item may be delivered again) and Error (dropped for good).
	/// </summary>
	public enum MessageProcessingResult
	{
		Success,
		Retry,
		Skip,
		Error,

		Successful = Success,
		Sucessful = Success,
		Succeeded = Success,
		OK = Success,
		ACCEPTED = Success,

		Postponed = Retry,
		RequeueOnConflict = Retry,
		ResubmitError = Retry,
		WillNotSaveTryAgainLater = Retry,

		Skipped = Skip,
		Ignored = Skip,
		IgnoreMessage = Skip,
		NotHandled = Skip,
		DroppedAllowRedrop = Skip,
		Transient = Skip,

		Permanent = Error,
		DroppedPermanent = Error,
		Dropped = Error,
		DropMessage = Error,
		CONSUMED = Error,
		Blocked = Error,
		Denied = Error,
		Fail = Error,
		Failed = Error,
		INVALID = Error,
		UNKNOWN = Error,
		MissingReference = Error,
		Unsupported = Error,
		UnableToRetrieveDestinationUser = Error,
		UndeterminedErrorOccurred = Error
	}
}
