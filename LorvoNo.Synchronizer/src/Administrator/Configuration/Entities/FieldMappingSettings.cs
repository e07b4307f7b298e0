/*
 * Preference section that maps contact fields to numbered SuperOffice fields and holds one
 * phone-number flag; every value defaults to 0.
 */
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;

namespace LorvoNo.Synchronizer.Administrator.Configuration.Entities
{
  /// <summary>
  /// Which SuperOffice fields (0: none) fill the contact fields that SuperOffice has no column for.
  /// </summary>
  public class FieldMappingSettings : PreferenceSection
  {
    public static readonly string SectionName = "SO.Synchronizer.FieldMapping";

    public FieldMappingSettings(IUserPreferenceProvider provider)
      : base(provider, SectionName)
    {
    }

    public int FirstNameFieldId
    {
      // Through UserPreference.Int, text that is not a number also reads as 0, so it cannot be
      // told apart from the default.
      get { return GetPreference("FirstNameFieldId", "0").Int; }
      set { GetPreference("FirstNameFieldId").Int = value; }
    }

    public int TitleFieldId
    {
      get { return GetPreference("TitleFieldId", "0").Int; }
      set { GetPreference("TitleFieldId").Int = value; }
    }

    public int JobTitleFieldId
    {
      get { return GetPreference("JobTitleFieldId", "0").Int; }
      set { GetPreference("JobTitleFieldId").Int = value; }
    }

    public int DepartmentFieldId
    {
      get { return GetPreference("DepartmentFieldId", "0").Int; }
      set { GetPreference("DepartmentFieldId").Int = value; }
    }

    public bool PersonalPhoneNumbersAsPrimary
    {
      // Read as a flag: 1 or true in any casing gives true, anything else false.
      get { return GetPreference("PersonalPhoneNumbersAsPrimary", "0").Bool; }
      set { GetPreference("PersonalPhoneNumbersAsPrimary").Bool = value; }
    }
  }
}
