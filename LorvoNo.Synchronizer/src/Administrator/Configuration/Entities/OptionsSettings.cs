/*
 * Exposes the general options of the synchronizer as typed properties over the preference section
 * "SO.Synchronizer.Options". Each property has no state of its own. A get reads the preference
 * through the base class, with a default string for a missing key, and converts it with Bool, Int
 * or String. A set writes the converted value back through the provider, so changes take effect as
 * soon as the provider stores them. Most stored key names differ from the property names, and
 * stored values are found by key alone.
 */
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;

namespace LorvoNo.Synchronizer.Administrator.Configuration.Entities
{
  public class OptionsSettings : PreferenceSection
  {
    public static readonly string SectionName = "SO.Synchronizer.Options";

    public OptionsSettings(IUserPreferenceProvider provider)
      : base(provider, SectionName)
    {
    }


    /// <summary>
    /// The stored key is "Debug", not the property name. The same applies to SaveDebug1 to
    /// SaveDebug3, Share, ShareName, FreeText, Minimized and Restart below. Renaming a property is
    /// harmless, but changing a key string leaves values stored under the old key unread.
    /// </summary>
    public bool ShowAndSaveDebugInfo
    {
      get { return GetPreference("Debug", "0").Bool; }
      set { GetPreference("Debug").Bool = value; }
    }

    public bool SaveWarning
    {
      get { return GetPreference("SaveDebug1", "1").Bool; }
      set { GetPreference("SaveDebug1").Bool = value; }
    }

    public bool SaveInformation
    {
      get { return GetPreference("SaveDebug2", "0").Bool; }
      set { GetPreference("SaveDebug2").Bool = value; }
    }

    public bool SaveDebug
    {
      get { return GetPreference("SaveDebug3", "0").Bool; }
      set { GetPreference("SaveDebug3").Bool = value; }
    }

    public bool SupressWarnings
    {
      get { return GetPreference("SuppressWarnings", "0").Bool; }
      set { GetPreference("SuppressWarnings").Bool = value; }
    }

    public bool CreateUserStatistics
    {
      get { return GetPreference("UserStatistics", "0").Bool; }
      set { GetPreference("UserStatistics").Bool = value; }
    }

    public bool NoUpdateFreeTextSearchTable
    {
      get { return GetPreference("FreeText", "0").Bool; }
      set { GetPreference("FreeText").Bool = value; }
    }

    public bool StartMinimized
    {
      get { return GetPreference("Minimized", "0").Bool; }
      set { GetPreference("Minimized").Bool = value; }
    }

    /// <summary>
    /// This flag is stored under "Share" and the file name under "ShareName". The two are read
    /// independently, so LogFileName returns "Synchronizer.log" even when this flag is false.
    /// </summary>
    public bool LogFileNameEnabled
    {
      get { return GetPreference("Share", "0").Bool; }
      set { GetPreference("Share").Bool = value; }
    }

    /// <summary>
    /// When "ShareName" is missing the getter falls back to "Synchronizer.log". A setter that
    /// writes an empty string stores that value, so the fallback no longer applies.
    /// </summary>
    public string LogFileName
    {
      get { return GetPreference("ShareName", "Synchronizer.log").String; }
      set { GetPreference("ShareName").String = value; }
    }

    public bool AutoRestartEnabled
    {
      get { return GetPreference("Restart", "0").Bool; }
      set { GetPreference("Restart").Bool = value; }
    }

    public int AutoRestartInterval
    {
      get { return GetPreference("RestartInterval", "1440").Int; }
      set { GetPreference("RestartInterval").Int = value; }
    }

    /// <summary>
    /// Both mutation intervals are plain integers with defaults 3 and 0. No unit or range is
    /// enforced here, so callers must validate values before assigning them.
    /// </summary>
    public int DatabaseMutationInterval
    {
      get { return GetPreference("DatabaseMutationInterval", "3").Int; }
      set { GetPreference("DatabaseMutationInterval").Int = value; }
    }

    public int DatabaseMutationUserInterval
    {
      get { return GetPreference("DatabaseMutationUserInterval", "0").Int; }
      set { GetPreference("DatabaseMutationUserInterval").Int = value; }
    }

    public bool HouseKeepingIntensiveTasks
    {
      get { return GetPreference("HouseKeepingIntensiveTasks", "0").Bool; }
      set { GetPreference("HouseKeepingIntensiveTasks").Bool = value; }
    }

    /// <summary>
    /// This is the only getter in this class without a default. What a missing "ProfileName" yields
    /// is whatever the provider's single-argument GetPreference returns.
    /// </summary>
    public string ProfileName
    {
      get { return GetPreference("ProfileName").String; }
      set { GetPreference("ProfileName").String = value; }
    }

    

    public int HouseKeepingStartTime
    {
      get { return GetPreference("HouseKeepingStartTime", "120").Int; }
      set { GetPreference("HouseKeepingStartTime").Int = value; }
    }

    /// <summary>
    /// Stored as an Int like the other integer settings, with 0 as the value when no run has been
    /// recorded under "HouseKeepingLastRun".
    /// </summary>
    public int HouseKeepingLastRun
    {
      get { return GetPreference("HouseKeepingLastRun", "0").Int; }
      set { GetPreference("HouseKeepingLastRun").Int = value; }
    }

    public bool ShowStatistics
    {
      get { return GetPreference("ShowStatistics", "0").Bool; }
      set { GetPreference("ShowStatistics", "1").Bool = value; }
    }

    public bool UseStreamingSubscriptions
    {
      get { return GetPreference("UseStreamingSubscriptions", "0").Bool; }
      set { GetPreference("UseStreamingSubscriptions").Bool = value; }
    }


    /// <summary>
    /// The key "ExchangePullInterval" carries no unit, so only the property name ties the stored
    /// number to seconds. The default is 15.
    /// </summary>
    public int ExchangePullIntervalInSeconds
    {
      get { return GetPreference("ExchangePullInterval", "15").Int; }
      set { GetPreference("ExchangePullInterval").Int = value; }
    }



  }
}
