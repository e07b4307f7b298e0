/*
 * Holds the CRM-side synchronization settings under the section "SO.Synchronizer.SuperOffice". The
 * task types, flags and subject format index are stored as preferences with defaults. Two members
 * also consult the catalog reached through provider.Provider: SubjectFormatText resolves the
 * stored index to a text, and Verify clears task type ids that the catalog cannot find. Verify
 * must run after the catalog is available, and its setters write through to the store.
 */
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;

namespace LorvoNo.Synchronizer.Administrator.Configuration.Entities
{
  public class SuperOfficeSIXSettings : PreferenceSection
  {
    public static readonly string SectionName = "SO.Synchronizer.SuperOffice";

    public SuperOfficeSIXSettings(IUserPreferenceProvider provider)
      : base(provider, SectionName)
    {
    }

    /// <summary>
    /// TaskType1 to TaskType3 hold catalog task ids. Zero means none is set, and Verify treats zero
    /// as valid without any catalog lookup.
    /// </summary>
    public int TaskType1
    {
      get { return GetPreference("TaskType1", "0").Int; }
      set { GetPreference("TaskType1").Int = value; }
    }

    public int TaskType2
    {
      get { return GetPreference("TaskType2", "0").Int; }
      set { GetPreference("TaskType2").Int = value; }
    }

    public int TaskType3
    {
      get { return GetPreference("TaskType3", "0").Int; }
      set { GetPreference("TaskType3").Int = value; }
    }

    public int SelectionType
    {
      get { return GetPreference("SelectionType", "0").Int; }
      set { GetPreference("SelectionType").Int = value; }
    }


    public bool SyncExternalCategory
    {
      get { return GetPreference("SyncExternalCategory", "0").Bool; }
      set { GetPreference("SyncExternalCategory").Bool = value; }
    }

    public bool SyncProject
    {
      get { return GetPreference("SyncProject", "0").Bool; }
      set { GetPreference("SyncProject").Bool = value; }
    }

    public bool SyncAddress
    {
      get { return GetPreference("SyncAddress", "0").Bool; }
      set { GetPreference("SyncAddress").Bool = value; }
    }

    public bool SyncParticipants
    {
      get { return GetPreference("SyncParticipants", "0").Bool; }
      set { GetPreference("SyncParticipants").Bool = value; }
    }

    public bool SyncSelection
    {
      get { return GetPreference("SyncSelection", "0").Bool; }
      set { GetPreference("SyncSelection").Bool = value; }
    }

    public bool TaskFirst
    {
      get { return GetPreference("TaskFirst", "0").Bool; }
      set { GetPreference("TaskFirst").Bool = value; }
    }

    /// <summary>
    /// SubjectType1 is the only subject flag here that defaults to "1", so it reads true when
    /// nothing is stored.
    /// </summary>
    public bool SubjectType1
    {
      get { return GetPreference("SubjectType1", "1").Bool; }
      set { GetPreference("SubjectType1").Bool = value; }
    }

    public bool SubjectType2
    {
      get { return GetPreference("SubjectType2", "0").Bool; }
      set { GetPreference("SubjectType2").Bool = value; }
    }

    public bool SubjectType3
    {
      get { return GetPreference("SubjectType3", "0").Bool; }
      set { GetPreference("SubjectType3").Bool = value; }
    }

    public bool SubjectType4
    {
      get { return GetPreference("SubjectType4", "0").Bool; }
      set { GetPreference("SubjectType4").Bool = value; }
    }

    public int SubjectFormatIndex
    {
      get { return GetPreference("SubjectFormat", "0").Int; }
      set { GetPreference("SubjectFormat").Int = value; }
    }

    /// <summary>
    /// Read-only and computed on each access. An index of zero or below, an id the catalog's Text
    /// lookup does not return, or a null TextValue all yield an empty string. For example, an index
    /// of 5 returns the TextValue of the catalog text with id 5, if one exists.
    /// </summary>
    public string SubjectFormatText
    {
      get
      {
        if (SubjectFormatIndex > 0)
        {
          Text formatText = provider.Provider.Catalog.Text.SelectOne(SubjectFormatIndex);
          if (formatText != null)
          {
            return formatText.TextValue ?? string.Empty;
          }
        }
        return string.Empty;
      }
    }

    public bool Conversion
    {
      get { return GetPreference("Conversion", "0").Bool; }
      set { GetPreference("Conversion").Bool = value; }
    }

    public bool NoSuperOfficeAlarm
    {
      get { return GetPreference("NoSOAlarm", "0").Bool; }
      set { GetPreference("NoSOAlarm").Bool = value; }
    }

    public bool PendingInvitesPrivate
    {
      get { return GetPreference("PendingInvitesPrivate", "0").Bool; }
      set { GetPreference("PendingInvitesPrivate").Bool = value; }
    }

    /// <summary>
    /// Each of the three task types is checked on its own. Any id that VerifyTaskType reports as
    /// unknown is written back as 0, which changes the stored preference immediately.
    /// </summary>
    public override void Verify()
    {
      if (VerifyTaskType(TaskType1))
      {
        TaskType1 = 0;
      }
      if (VerifyTaskType(TaskType2))
      {
        TaskType2 = 0;
      }
      if (VerifyTaskType(TaskType3))
      {
        TaskType3 = 0;
      }
    }

    /// <summary>
    /// Returns true when the id should be cleared, not when it is valid. Zero returns false without
    /// a lookup, and a non-zero id returns true only when Catalog.Task.SelectOneId finds nothing.
    /// </summary>
    private bool VerifyTaskType(int taskIdx)
    {
      if (taskIdx == 0)
      {
        return false;
      }
      return provider.Provider.Catalog.Task.SelectOneId(taskIdx) == null;
    }
  }
}
