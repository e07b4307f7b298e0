namespace LorvoNo.Connector.Plumbing
{
	/// <summary>
	/// Field.IsAvailable as an extension, the form the agents call it in.
	/// </summary>
	public static class FieldExtensions
	{
		public static bool IsAvailable(this IField field)
		{
			return Field.IsAvailable(field);
		}
	}
}
