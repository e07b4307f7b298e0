using LorvoNo.Connector.Agents.SuperOffice.DAL;

namespace LorvoNo.Synchronizer.Administrator.Configuration.Provider
{
	/// <summary>
	/// Wrapper for SuperOffice preferences.
	/// This is an interface because we need to decouple Administrator from Seven
	/// Administrator doesn't need/want to register all the Seven dependencies, so we need a clean way of decoupling
	/// </summary>
	public interface IUserPreferenceProvider
	{
		/// <summary>
		/// Id of Associate whose preferences are retrieved
		/// </summary>
		int OwnerId { get; }

		/// <summary>
		/// Underlying SuperOffice data provider
		/// </summary>
		DataProvider Provider { get; }

		/// <summary>
		/// Retrieve preferences for the current owner
		/// </summary>
		/// <param name="section">Logical section name</param>
		/// <param name="key">Preference key</param>
		/// <returns>Preference</returns>
		IUserPreference GetPreference( string section, string key );

		/// <summary>
		/// Retrieve preferences for the current owner
		/// </summary>
		/// <param name="section">Logical section name</param>
		/// <param name="key">Preference key</param>
		/// <param name="defaultValue">Default value</param>
		/// <returns>Preference</returns>
		IUserPreference GetPreference( string section, string key, string defaultValue );

		/// <summary>
		/// Delete all preferences for the current user and section
		/// </summary>
		/// <param name="section">Logical section name</param>
		void DeletePreferences( string section );
	}
}
