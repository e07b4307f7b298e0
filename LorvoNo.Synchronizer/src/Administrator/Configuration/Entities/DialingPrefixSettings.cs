/*
 * Dialing-prefix options kept as one preference section: an own-country id and four flags, each
 * read with a default of 0, which is off for the flags.
 */
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;

namespace LorvoNo.Synchronizer.Administrator.Configuration.Entities
{
  /// <summary>
  /// How phone numbers are written to the external system.
  /// </summary>
  public class DialingPrefixSettings : PreferenceSection
  {
    public static readonly string SectionName = "SO.Synchronizer.DialingPrefix";

    public DialingPrefixSettings(IUserPreferenceProvider provider)
      : base(provider, SectionName)
    {
    }

    public int OwnCountryId
    {
      // The default applies only on read; with UserPreferenceProvider, a first read also stores it
      // unless the provider is read-only. The setters pass no default.
      get { return GetPreference("OwnCountryId", "0").Int; }
      set { GetPreference("OwnCountryId").Int = value; }
    }

    public bool UsePrefix
    {
      get { return GetPreference("UsePrefix", "0").Bool; }
      set { GetPreference("UsePrefix").Bool = value; }
    }

    public bool UsePrefixOnNational
    {
      get { return GetPreference("UsePrefixOnNational", "0").Bool; }
      set { GetPreference("UsePrefixOnNational").Bool = value; }
    }

    public bool RemoveLeadingZero
    {
      get { return GetPreference("RemoveLeadingZero", "0").Bool; }
      set { GetPreference("RemoveLeadingZero").Bool = value; }
    }

    public bool Purify
    {
      get { return GetPreference("Purify", "0").Bool; }
      set { GetPreference("Purify").Bool = value; }
    }
  }
}
