using System.IO;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;

namespace LorvoNo.Synchronizer.Administrator.Configuration.Entities
{
  /// <summary>
  /// How the synchronizer service reaches the database (its /DSN: /UID: /PWD: /SCHEMA: /S arguments). It can't be kept in
  /// the database it points to: it is kept in LorvoNo.Synchronizer.Service.ini beside the synchronizer's assemblies.
  /// </summary>
  public class ServiceOptionsSettings
  {
    public static readonly string SectionName = "Service";

    private readonly IniSettingsProvider ini = new IniSettingsProvider(Path.Combine(Path.GetDirectoryName(typeof(ServiceOptionsSettings).Assembly.Location), "LorvoNo.Synchronizer.Service.ini"));

    public string DatabaseDSN
    {
      get { return ini.Get(SectionName, "DSN"); }
      set { ini.Set(SectionName, "DSN", value); }
    }

    public string DatabaseUID
    {
      get { return ini.Get(SectionName, "UID"); }
      set { ini.Set(SectionName, "UID", value); }
    }

    public string DatabasePWD
    {
      get { return ini.Get(SectionName, "PWD"); }
      set { ini.Set(SectionName, "PWD", value); }
    }

    public string DatabasePrefix
    {
      get { return ini.Get(SectionName, "Schema"); }
      set { ini.Set(SectionName, "Schema", value); }
    }

    public int ServerId
    {
      get { return ini.GetInt(SectionName, "ServerId"); }
      set { ini.SetInt(SectionName, "ServerId", value); }
    }
  }
}
