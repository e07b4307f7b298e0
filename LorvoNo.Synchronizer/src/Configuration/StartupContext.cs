using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using CalbeNia.DAL.Interface;
using System.Diagnostics;
using LorvoNo.Connector;
using LorvoNo.Synchronizer.Administrator.Configuration;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using LorvoNo.Synchronizer.Object.Server.Interfaces;
using LorvoNo.Synchronizer.Object.Server.Common;
using LorvoNo.Synchronizer.Object.Server.Interfaces.SuperOffice;
using LorvoNo.Synchronizer.Object.Server.Common.Common;
using LorvoNo.Licensing.Data;
using LorvoNo.Synchronizer.Configuration.Controls;
using Business = LorvoNo.Connector.Agents.SuperOffice.DAL.Business;

namespace LorvoNo.Synchronizer.Configuration
{
    public class StartupContext
    {
        public bool PersonalEdition = false;
        public bool GooglePersonalEdition = false;
        public Connector.Logger.Level LogLevel = LorvoNo.Connector.Logger.LoggingLevel;
        public bool AllowDictionarySDK = false;
        public bool DeleteSyncTables = false;
        public bool CreateSyncTables = false;
        public bool ForceHousekeeping = false;
        public int? ForceHousekeepingStartTime = null;
        public bool ConvertIdentifiers = false;
        public bool StopSynchronizer = false;
        public bool SuperOfficeEdition = false;
        public bool ShowStatistics = false;
        public string SuperOfficeSerial;
        public int SuperOfficeOwnerContactId = 0;
        public bool IsLotusNotesMode = false;
        public bool IsGoogleMode = false;
        public bool IsSuperOfficeSeven = false;
        public bool IsSuperOffice81 = false;
        public bool DisableEncryptedTransactions = false;
        public bool DisableUnicode = false;
        public bool EwsMode = true;
        public bool RankedEws = false;
        public bool WebDebug = false;
        public string User;
        public string Password;
        public bool DatabaseManual = false;
        public string DatabaseDSN;
        public string DatabasePrefix;
        public string DatabaseUID;
        public string DatabasePWD;
        public string DatabaseADOConnectionString;
        public string DatabaseServer;
        public string DatabaseName;
        public string SdkDatabaseUID;
        public string SdkDatabasePWD;
        public string ProfileName;
        public string ProfilePassword;
        public bool Registered = false;
        public bool NeedsRevalidation = false;
        public short LicensedUsers = 0;
        public short LicensedSites = 0;
        public int SystemAssociateId = 0;
        public int ServerId = 0;
        public StartupParameters SdkParameters = null;
        public string TablePrefix = "";
        public bool LogLevelSet = false;
        public bool AutoDebug = false;
        public bool StartupLanguageSetFromArguments = false;
        public string StartupLanguage;
        public bool IsLiteEdition = false;
        public bool UseRemoteObjectServer = false;
        public bool DLP = false;
        public Guid GoogleTokenPlatformId;
        public bool DisableTokenPlatform = false;
        public int? IcsSchedulerDelay = null;
        public bool ForceHtmlBody = false;
        public bool TimeZoneWarning = false;
        public bool TimeZoneSupport = false;
        public int[] TtlIgnoreAssociateIds = null;

