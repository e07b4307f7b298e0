/*
 * Base for the typed setting classes, each bound to one named section of the user preference
 * store. Subclasses pass their section name to the constructor, and their properties read and
 * write keys inside that section through the two GetPreference overloads.
 */
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;

namespace LorvoNo.Synchronizer.Administrator.Configuration.Entities
{
  public abstract class PreferenceSection
  {
    protected IUserPreferenceProvider provider;
    protected string section;

    public PreferenceSection(IUserPreferenceProvider provider, string section)
    {
      this.provider = provider;
      this.section = section;
    }

    /// <summary>
    /// Delegates to the provider with the section fixed at construction. Subclass setters use this
    /// overload, and most getters use the one with a default.
    /// </summary>
    public IUserPreference GetPreference(string key)
    {
      return provider.GetPreference(section, key);
    }

    public IUserPreference GetPreference(string key, string defaultValue)
    {
      return provider.GetPreference(section, key, defaultValue);
    }

    /// <summary>
    /// Does nothing here. Subclasses override it to reset stored values that no longer match their
    /// catalog.
    /// </summary>
    public virtual void Verify()
    {
    }

    /// <summary>
    /// Returns an empty string for null or empty input. Otherwise it truncates to a limit chosen by
    /// provider.Provider.IsSeven: 2044 characters when true, 98 when false. For example, a
    /// 150-character value with IsSeven false comes back as its first 98 characters.
    /// </summary>
    public string SafeString(string value)
    {
      if (string.IsNullOrEmpty(value))
      {
        return string.Empty;
      }
      int maxLength = provider.Provider.IsSeven ? 2044 : 98;
      return value.Length > maxLength ? value.Substring(0, maxLength) : value;
    }
  }
}
