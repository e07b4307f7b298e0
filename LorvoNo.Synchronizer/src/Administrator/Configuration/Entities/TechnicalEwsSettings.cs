/*
 * Manages connection settings for one or more web-service servers. A root instance uses the
 * section "SO.Synchronizer.Ews" and holds ServerCount. Per-server instances use
 * "SO.Synchronizer.Ews.N", built from a zero-based index. Both kinds expose the same properties
 * and differ only in which section they read and write. ServerSettings walks indexes 0 to
 * ServerCount-1, and Delete removes only indexed sections. The password is stored encoded by
 * Scramble and returned decoded by Descramble.
 */
using System.Collections.Generic;
using System.Text;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;

namespace LorvoNo.Synchronizer.Administrator.Configuration.Entities
{
  public class TechnicalEwsSettings : PreferenceSection
  {
    public static readonly string SectionName = "SO.Synchronizer.Ews";

    public TechnicalEwsSettings(IUserPreferenceProvider provider)
      : base(provider, SectionName)
    {
    }

    /// <summary>
    /// Builds the section name from the index, so index 2 maps to "SO.Synchronizer.Ews.2". Nothing
    /// checks the index against ServerCount.
    /// </summary>
    public TechnicalEwsSettings(IUserPreferenceProvider provider, int index)
      : base(provider, GetSectionNameForIndex(index))
    {
    }

    public int Rank
    {
      get { return GetPreference("Rank", "0").Int; }
      set { GetPreference("Rank").Int = value; }
    }

    public string ServerName
    {
      get { return GetPreference("Name", "").String; }
      set { GetPreference("Name").String = value; }
    }

    public string Url
    {
      get { return GetPreference("Url", string.Empty).String; }
      set { GetPreference("Url").String = value; }
    }

    public string OabUrl
    {
      get { return GetPreference("OabUrl", string.Empty).String; }
      set { GetPreference("OabUrl").String = value; }
    }

    public string UserName
    {
      get { return GetPreference("UserName", string.Empty).String; }
      set { GetPreference("UserName").String = value; }
    }

    /// <summary>
    /// The getter decodes on every read and the setter encodes on every write. A null or empty
    /// value is stored as an empty string.
    /// </summary>
    public string Password
    {
      get { return Descramble(GetPreference("Password", string.Empty).String); }
      set { GetPreference("Password").String = Scramble(value); }
    }

    public string Domain
    {
      get { return GetPreference("Domain", string.Empty).String; }
      set { GetPreference("Domain").String = value; }
    }

    public bool UseDelegation
    {
      get { return GetPreference("Delegation", "0").Bool; }
      set { GetPreference("Delegation").Bool = value; }
    }

    public bool UseBackOffStrategy
    {
      get { return GetPreference("UseBackOffStrategy", "0").Bool; }
      set { GetPreference("UseBackOffStrategy").Bool = value; }
    }

    /// <summary>
    /// Reads the same "Delegation" key as UseDelegation but with the default "2". It returns false
    /// when that default applies or when the stored integer is 2, and true for stored 0 or 1.
    /// </summary>
    public bool UseDelegationHasValue
    {
      get { return GetPreference("Delegation", "2").Int != 2; }
    }

    public int ServerCount
    {
      get { return GetPreference("ServerCount", "0").Int; }
      set { GetPreference("ServerCount").Int = value; }
    }

    /// <summary>
    /// Stored as 0 or 1. Any non-zero stored integer reads as true.
    /// </summary>
    public bool IcsTrackingOnly
    {
      get { return GetPreference("IcsTrackingOnly", "0").Int == 0 ? false : true; }
      set { GetPreference("IcsTrackingOnly").Int = value ? 1 : 0; }
    }

    public int MaxConcurrency
    {
      get { return GetPreference("MaxConcurrency", "20").Int; }
      set { GetPreference("MaxConcurrency").Int = value; }
    }


    /// <summary>
    /// The iterator is lazy. ServerCount is read once when enumeration starts, and each step
    /// creates a fresh indexed instance. A count of 0 or less yields nothing.
    /// </summary>
    public IEnumerable<TechnicalEwsSettings> ServerSettings
    {
      get
      {
        int count = ServerCount;
        for (int i = 0; i < count; i++)
        {
          yield return GetSettingsForIndex(i);
        }
      }
    }

    /// <summary>
    /// The new instance shares this provider. Its section name is always built from the root
    /// SectionName, even when it is called on an indexed instance.
    /// </summary>
    public TechnicalEwsSettings GetSettingsForIndex(int index)
    {
      return new TechnicalEwsSettings(provider, index);
    }

    private static string GetSectionNameForIndex(int index)
    {
      return $"{SectionName}.{index}";
    }

    /// <summary>
    /// Base64-decodes the value, then XORs each byte with the constant and with the previous
    /// recovered byte. This undoes Scramble exactly. A value that is not valid Base64 makes
    /// FromBase64String throw.
    /// </summary>
    protected string Descramble(string value)
    {
      if (string.IsNullOrEmpty(value))
      {
        return string.Empty;
      }
      byte[] bytes = System.Convert.FromBase64String(value);
      byte previous = 0;
      for (int i = 0; i < bytes.Length; ++i)
      {
        bytes[i] = (byte)(bytes[i] ^ 0x42);
        bytes[i] = (byte)(bytes[i] ^ previous);
        previous = bytes[i];
      }
      return Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    /// XORs each UTF-8 byte with the previous original byte, which is cur and not the already
    /// changed byte, and with the same constant, then Base64-encodes the result. Chaining on
    /// original bytes is what lets Descramble reverse it byte by byte.
    /// </summary>
    protected string Scramble(string value)
    {
      if (string.IsNullOrEmpty(value))
      {
        return string.Empty;
      }
      byte[] bytes = Encoding.UTF8.GetBytes(value);
      byte previous = 0;
      for (int i = 0; i < bytes.Length; ++i)
      {
        var cur = bytes[i];
        bytes[i] = (byte)(bytes[i] ^ previous);
        bytes[i] = (byte)(bytes[i] ^ 0x42);
        previous = cur;
      }
      return System.Convert.ToBase64String(bytes);
    }

    /// <summary>
    /// An indexed section name is longer than the root name, so only per-server instances can
    /// delete their section. The root instance throws an ArgumentException instead.
    /// </summary>
    public void Delete()
    {
      if (section.Length > SectionName.Length)
      {
        provider.DeletePreferences(section);
      }
      else
      {
        throw new System.ArgumentException("Deleting the root section is not supported.", "section");
      }
    }
  }
}
