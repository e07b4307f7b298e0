/*
 * Lists Lotus Notes users for linking. It prompts for a name prefix, assembles the configured
 * servers from several parallel setting lists, and sends one search to the first server flagged as
 * directory server. LoadLinkPoints must run before the other two methods return anything. It fills
 * both a list of every found user and a case-insensitive map from e-mail address to the same link
 * point objects. ResolveByEmail reads only the map, and GetUserLinkPoints hands out the list
 * itself.
 */
using LorvoNo.Synchronizer.Administrator;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using LorvoNo.Synchronizer.Administrator.Presentation;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls;
using LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration;
using LorvoNo.Synchronizer.Administrator.Presentation.Linking.Providers;
using System;
using System.Collections.Generic;
using System.Linq;
using Lorvono.LotesNotes.Synchronizer.Data.Entities;
using TransactionBuilder = Lorvono.LotesNotes.Synchronizer.Data.TransactionBuilder;
using LorvoNo.SuperOffice.Controls;
using Lorvono.LotesNotes.Synchronizer.Data;
using Lorvono.LotesNotes.Synchronizer.Data.TransactionBuilder;
using LorvoNo.Connector.Lotus.Notes;
using System.Windows.Forms;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Linking.Providers
{
    /// <summary>
    /// This class produces a list of Lotus Notes users found on the configured directory server.
    /// </summary>
    public class LotusNotesAddressListProvider : IUserLinkPointProvider
    {
        protected SynchronizerContext context;

        protected List<UserLinkPoint> linkPoints = new List<UserLinkPoint>();
        private SortedDictionary<string, UserLinkPoint> emailMap = new SortedDictionary<string, UserLinkPoint>(
         StringComparer.OrdinalIgnoreCase);        

        public LotusNotesAddressListProvider(SynchronizerContext context)
        {
            this.context = context;
        }

        public bool LoadLinkPoints(UserLinkManagerProgressCallbackDelegate progressCallback)
        {
            // The search request is built from the prefix typed into the prompt before any server
            // settings are checked, so the prompt is shown even when loading then stops for
            // missing configuration.
            SonoTransaction searchRequest = TransactionBuilder.SearchTransactionBuilder.Search(new SonoTransaction(), InputBox.Show("Give user prefix to search for: ", "M"));
       
            //we need all of the preferences

            UserPreferenceList serverAddresses = context.UserConfigSystemWide.TechnicalSettings.LotesNotesServerAddresses;
            if (serverAddresses == null || serverAddresses.Count < 1)
            {
                MessageBox.Show("No Lotus Notes servers configured. Please configure a server under the section 'Technical Settings'", "No servers configured");
                return false;
            }

            SortedDictionary<int, LotusNotesTechnicalSettingsConfigurationControl.ServerItem> sortedDictionary = new SortedDictionary<int, LotusNotesTechnicalSettingsConfigurationControl.ServerItem>();
            // Each MergeItems call folds one setting list into the same integer-keyed dictionary,
            // and its delegate copies the value onto the matching ServerItem; the first call
            // passes true and the later three pass false.
            LotusNotesTechnicalSettingsConfigurationControl.MergeItems(sortedDictionary, true, context.UserConfigSystemWide.TechnicalSettings.LotesNotesServerAddresses, delegate (LotusNotesTechnicalSettingsConfigurationControl.ServerItem item, string x)
            {
                item.Address = x;
            });

            LotusNotesTechnicalSettingsConfigurationControl.MergeItems(sortedDictionary, false, context.UserConfigSystemWide.TechnicalSettings.LotesNotesServerNames, delegate (LotusNotesTechnicalSettingsConfigurationControl.ServerItem item, string x)
            {
                item.Name = x;
            });
            LotusNotesTechnicalSettingsConfigurationControl.MergeItems(sortedDictionary, false, context.UserConfigSystemWide.TechnicalSettings.LotesNotesServerOptions, delegate (LotusNotesTechnicalSettingsConfigurationControl.ServerItem item, string value)
            {
                LotusNotesTechnicalSettingsConfigurationControl.SetServerOptions(item, value);
            });
            LotusNotesTechnicalSettingsConfigurationControl.MergeItems(sortedDictionary, false, context.UserConfigSystemWide.TechnicalSettings.LotesNotesServerAuthentication, delegate (LotusNotesTechnicalSettingsConfigurationControl.ServerItem item, string value)
            {
                LotusNotesTechnicalSettingsConfigurationControl.SetServerAuthentication(item, value);
            });

            //get the directory server
            string directoryServerAddress = null;
            LotusNotesTechnicalSettingsConfigurationControl.ServerItem directoryServer = null;
            // SortedDictionary enumerates in ascending key order, so the flagged server with the
            // lowest key wins and the loop stops there even if its address is empty.
            foreach (LotusNotesTechnicalSettingsConfigurationControl.ServerItem item in sortedDictionary.Values)
            {
                if (item.UseAsDirectoryServer)
                {
                    directoryServerAddress = item.Address;
                    directoryServer = item;
                    break;
                }
            }

            // An empty address on that first flagged server also ends here, without looking at
            // later flagged servers.
            if (string.IsNullOrEmpty(directoryServerAddress))
            {
                MessageBox.Show("No Lotus Notes server configured as Directory Server. Please configure a server under the section 'Technical Settings' and set it as the Directory Server", "No servers configured as directory server");
                return false;
            }

            // The search goes only to the directory server, using its stored user name and
            // password.
            SonoTransaction searchResult = LotusNotesTransactionDispatcher.DispatchTransaction(directoryServer.Address, directoryServer.UserName, directoryServer.Password, searchRequest);
            if (searchResult == null)
            {
                // Returning before the Clear calls keeps the results of an earlier successful
                // load.
                return false;
            }

            linkPoints.Clear();
            emailMap.Clear();

            // Any other transaction type leaves both collections empty yet still returns true.
            if (searchResult.TransactionType == Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums.TransactionType.FindUserResult)
            {
                foreach (Lorvono.LotesNotes.Synchronizer.Data.Entities.User user in searchResult.Data.UserSearchResult.Users)
                {
                    UserLinkPoint point = new UserLinkPoint(user.FullName, user.LotusNotesName, user.MailFilePath, null);
                    point.HomeServer = user.HomeMailServer;
                    linkPoints.Add(point);
                    if (!String.IsNullOrEmpty(user.EmailAddress))
                    {
                        // Indexer assignment lets a later user with the same address replace an
                        // earlier one in the map, while both stay in linkPoints; users without an
                        // address are listed but never resolved by e-mail.
                        emailMap[user.EmailAddress] = point;
                    }
                }
            }          

            return true;
        }

        public UserLinkPoint ResolveByEmail(string smtpEmail)
        {
            UserLinkPoint point = null;
            // SortedDictionary rejects a null key with ArgumentNullException, so callers must pass
            // a non-null address.
            if (emailMap.TryGetValue(smtpEmail, out point))
            {
                return point;
            }
            return null;
        }

        public ICollection<UserLinkPoint> GetUserLinkPoints()
        {
            // The live list is returned, so the next LoadLinkPoints call clears and refills what
            // callers hold.
            return linkPoints;

        }
    }
}
