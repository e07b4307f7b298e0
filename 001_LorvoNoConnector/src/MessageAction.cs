namespace LorvoNo.Connector
{
	/// <summary>
	/// Kind of change a message represents. Removed makes the Access agent delete the row.
	/// </summary>
	public enum MessageAction
	{
		Added,
		Removed,
		Modified
	}
}
