/*
 * Preference section holding two text values, a Google domain name and a refresh token, each empty
 * by default.
 */
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;

namespace LorvoNo.Synchronizer.Administrator.Configuration.Entities
{
  /// <summary>
  /// The Google domain and the refresh token that the synchronizer signs in with.
  /// </summary>
  public class TechnicalGoogleSettings : PreferenceSection
  {
    public static readonly string SectionName = "SO.Synchronizer.Google";

    public TechnicalGoogleSettings(IUserPreferenceProvider provider)
      : base(provider, SectionName)
    {
    }

    public string DomainName
    {
      get { return GetPreference("DomainName", "").String; }
      set { GetPreference("DomainName").String = value; }
    }

    public string RefreshToken
    {
      // With UserPreferenceProvider, the token is written under the provider's owner, so a user's
      // token never replaces the system-wide one.
      get { return GetPreference("RefreshToken", "").String; }
      set { GetPreference("RefreshToken").String = value; }
    }
  }
}
