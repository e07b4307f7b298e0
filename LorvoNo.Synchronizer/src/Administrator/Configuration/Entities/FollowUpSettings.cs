using LorvoNo.Synchronizer.Administrator.Configuration.Provider;

namespace LorvoNo.Synchronizer.Administrator.Configuration.Entities
{
  /// <summary>
  /// The window of follow-ups (appointments and tasks) that is synchronized, in days around today.
  /// </summary>
  public class FollowUpSettings : PreferenceSection
  {
    public static readonly string SectionName = "SO.Synchronizer.FollowUp";

    public FollowUpSettings(IUserPreferenceProvider provider)
      : base(provider, SectionName)
    {
    }

    public int DaysInPast
    {
      get { return GetPreference("DaysInPast", "30").Int; }
      set { GetPreference("DaysInPast").Int = value; }
    }

    public int DaysInFuture
    {
      get { return GetPreference("DaysInFuture", "365").Int; }
      set { GetPreference("DaysInFuture").Int = value; }
    }
  }
}
