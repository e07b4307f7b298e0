namespace LorvoNo.Synchronizer.Administrator.Configuration.Provider
{
	/// <summary>
	/// Reference preferences by type.
	/// </summary>
	public interface IUserPreference
	{
		/// <summary>
		/// Each property reads or writes the preference as the named type.
		/// </summary>
		string String { get; set; }
		bool Bool { get; set; }
		int Int { get; set; }
	}
}
