/*
 * Holds the core technical settings under "SO.Synchronizer.Technical": the interval, profile,
 * password, first-sync and verbosity flags, and connector address. It also holds several server
 * lists under the separate section "SO.Synchronizer.ServerID". Scalar properties read and write
 * single preferences. The list properties each build a new UserPreferenceList keyed by an entry
 * name inside the ServerID section. They cast the provider to the concrete UserPreferenceProvider,
 * so they need that implementation.
 */
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;

namespace LorvoNo.Synchronizer.Administrator.Configuration.Entities
{
  public class TechnicalSettings : PreferenceSection
  {
    public static readonly string SectionName = "SO.Synchronizer.Technical";
    /// <summary>
    /// This second section is used only by the list properties. The scalar properties read and
    /// write the Technical section held by the base class.
    /// </summary>
    public static readonly string SectionSelectionName = "SO.Synchronizer.ServerID";

    public TechnicalSettings(IUserPreferenceProvider provider)
      : base(provider, SectionName)
    {
    }

    public int SynchronizationInterval
    {
      get { return GetPreference("Minutes", "30").Int; }
      set { GetPreference("Minutes").Int = value; }
    }

    /// <summary>
    /// MailProfile, Password, the three verbose flags and SOConnectorAddress read without a
    /// default, so a missing key yields whatever the provider returns for that case. Password here
    /// is stored as given, unlike the encoded EWS password.
    /// </summary>
    public string MailProfile
    {
      get { return GetPreference("MailProfile").String; }
      set { GetPreference("MailProfile").String = value; }
    }

    public string Password
    {
      get { return GetPreference("Password").String; }
      set { GetPreference("Password").String = value; }
    }

    public bool FirstSync
    {
      get { return GetPreference("FirstSync", "1").Bool; }
      set { GetPreference("FirstSync").Bool = value; }
    }

    public bool ExcludedDbsDefaultLoaded
    {
      get { return GetPreference("ExcludeDbDefaults", "0").Bool; }
      set { GetPreference("ExcludeDbDefaults").Bool = value; }
    }

    public int IdleLoopCount
    {
      get { return GetPreference("IdleLoopCount", "128").Int; }
      set { GetPreference("IdleLoopCount").Int = value; }
    }

    /// <summary>
    /// Each access creates a new list object over the "ServerAddress" entries, so nothing is cached
    /// between calls. If the provider is not a UserPreferenceProvider, the cast throws an
    /// InvalidCastException.
    /// </summary>
    public UserPreferenceList LotesNotesServerAddresses
    {
      get { return new UserPreferenceList((UserPreferenceProvider)provider, SectionSelectionName, "ServerAddress", true); }
    }

    public UserPreferenceList LotesNotesServerNames
    {
      get { return new UserPreferenceList((UserPreferenceProvider)provider, SectionSelectionName, "ServerName", true); }
    }

    public UserPreferenceList LotesNotesServerOptions
    {
      get { return new UserPreferenceList((UserPreferenceProvider)provider, SectionSelectionName, "ServerOptions", true); }
    }

    public UserPreferenceList LotesNotesServerAuthentication
    {
      get { return new UserPreferenceList((UserPreferenceProvider)provider, SectionSelectionName, "ServerAuthentication", true); }
    }

    public UserPreferenceList LotusNotesExcludedDbs
    {
      get { return new UserPreferenceList((UserPreferenceProvider)provider, SectionSelectionName, "ExcludedDb", true); }
    }

    public bool DtcVerbose
    {
      get { return GetPreference("DtcVerbose").Bool; }
      set { GetPreference("DtcVerbose").Bool = value; }
    }

    public bool DomToSoVerbose
    {
      get { return GetPreference("DomToSoVerbose").Bool; }
      set { GetPreference("DomToSoVerbose").Bool = value; }
    }

    public bool SoToDomVerbose
    {
      get { return GetPreference("SoToDomVerbose").Bool; }
      set { GetPreference("SoToDomVerbose").Bool = value; }
    }

    public string SOConnectorAddress
    {
      get { return GetPreference("SOConnectorAddress").String; }
      set { GetPreference("SOConnectorAddress").String = value; }
    }
  }
}
