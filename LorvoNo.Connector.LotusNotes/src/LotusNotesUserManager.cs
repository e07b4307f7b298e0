/*
 * Turns administrator configuration into configuration transactions for the Lotus Notes side and
 * sends them through LotusNotesTransactionDispatcher with a 90-second timeout. Update maps each
 * administrator UserConfig to a transaction UserConfig marked AddUser. UpdateServer fills a
 * ServerConfig with log levels, ports, connector URLs and, optionally, credentials. Both throw
 * when the dispatcher returns null; an empty server reply still counts as success.
 */
using System;
using Alnerix.Common.Utils;
using System.Net;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using Lorvono.LotesNotes.Synchronizer.Data.TransactionBuilder;
using SonoTransaction = Lorvono.LotesNotes.Synchronizer.Data.Entities.SonoTransaction;
using DataConfigAuthenticationType = Lorvono.LotesNotes.Synchronizer.Data.Entities.ServerConfig.AuthenticationType;

namespace LorvoNo.Connector.Lotus.Notes
{
    public static class LotusNotesUserManager
    {
        public static void Update(string serverAddress, string userName, string password, UserConfig systemWide, System.Collections.Generic.ICollection<UserConfig> users)
        {
            // Holds the transaction-side UserConfig entities, a different type from the
            // administrator UserConfig in the parameter list.
            var userConfigList = new System.Collections.Generic.List<Lorvono.LotesNotes.Synchronizer.Data.Entities.UserConfig>();
            foreach (var userConfig in users)
            {
                var transactionConfig = new Lorvono.LotesNotes.Synchronizer.Data.Entities.UserConfig();
                transactionConfig.LotusNotesName = userConfig.ExternalAccount;
                transactionConfig.SOUserId = userConfig.Id.ToString();
                // Every user is sent with the AddUser action.
                transactionConfig.UserAction = Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums.UserActionType.AddUser;
                transactionConfig.DominoMailFilePath = userConfig.ExternalStoreName;
                // Inverts the flag: NoOutlookAlarm true gives "0", false gives "1".
                transactionConfig.DTS_SyncAlarm = userConfig.ExternalSettings.NoOutlookAlarm ? "0" : "1";
                transactionConfig.DTS_SyncCal = userConfig.SynchronizeCalendar ? "1" : "0";
                transactionConfig.DTS_SyncTask = userConfig.SynchronizeTask ? "1" : "0";
                // The DTS and STD day ranges are both taken from the same FollowUpSettings values.
                transactionConfig.DTS_DaysBefore = userConfig.FollowUpSettings.DaysInPast.ToString();
                transactionConfig.DTS_DaysAfter = userConfig.FollowUpSettings.DaysInFuture.ToString();
                transactionConfig.STD_DaysBefore = userConfig.FollowUpSettings.DaysInPast.ToString();
                transactionConfig.STD_DaysAfter = userConfig.FollowUpSettings.DaysInFuture.ToString();
                userConfigList.Add(transactionConfig);                
            }
            var t = UserConfigTransactionBuilder.AddConfigTransaction(new Lorvono.LotesNotes.Synchronizer.Data.Entities.SonoTransaction(), userConfigList);
            // TimeSpan.FromMinutes(1.5) is 90000 ms. Only a null result counts as failure.
            if (LotusNotesTransactionDispatcher.DispatchTransaction(serverAddress, userName, password, t, (int)TimeSpan.FromMinutes(1.5).TotalMilliseconds) == null)
                throw new Exception("Unable to send user configuration to server: " + serverAddress);
        }

        public static void UpdateServer(string serverAddress, DataConfigAuthenticationType authType, string userName, string password, string domtosopath, int verboseDtc, int verboseStd, int verboseDts, string domtosoHostName, UserConfig systemWide)
        {
            var configTransaction = new Lorvono.LotesNotes.Synchronizer.Data.Entities.ServerConfig() {
            DomToSo_LogLevel = verboseDts.ToString(),
            DTC_LogLevel = verboseDtc.ToString(),
            SoToDom_LogLevel = verboseStd.ToString(),
            Port_Domino = (new Uri(serverAddress)).Port.ToString(),
            Port_SOConnector = "8040",
            Hostname_DomToSO = domtosoHostName
            };
            
            try
            {
                // Replaces the default "8040" with the connector address's port. A null settings
                // object or an invalid address is caught, logged, and leaves "8040".
                configTransaction.Port_SOConnector = new Uri(systemWide.TechnicalSettings.SOConnectorAddress).Port.ToString();
            }
            catch { Logger.Log(Logger.Level.Info, "Empty SuperOffice Connector Address!"); }
            try // try to set the later URL to SO Connector
            {
                // Keeps only the host and forces the http scheme, dropping the connector's port
                // and path.
                configTransaction.Url_SOConnector = "http://" + new Uri(systemWide.TechnicalSettings.SOConnectorAddress).Host;
            }
              catch {
                  Logger.Log(Logger.Level.Info, "Empty SuperOffice Connector Address!");
                  // if there is no url
                try
                {
                    // Fallback: uses the first IPv4 address of this machine whose first byte is
                    // not 127. If none is found or the lookup throws, Url_SOConnector stays unset.
                    var ips = Dns.GetHostByName(Dns.GetHostName()).AddressList;
                    if (ips != null)
                    {
                        foreach (var ip in ips)
                        {
                            if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork
                                && ip.GetAddressBytes()[0] != 127)
                            {
                                configTransaction.Url_SOConnector = "http://" + ip;
                                break;
                            }
                        }

                    }
                }
                catch { }
              }
            configTransaction.Url_DomToSO = domtosopath;

            configTransaction.AuthenticationTyped = authType;
            // Credentials are written into the server configuration only when an authentication
            // type is selected.
            if (authType != DataConfigAuthenticationType.None)
            {
                configTransaction.Username = userName;
                configTransaction.Password = password;
            }


            var t = ServerConfigTransactionBuilder.AddConfigTransaction(new SonoTransaction(), configTransaction);

            // The dispatcher still receives userName and password whatever authType is set.
            if (LotusNotesTransactionDispatcher.DispatchTransaction(serverAddress, userName, password, t, (int)TimeSpan.FromMinutes(1.5).TotalMilliseconds) == null)
                throw new Exception("Unable to server configuration configuration to server: " + serverAddress);



        }

        /// <summary>
        /// Appends a ModifySetting entry for one user-level setting.
        /// </summary>
        private static void AddUserSetting(System.Collections.Generic.List<Lorvono.LotesNotes.Synchronizer.Data.Entities.Setting> settings, Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums.UserConfigurationSettingsType setting, string value)
        {
            settings.Add(new Lorvono.LotesNotes.Synchronizer.Data.Entities.Setting()
            {
                SettingAction = Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums.SettingActionType.ModifySetting,
                UserSetting = setting,
                Value = value
            });

        }

        /// <summary>
        /// Appends a ModifySetting entry for one server-level setting.
        /// </summary>
        private static void AddServerSetting(System.Collections.Generic.List<Lorvono.LotesNotes.Synchronizer.Data.Entities.Setting> settings, Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums.ServerConfigurationSettingsType setting, string value)
        {
            settings.Add(new Lorvono.LotesNotes.Synchronizer.Data.Entities.Setting()
            {
                SettingAction = Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums.SettingActionType.ModifySetting,
                ServerSetting = setting,
                Value = value
            });

        }



    }
}
