/*
 * Stores the single synchronization direction setting under "SO.Synchronizer.SyncDirection" as an
 * integer.
 */
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;

namespace LorvoNo.Synchronizer.Administrator.Configuration.Entities
{
  public class SynchronizationDirectionSettings : PreferenceSection
  {
    public static readonly string SectionName = "SO.Synchronizer.SyncDirection";

    public SynchronizationDirectionSettings(IUserPreferenceProvider provider) : base(provider, SectionName)
    {
    }

    public SynchronizationDirection SynchronizationDirection
    {
      // The stored integer is cast to the enum without a range check, with a default of 1. An
      // integer outside the enum's defined values still comes back as an enum value.
      get { return (SynchronizationDirection) GetPreference("SyncDir", "1").Int; }
      set { GetPreference("SyncDir").Int = (int) value; }
    }
  }
}