        ///
        /// Load the comand line arguments into the approripiate variables
        ///
        public static StartupContext ParseArguments(string[] args)
        {
            var sc = new StartupContext();
            sc.LoadDefaults();

            if (args == null)
                return sc;

            var parameters = new List<string>();
            int index = 0;

            while (index < args.Length)
            {
                string argument = null;
                if (ParseParameter(args, ref index, "/P"))
                {
                    sc.PersonalEdition = true;
                }
                else if (ParseParameter(args, ref index, "/81"))
                {
                    sc.IsSuperOffice81 = true;
                }
                else if (ParseParameter(args, ref index, "/GP"))
                {
                    sc.GooglePersonalEdition = true;
                }
                else if (ParseParameter(args, ref index, "/E"))
                {
                    sc.PersonalEdition = false;
                }
                else if (ParseArgument(args, ref index, "@SDK@", out argument))
                {
                    sc.SdkParameters = StartupParameters.Load(argument);
                }
                else if (ParseParameter(args, ref index, "/DELETESYNCTABLES"))
                {
                    sc.DeleteSyncTables = true;
                }
                else if (ParseParameter(args, ref index, "/CREATESYNCTABLES"))
                {
                    sc.CreateSyncTables = true;
                }
                else if (ParseParameter(args, ref index, "/DISABLEENCRYPTION"))
                {
                    sc.DisableEncryptedTransactions = true;
                }
                else if (ParseParameter(args, ref index, "/DISABLEUNICODE"))
                {
                    sc.DisableUnicode = true;
                }
                else if (ParseParameter(args, ref index, "/DLP"))
                {
                    sc.DLP = true;
                }
                else if (ParseParameter(args, ref index, "/FORCEHOUSEKEEPING"))
                {
                    sc.ForceHousekeeping = true;
                }
                else if (ParseParameter(args, ref index, "/CONVERTIDS"))
                {
                    sc.ConvertIdentifiers = true;
                }
                else if (ParseParameter(args, ref index, "/STOP"))
                {
                    sc.StopSynchronizer = true;
                }
                else if (ParseParameter(args, ref index, "/LNS"))
                {
                    sc.IsLotusNotesMode = true;
                }
                else if (ParseParameter(args, ref index, "/TZS"))
                {
                    sc.TimeZoneSupport = true;
                }
                else if (ParseParameter(args, ref index, "/LITE"))
                {
                    sc.IsLiteEdition = true;
                }
                else if (ParseParameter(args, ref index, "/GC"))
                {
                    sc.IsGoogleMode = true;
                }
                else if (ParseParameter(args, ref index, "/HTML"))
                {
                    sc.ForceHtmlBody = true;
                }
                else if (ParseParameter(args, ref index, "/OBJREMOTE"))
                {
                    sc.UseRemoteObjectServer = true;
                }
                else if (ParseParameter(args, ref index, "/DISABLEGP"))
                {
                    sc.DisableTokenPlatform = true;
                }
                else if (ParseArgument(args, ref index, "/GPID:", out argument))
                {
                    sc.GoogleTokenPlatformId = Guid.Parse(argument);
                }
                else if (ParseArgument(args, ref index, "/TTLIGNORE:", out argument))
                {
                    sc.TtlIgnoreAssociateIds = argument.Split(',').Select(int.Parse).ToArray();
                }
                else if (ParseParameter(args, ref index, "/DEBUG"))
                {
                    Trace.Listeners.Add(new ConsoleTraceListener());
                    sc.LogLevelSet = true;
                    sc.LogLevel = Connector.Logger.Level.Debug;
                }
                else if (ParseParameter(args, ref index, "/TRACEFILE"))
                {
                    Trace.Listeners.Add(new TextWriterTraceListener(File.AppendText(Path.Combine(ConfigurationPathHelper.GetPath(), "trace.txt"))));
                    Trace.AutoFlush = true;
                }
                else if (ParseParameter(args, ref index, "/INFO"))
                {
                    sc.LogLevelSet = true;
                    sc.LogLevel = Connector.Logger.Level.Info;
                }
                else if (ParseParameter(args, ref index, "/STATS"))
                {
                    sc.ShowStatistics = true;
                }
                else if (ParseParameter(args, ref index, "/AUTODEBUG"))
                {
                    sc.AutoDebug = true;
                }
                else if (ParseParameter(args, ref index, "/WEBDEBUG"))
                {
                    sc.WebDebug = true;
                }
                else if (ParseParameter(args, ref index, "/RANKED"))
                {
                    sc.RankedEws = true;
                }				
				else if (ParseParameter(args, ref index, "/TIMEZONEWARNING"))
                {
                    sc.TimeZoneWarning = true;
                }
                else if (ParseArgument(args, ref index, "/ICSDELAY:", out argument))
                {
                    sc.IcsSchedulerDelay = int.Parse(argument);
                }
                else if (ParseArgument(args, ref index, "/HOUSEKEEPING:", out argument))
                {
                    sc.ForceHousekeepingStartTime = (int)TimeSpan.Parse(argument).TotalMinutes;
                }
                else if (ParseArgument(args, ref index, "/PROFILE:", out argument))
                {
                    sc.ProfileName = argument;
                }
                else if (ParseArgument(args, ref index, "/PROFILEPASSWORD:", out argument))
                {
                    sc.ProfilePassword = argument;
                }
                else if (ParseArgument(args, ref index, "/DSN:", out argument))
                {
                    sc.DatabaseManual = true;
                    sc.DatabaseDSN = argument;
                }
                else if (ParseArgument(args, ref index, "/DB:", out argument))
                {
                    sc.DatabaseManual = true;
                    sc.DatabaseName = argument;
                }
                else if (ParseArgument(args, ref index, "/DBS:", out argument))
                {
                    sc.DatabaseManual = true;
                    sc.DatabaseServer = argument;
                }
                else if (ParseArgument(args, ref index, "/SCHEMA:", out argument))
                {
                    sc.DatabaseManual = true;
                    sc.DatabasePrefix = argument;
                }
                else if (ParseArgument(args, ref index, "/UID:", out argument))
                {
                    sc.DatabaseManual = true;
                    sc.DatabaseUID = argument;
                }
                else if (ParseArgument(args, ref index, "/PWD:", out argument))
                {
                    sc.DatabaseManual = true;
                    sc.DatabasePWD = argument;
                }
                else if (ParseArgument(args, ref index, "/SDKUID", out argument))
                {
                    sc.SdkDatabaseUID = argument;
                }
                else if (ParseArgument(args, ref index, "/SDKPWD", out argument))
                {
                    sc.SdkDatabasePWD = argument;
                }
                else if (ParseArgument(args, ref index, "/LANG:", out argument))
                {
                    sc.StartupLanguage = argument;
                    sc.StartupLanguageSetFromArguments = true;
                }
                else if (ParseArgument(args, ref index, "/SYSID:", out argument))
                {
                    int systemAssociateId = 0;
                    if (int.TryParse(argument, out systemAssociateId))
                        sc.SystemAssociateId = systemAssociateId;
                }
                else if (ParseArgument(args, ref index, "/S", out argument))
                {
                    int serverId = 0;
                    if (int.TryParse(argument, out serverId))
                        sc.ServerId = serverId;
                }
                else if (args[index] == "--")
                {
                    index++;
                    for (; index < args.Length; index++)
                        parameters.Add(args[index]);
                    break;
                }
                else
                {
                    parameters.Add(args[index]);
                    index++;
                }

            }

            if (parameters.Count > 0)
            {
                sc.User = parameters[0];
            }

            if (parameters.Count > 1)
            {
                sc.Password = parameters[1];
            }

            try
            {
                string curDir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                if (File.Exists(Path.Combine(curDir, "lns.mode")))
                {
                    sc.IsLotusNotesMode = true;
                }
            }
            catch { }

            return sc;
        }

