/*
 * A single preference section holding an Exchange time zone id as text, empty by default.
 */
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;

namespace LorvoNo.Synchronizer.Administrator.Configuration.Entities
{
  /// <summary>
  /// Settings that the Administrator does not show.
  /// </summary>
  public class ExtraSynchronizationSettings : PreferenceSection
  {
    public static readonly string SectionName = "SO.Synchronizer.Extra";

    public ExtraSynchronizationSettings(IUserPreferenceProvider provider)
      : base(provider, SectionName)
    {
    }

    public string ExchangeTimeZoneId
    {
      // The id is returned as stored; nothing here checks it.
      get { return GetPreference("ExchangeTimeZoneId", "").String; }
      set { GetPreference("ExchangeTimeZoneId").String = value; }
    }
  }
}
