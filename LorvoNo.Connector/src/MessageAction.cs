namespace LorvoNo.Connector
{
	/// <summary>
	/// Kind of change a message represents. Removed makes the Access agent delete the row.
	/// None is a mutation that carries no change.
	/// </summary>
	public enum MessageAction
	{
		Added,
		Removed,
		Modified,
		None
	}
}