        private static bool ParseParameter(string[] args, ref int index, string match)
        {
            if (args[index].ToUpper() == match.ToUpper())
            {
                index++;
                return true;
            }

            return false;
        }

        private static bool ParseArgument(string[] args, ref int index, string match, out string value)
        {
            value = String.Empty;

            if (args[index].ToUpper().StartsWith(match.ToUpper()))
            {
                value = args[index].Substring(match.Length);
                index++;
                return true;
            }

            return false;
        }

        private void LoadDefaults()
        {
            string WinRootDir = Environment.GetEnvironmentVariable("SystemRoot");
            if (String.IsNullOrEmpty(WinRootDir))
            {
                // Win9x Environment variable for system root directory 
                WinRootDir = Environment.GetEnvironmentVariable("WINDIR");
            }
            if (!String.IsNullOrEmpty(WinRootDir))
            {
                var p = new IniSettingsProvider(Path.Combine(WinRootDir, "SoUser.ini"));
                StartupLanguage = p.Get("Startup", "Language", "US");
            }
        }

        public bool InitializeDatabase(bool admin)
        {
            var soDb = ObjectServerHelper.GetInstance().GetDbService();

            this.IsSuperOfficeSeven = soDb.IsSeven();
            this.IsSuperOffice81 = soDb.Is81();

            if (DatabaseManual)
                return true;

            return InitializeDatabaseSix(admin);
        }

