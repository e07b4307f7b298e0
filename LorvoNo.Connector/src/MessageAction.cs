namespace LorvoNo.Connector
{
	/// <summary>
	/// Kind of change a message represents. Removed makes the Access agent delete the row.
	/// The agents name the same three changes in their own words; each name below is an alias
	/// of Added, Removed or Modified, and None is a mutation that carries no change.
	/// </summary>
	public enum MessageAction
	{
		Added,
		Removed,
		Modified,
		None,

		Add = Added,
		Create = Added,
		Insert = Added,

		Remove = Removed,
		Delete = Removed,
		Deleted = Removed,

		Modify = Modified,
		Change = Modified,
		Changed = Modified,
		Update = Modified,
		Updated = Modified
	}
}
