/*
 * Options for synchronizing with the external system, kept in one preference section. It holds
 * four category names, four category flags, flags for what is skipped or marked private, and a
 * default company id. Every getter supplies a default (empty text for names, 0 for flags and the
 * company id), and every setter writes the same key without one.
 */
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;

namespace LorvoNo.Synchronizer.Administrator.Configuration.Entities
{
  /// <summary>
  /// What is synchronized to and from the external system, and how.
  /// </summary>
  public class ExternalSettings : PreferenceSection
  {
    public static readonly string SectionName = "SO.Synchronizer.External";

    public ExternalSettings(IUserPreferenceProvider provider)
      : base(provider, SectionName)
    {
    }

    /// <summary>
    /// Empty text is the default. With UserPreferenceProvider, empty text is not null, so a first
    /// read stores an empty row unless the provider is read-only, and assigning null also stores
    /// empty text.
    /// </summary>
    public string AppointmentCategory
    {
      get { return GetPreference("AppointmentCategory", "").String; }
      set { GetPreference("AppointmentCategory").String = value; }
    }

    public string CompanyCategory
    {
      get { return GetPreference("CompanyCategory", "").String; }
      set { GetPreference("CompanyCategory").String = value; }
    }

    public string SelectionCategory
    {
      get { return GetPreference("SelectionCategory", "").String; }
      set { GetPreference("SelectionCategory").String = value; }
    }

    public string TaskCategory
    {
      get { return GetPreference("TaskCategory", "").String; }
      set { GetPreference("TaskCategory").String = value; }
    }

    /// <summary>
    /// UserPreference stores flags as 1 or 0. On read, 1 or any casing of true gives true, and
    /// everything else, including empty text, gives false.
    /// </summary>
    public bool CategoryAppointmentUseSO
    {
      get { return GetPreference("CategoryAppointmentUseSO", "0").Bool; }
      set { GetPreference("CategoryAppointmentUseSO").Bool = value; }
    }

    public bool CategoryCompanyUseSO
    {
      get { return GetPreference("CategoryCompanyUseSO", "0").Bool; }
      set { GetPreference("CategoryCompanyUseSO").Bool = value; }
    }

    public bool CategorySelectionUseSO
    {
      get { return GetPreference("CategorySelectionUseSO", "0").Bool; }
      set { GetPreference("CategorySelectionUseSO").Bool = value; }
    }

    public bool CategoryTaskUseSO
    {
      get { return GetPreference("CategoryTaskUseSO", "0").Bool; }
      set { GetPreference("CategoryTaskUseSO").Bool = value; }
    }

    public bool SyncBirthDay
    {
      get { return GetPreference("SyncBirthDay", "0").Bool; }
      set { GetPreference("SyncBirthDay").Bool = value; }
    }

    /// <summary>
    /// Like every flag in this section, this defaults to 0, so a key with no row reads as false.
    /// </summary>
    public bool SkipAllDay
    {
      get { return GetPreference("SkipAllDay", "0").Bool; }
      set { GetPreference("SkipAllDay").Bool = value; }
    }

    public bool ResetTaskDate
    {
      get { return GetPreference("ResetTaskDate", "0").Bool; }
      set { GetPreference("ResetTaskDate").Bool = value; }
    }

    public bool SkipRecurring
    {
      get { return GetPreference("SkipRecurring", "0").Bool; }
      set { GetPreference("SkipRecurring").Bool = value; }
    }

    public bool SkipTasks
    {
      get { return GetPreference("SkipTasks", "0").Bool; }
      set { GetPreference("SkipTasks").Bool = value; }
    }

    public bool SkipFreeTime
    {
      get { return GetPreference("SkipFreeTime", "0").Bool; }
      set { GetPreference("SkipFreeTime").Bool = value; }
    }

    public bool SkipCompleted
    {
      get { return GetPreference("SkipCompleted", "0").Bool; }
      set { GetPreference("SkipCompleted").Bool = value; }
    }

    public bool SoftDelete
    {
      get { return GetPreference("SoftDelete", "0").Bool; }
      set { GetPreference("SoftDelete").Bool = value; }
    }

    public bool NoOutlookAlarm
    {
      get { return GetPreference("NoOutlookAlarm", "0").Bool; }
      set { GetPreference("NoOutlookAlarm").Bool = value; }
    }

    public bool NoPrivateItems
    {
      get { return GetPreference("NoPrivateItems", "0").Bool; }
      set { GetPreference("NoPrivateItems").Bool = value; }
    }

    public bool SyncAppointmentsAsPrivate
    {
      get { return GetPreference("SyncAppointmentsAsPrivate", "0").Bool; }
      set { GetPreference("SyncAppointmentsAsPrivate").Bool = value; }
    }

    public bool SyncTasksAsPrivate
    {
      get { return GetPreference("SyncTasksAsPrivate", "0").Bool; }
      set { GetPreference("SyncTasksAsPrivate").Bool = value; }
    }

    public bool PendingInvitesPrivate
    {
      get { return GetPreference("PendingInvitesPrivate", "0").Bool; }
      set { GetPreference("PendingInvitesPrivate").Bool = value; }
    }

    public bool UseDefaultCompany
    {
      get { return GetPreference("UseDefaultCompany", "0").Bool; }
      set { GetPreference("UseDefaultCompany").Bool = value; }
    }

    /// <summary>
    /// Through UserPreference.Int, text that does not parse as a number reads as 0, the same as the
    /// default.
    /// </summary>
    public int DefaultCompany
    {
      get { return GetPreference("DefaultCompany", "0").Int; }
      set { GetPreference("DefaultCompany").Int = value; }
    }
  }
}