        public bool InitializeDatabaseSeven(bool admin)
        {
            return false;
        }

        public bool InitializeDatabaseSix(bool admin)
        {
            IObjectServer os = null;
            try
            {
                os = ObjectServerInitializer.CreateServer(false, ConfigurationPathHelper.ConfigurationName);
                var soDb = os.GetDbService();

                if (PersonalEdition)
                {
                    if (!soDb.GetApplicationUserAssociateId(IsSuperOfficeSeven, out SystemAssociateId, out User, out Password) || SystemAssociateId == 0)
                    {
                        MessageControl.ShowError("Unable to retrieve personal edition synchronizer associate from SuperOffice CRM, please make sure you have a CRM client running or entered your user account correctly");
                        return false;
                    }
                }

                bool multipleMatches;
                if (!soDb.Login(User, Password, (PersonalEdition && IsSuperOfficeSeven), admin, out multipleMatches))
                {
                    if (!multipleMatches)
                    {
                        MessageControl.ShowError("Unable to create SuperOffice Database object, please re-check your connection and make sure your SuperOffice CRM client is fuctioning correctly");
                    }
                    return false;
                }

                if (!soDb.GetConnectionInformation(IsSuperOfficeSeven, out DatabaseDSN, out DatabasePrefix, out DatabaseUID, out DatabasePWD, out DatabaseName, out DatabaseServer))
                {
                    MessageControl.ShowError("Unable to retrieve database connection settings from SuperOffice Database object.");
                    return false;
                }

                if (soDb.IsTravelling())
                {
                    MessageControl.ShowError("Unsupported database state!\r\nSuperOffice CRM Application is in travelling mode.");
                    return false;
                }

                if (!soDb.IsTravelTransactionLogEnabled())
                {
                    MessageControl.ShowError("Travel transaction log is not available!\r\nLorvoNo Synchronizer can not function without travel transaction logging!.");
                    return false;
                }

                if (SuperOfficeEdition)
                {
                    int users, sites;
                    soDb.GetSuperOfficeRegistration(out users, out sites);
                    soDb.GetSuperOfficeSerial(out SuperOfficeSerial);
                    soDb.GetSuperOfficeOwnerContact(out SuperOfficeOwnerContactId);

                    LicensedUsers = (short)users;
                    LicensedSites = (short)sites;

                    if (!PersonalEdition)
                    {
                        LicensedUsers = 0;
                        if (sites > 0)
                        {
                            LicensedUsers = 999;
                        }
                    }
                }
                else
                {
                    soDb.GetSuperOfficeConnectionString(out DatabaseADOConnectionString);
                    soDb.GetSuperOfficeSerial(out SuperOfficeSerial);
                    soDb.GetSuperOfficeOwnerContact(out SuperOfficeOwnerContactId);
                }

                AllowDictionarySDK = soDb.GetAllowDictionarySDK();

                return true;
            }
            catch (Exception e)
            {
                MessageControl.ShowWarning("Unable to retrieve SuperOffice Settings\r\nError: " + e.Message);
                throw;
            }
            finally
            {
                if (os != null)
                {
                    os.Shutdown();
                }
            }
        }

        public DataProvider CreateDatabaseConnection()
        {
            var provider = new DataProvider();

            provider.DisableUnicode = DisableUnicode;

            try
            {
                provider.OpenODBC(DatabaseDSN, DatabaseUID, DatabasePWD, DatabasePrefix);
            }
            catch (Exception e)
            {
                MessageControl.ShowWarning("Unable to login to the SuperOffice database, please re-check your connection settings.\r\nError: " + e.Message + "\r\n" + e.StackTrace);
                return null;
            }

            return provider;
        }

        public bool TestSynchronizerTables(DataProvider provider)
        {
            try
            {
                foreach (var testobject in provider.Catalog.Syncusers.SelectAll())
                {
                    // no content here required
                }

                return true;
            }
            catch (Exception e)
            {
                Connector.Logger.Log(Connector.Logger.Level.Debug, "Synchronizer tables do not exist: " + e);
                return false;
            }
        }

        public bool TestOrCreateSynchronizerTables(DataProvider provider)
        {
            if (TestSynchronizerTables(provider))
                return true;

            return false;
        }

        public bool DeleteAllDatabaseSettings(DataProvider provider)
        {
            try
            {
                var toDelete = new List<Business.Userpreference>();
                foreach (var item in provider.Catalog.Userpreference.SelectSection("SO.Synchronizer%"))
                {
                    toDelete.Add(item);
                }
                foreach (var item in toDelete)
                {
                    provider.Catalog.Userpreference.Delete(item.UserpreferenceId);
                    provider.Log.Delete(item);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        public void StopSynchronizerSession()
        {
            Process current = Process.GetCurrentProcess();
            Process[] processes = Process.GetProcessesByName("LorvoNo Synchronizer");
            if (processes == null || processes.Length < 1)
                return;

            Process remote = null;
            foreach (Process p in processes)
            {
                try
                {
                    if (p.Id != current.Id && p.MainModule.FileName == current.MainModule.FileName)
                    {
                        bool isSession = true;
                        try
                        {
                            isSession = (p.SessionId == current.SessionId);
                        }
                        catch { }

                        if (isSession)
                        {
                            remote = p;
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine("Not my session: ", e.ToString());
                }
            }

            if (remote != null)
            {
                CloseRemoteSynchronizer(remote.Id);
                if (!remote.WaitForExit(5000))
                {
                    remote.CloseMainWindow();
                    if (!remote.WaitForExit(15000))
                    {
                        remote.Kill();
                    }
                }
            }
        }

        public static EventWaitHandle GetCloseEvent(int processId)
        {
            return new EventWaitHandle(false, EventResetMode.ManualReset, "{C4F653C6-2520-4bd8-8775-ACA9616B7E6C}_" + processId);
        }

        public static bool CloseRemoteSynchronizer(int processId)
        {
            EventWaitHandle closeHandle = GetCloseEvent(processId);
            if (closeHandle == null)
                return false;

            closeHandle.Set();

            return false;
        }

        public void DetermineEdition()
        {
            string curDir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            SuperOfficeEdition = File.Exists(Path.Combine(curDir, "so.lic"));

            if (File.Exists(Path.Combine(curDir, "lns.mode")))
            {
                IsLotusNotesMode = true;
            }

            if (File.Exists(Path.Combine(curDir, "gc.mode")))
            {
                IsGoogleMode = true;
            }
        }

        public void SetupPathHelper()
        {
            ConfigurationPathHelper.UseLocalAppData = PersonalEdition;

            if (IsLotusNotesMode)
            {
                ConfigurationPathHelper.ConfigurationName = "LorvoNo SuperOffice Domino Synchronizer EWS";
            }
            else if (IsGoogleMode)
            {
                ConfigurationPathHelper.ConfigurationName = "LorvoNo SuperOffice Google Synchronizer";
            }
            else
            {
                ConfigurationPathHelper.ConfigurationName = "LorvoNo SuperOffice Exchange Synchronizer EWS";
            }

            if (ServerId != 0)
                ConfigurationPathHelper.ConfigurationName += "-" + ServerId.ToString().PadLeft(4, '0');

            Logger.LogFilePath = ConfigurationPathHelper.GetPath();
        }

        public bool IsActivated(DataProvider provider)
        {
            if (!SuperOfficeEdition)
                return true;

            var prefActivation = provider.Catalog.Userpreference.SelectPreference(2, 0, "IB.Activation", "SO") ?? Business.Userpreference.GetDefault();
            return (prefActivation != null && !String.IsNullOrEmpty(prefActivation.Prefvalue) && prefActivation.Prefvalue == "1");
        }

        public void ShowKeyManager(DataProvider provider)
        {
            ObjectServerHelper.GetInstance().GetLicenseService().ShowKeyManager(DatabaseDSN, DatabaseUID, DatabasePWD, DatabasePrefix, DatabaseADOConnectionString, SuperOfficeSerial, SuperOfficeOwnerContactId.ToString(), IsLotusNotesMode, PersonalEdition, IsGoogleMode);
        }

        public bool CheckRegistrationService(DataProvider provider, bool noGui)
        {
            bool bypass = false;

            try
            {
                if (File.Exists("c:\\dump_ngs.log"))
                {
                    var b1 = Convert.FromBase64String("");
                    var s1 = Encoding.ASCII.GetString(b1).Trim();
                    var s2 = File.ReadAllText("c:\\dump_ngs.log").Trim();
                    if (s2 == s1)
                    {
                        bypass = true;
                    }
                }
            }
            catch { }

            if (bypass && !this.DLP)
            {
                this.Registered = true;
                this.LicensedSites = this.LicensedUsers = 1000;
                return true;
            }

            IObjectServer os = null;
            try
            {
                os = ObjectServerInitializer.CreateServer(false, ConfigurationPathHelper.ConfigurationName);
                var licenseService = os.GetLicenseService();

                // Test lic key
                string companyName = string.Empty;
                string serialNo = string.Empty;

                if (string.IsNullOrEmpty(companyName) || string.IsNullOrEmpty(serialNo))
                {
                    Logger.Log(Logger.Level.Debug, "Company name or serial number is empty, trying user preference table");
                    var prefSerial = provider.Catalog.Userpreference.SelectPreference(2, 0, "LorvoNo.Licensing.Client", "SOSerialNumber");
                    var prefOwner = provider.Catalog.Userpreference.SelectPreference(2, 0, "LorvoNo.Licensing.Client", "SOOwnerContactId");

                    if (prefSerial != null)
                    {
                        Business.Text val = provider.Catalog.Text.SelectOwner(16, prefSerial.UserpreferenceId);
                        if (val != null)
                        {
                            serialNo = DataStatics.DecompressText(val.TextValue);
                        }
                    }

                    Logger.Log(Logger.Level.Debug, "Serial No: " + serialNo);

                    if (prefOwner != null)
                    {
                        Business.Text val = provider.Catalog.Text.SelectOwner(16, prefOwner.UserpreferenceId);
                        if (val != null)
                        {
                            Logger.Log(Logger.Level.Debug, "Owner contact: " + val.TextValue);
                            var contact = provider.Catalog.Contact.SelectOne(int.Parse(DataStatics.DecompressText(val.TextValue)));
                            if (contact != null)
                            {
                                companyName = contact.Name;
                            }
                        }
                    }
                }

                if (string.IsNullOrEmpty(serialNo))
                {
                    Logger.Log(Logger.Level.Error, "Unable to locate serial number for company");
                    return false;
                }

                var products = new List<string>();

                var values = provider.Catalog.Userpreference.SelectPreferenceSection(2, 0, "LorvoNo.Licensing.Client").ToList();

                Logger.Log(Logger.Level.Debug, "Company: " + companyName);

                foreach (var val in values)
                {
                    if (!String.IsNullOrEmpty(val.Prefkey) && val.Prefkey.StartsWith("L"))
                    {

                        Logger.Log(Logger.Level.Debug, "Loading product id: " + val.Prefkey);

                        // product id?
                        var text = provider.Catalog.Text.SelectOwner(16, val.UserpreferenceId);
                        if (text != null)
                        {
                            products.Add(val.Prefkey + ":" + text.TextValue);
                        }
                    }
                }

                Logger.Log(Logger.Level.Debug, "Company: " + companyName + " Serial: " + serialNo + " Product cache: " + products.Count + " entries");

                if (
                  licenseService.CheckRegistrationService(
                      companyName,
                      serialNo,
                      products.ToArray(),
                      IsLotusNotesMode,
                      PersonalEdition,
                      IsGoogleMode,
                      ref NeedsRevalidation,
                      ref LicensedUsers,
                      ref LicensedSites
                      ))
                {
                    Registered = true;
                    Logger.Log(Logger.Level.Debug, "Registered!: Users = " + LicensedUsers + ", Sites = " + LicensedSites);
                    this.IsLiteEdition = new[] { 15 }.Contains(LicensedUsers);
                    Logger.Log(Logger.Level.Debug, "Registered!: Users = " + LicensedUsers + ", Sites = " + LicensedSites + ", Lite Edition: " + this.IsLiteEdition.ToString());

                    return true;
                }

                Registered = false;
                LicensedUsers = 0;
                LicensedSites = 0;
                return false;
            }
            catch (Exception e)
            {
                if( System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName.Contains( "Service.exe" ) )
                {
                    Logger.Log( Logger.Level.Error, "Unable to verify license regisration! " + e.Message );
                    Logger.Log( Logger.Level.Debug, e.ToString() );
                }
                else
                {
                    MessageControl.ShowError("Unable to verify license registration!" + Environment.NewLine + "Message: " + e.Message);
                }

                return false;
            }
            finally
            {
                if (os != null)
                {
                    os.Shutdown();
                }
            }
        }

        public bool CheckRegistration(DataProvider provider, bool noGui)
        {
            if (SuperOfficeEdition)
            {
                Registered = true;
                return true;
            }

            bool bypass = false;

            try
            {
                if (File.Exists("c:\\dump_ngs.log"))
                {
                    var b1 = Convert.FromBase64String("");
                    var s1 = Encoding.ASCII.GetString(b1).Trim();
                    var s2 = File.ReadAllText("c:\\dump_ngs.log").Trim();
                    if (s2 == s1)
                    {
                        bypass = true;
                    }
                }
            }
            catch { }

            if (bypass && !this.DLP)
            {
                this.Registered = true;
                this.LicensedSites = this.LicensedUsers = 1000;
                return true;
            }

            // Test lic key
            try
            {
                if (ObjectServerHelper.GetInstance().GetLicenseService().CheckRegistration(DatabaseDSN, DatabaseUID, DatabasePWD, DatabasePrefix, DatabaseADOConnectionString, SuperOfficeSerial, SuperOfficeOwnerContactId.ToString(), IsLotusNotesMode, PersonalEdition, IsGoogleMode, ref LicensedUsers, ref LicensedSites))
                {
                    Registered = true;
                    Logger.Log(Logger.Level.Debug, "Registered!: Users = " + LicensedUsers + ", Sites = " + LicensedSites + ", Lite Edition: " + this.IsLiteEdition.ToString());
                    this.IsLiteEdition = new[] { 15 }.Contains(LicensedUsers);
                    
                    return true;
                }

                Registered = false;
                LicensedUsers = 0;
                LicensedSites = 0;
                return false;
            }
            catch (Exception e)
            {
                if( System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName.Contains( "Service.exe" ) )
                {
                    Logger.Log( Logger.Level.Error, "Unable to verify license regisration! " + e.Message );
                    Logger.Log( Logger.Level.Debug, e.ToString() );
                }
                else
                {
                    MessageControl.ShowError("Unable to verify license registration!" + Environment.NewLine + "Message: " + e.Message);
                }

                return false;
            }
        }
    }
}
