/*
 * Covers converter rules outside the main jobs: parsing of the command-line arguments, and
 * conversion when an item has left the store. It also covers skipping folders absent from the
 * default list and certificate acceptance limited to the configured EWS server. Further tests
 * match users listed in the Contacts folder and check a personal export that leaves other
 * associates' rows alone. Tests that replace process-wide state, namely the log handler and the
 * certificate callback, restore it or clear it before they end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using LorvoNo.Exchange.Synchronizer.Conv;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Tests;
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Exchange.Synchronizer.Conv.Definition;
using LorvoNo.Exchange.Synchronizer.Converter.Engine.Exporter;
using LorvoNo.Exchange.Synchronizer.Converter.Engine.Mapper;
using LorvoNo.Exchange.Synchronizer.Converter.Engine.State;
using Microsoft.Exchange.WebServices.Data;
using Xunit;

namespace LorvoNo.Exchange.Synchronizer.Converter.Tests
{
    public class RuleTests : IClassFixture<CrmDatabase>
    {
        [Fact]
        public void StartupContextReadsEditionAndServerRank()
        {
            // The first argument set expects /S7 to give rank 7 and personal edition, with the
            // later /Sx and the /E after -- changing neither. The second set expects /P followed
            // by /E to end without personal edition and with no rank.
            StartupContext context = StartupContext.ParseArguments(new[] { "converter.exe", "/e", "/p", "/S7", "/Sx", "--", "/E" });
            Assert.True(context.PersonalEdition);
            Assert.Equal(7, context.ServerId);
            context = StartupContext.ParseArguments(new[] { "converter.exe", "/P", "/E" });
            Assert.False(context.PersonalEdition);
            Assert.Null(context.ServerId);
        }

        [Fact]
        public void ConvertKeepsEachIdWithItsItemWhenAnItemIsGoneFromTheStore()
        {
            StandIns.Use();
            using (var session = new Backend(false))
            {
                Assert.True(session.Login("Sync"));
                Assert.True(session.OpenRootMessageStore(session.GetMessageStores(false)[0].Id, false));
                var user = new UserDefinition { UserStoreId = StandIns.Account, ConvertedUserStoreId = StandIns.Smtp };
                AppointmentMessage kept;
                using (MessageStore store = session.OpenMessageStore(StandIns.Account, false))
                {
                    var gone = store.CreateAppointmentMessage(store.GetSpecialFolderCalendar());
                    gone.Save();
                    kept = store.CreateAppointmentMessage(store.GetSpecialFolderCalendar());
                    kept.Save();
                    // The first item is deleted after it was saved, so its source key stays in the
                    // definition while the store no longer holds the item.
                    Assert.True(store.DeleteMessage(store.GetSpecialFolderCalendar(), gone.GetEntryId()));
                    user.Appointments.Add(new AppointmentDefinition { AppointmentId = 1, ExternalId = gone.GetSourceKey().ToString() });
                    user.Appointments.Add(new AppointmentDefinition { AppointmentId = 2, ExternalId = kept.GetSourceKey().ToString() });
                    var ews = ExchangeProxyFactory.CreateExchangeWebServicesSession(false, StandIns.Url, "", "sync", "secret", StandIns.Domain, true, true, null);
                    // Convert runs over both appointments. The deleted one must get no converted
                    // id, and the kept one's id must not shift onto it.
                    new ExchangeUserMapper().Convert(ews, session, store, user);

                    // A batch in which no item is left to convert asks nothing of the service.
                    var lone = new UserDefinition { UserStoreId = StandIns.Account, ConvertedUserStoreId = StandIns.Smtp };
                    // Reuses the deleted item's source key, so this user's only item cannot be
                    // found and its converted id stays null.
                    lone.Appointments.Add(new AppointmentDefinition { AppointmentId = 3, ExternalId = user.Appointments[0].ExternalId });
                    new ExchangeUserMapper().Convert(ews, session, store, lone);
                    Assert.Null(lone.Appointments[0].ConvertedExternalId);
                }

                Assert.Null(user.Appointments[0].ConvertedExternalId);
                var service = new ExchangeService(ExchangeVersion.Exchange2007_SP1) { Url = new Uri(StandIns.Url), Credentials = new WebCredentials("sync", "secret", StandIns.Domain) };
                var id = new AlternateId(IdFormat.EwsId, Convert.ToBase64String(HexStringConverter.ToByteArray(user.Appointments[1].ConvertedExternalId)), StandIns.Smtp);
                // The kept item's converted id is turned back into a hex entry id, which must name
                // that same item when compared without regard to case.
                Assert.Equal(kept.GetEntryId().ToString(), ((AlternateId)service.ConvertId(id, IdFormat.HexEntryId)).UniqueId, StringComparer.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Exposes the protected LoadIpmFolders so the folder rule can be tested without running a
        /// full conversion.
        /// </summary>
        private class FolderMapper : ExchangeUserMapper
        {
            public void Load(Backend backend, IPMFolder[] folders, EntryId[] defaults) { LoadIpmFolders(backend, folders, defaults); }
        }

        [Fact]
        public void FoldersMissingFromTheDefaultListAreSkipped()
        {
            StandIns.Use();
            using (var session = new Backend(false))
            {
                Assert.True(session.Login("Sync"));
                Assert.True(session.OpenRootMessageStore(session.GetMessageStores(false)[0].Id, false));
                var log = new List<string>();
                // The previous handler is saved and put back in finally, so later tests get the
                // logger they had before.
                Action<string> before = ConversionLogger.OnLogMessage;
                ConversionLogger.OnLogMessage = log.Add;
                try
                {
                    using (MessageStore store = session.OpenMessageStore(StandIns.Account, false))
                        new FolderMapper().Load(session, store.GetIPMFolders(), new[] { store.GetSpecialFolderContact() });
                }
                finally { ConversionLogger.OnLogMessage = before; }

                Assert.Contains("- Skipping appointment folder, does not exist in default list", log);
                Assert.Contains("- Skipping task folder, does not exist in default list", log);
                Assert.DoesNotContain("- Skipping contact folder, does not exist in default list", log);
            }
        }

        [Fact]
        public void InvalidCertificatesAreAllowedForTheConfiguredServerOnly()
        {
            // The connection test is run first, after which the certificate callback is read from
            // ServicePointManager.
            Assert.Equal("", ExchangeProxyFactory.TestExchangeWebServicesConnection(false, StandIns.Url, "sync", "secret", StandIns.Domain, true, false, ""));
            var callback = ServicePointManager.ServerCertificateValidationCallback;
            // The callback is cleared at once so that later web requests in the process do not use
            // it, while the saved copy is still called directly below.
            ServicePointManager.ServerCertificateValidationCallback = null;
            // A name-mismatch error is accepted for a request to the configured EWS URL and
            // refused for any other host.
            Assert.True(callback(WebRequest.Create(StandIns.Url), null, null, SslPolicyErrors.RemoteCertificateNameMismatch));
            Assert.False(callback(WebRequest.Create("https://www.example.com/"), null, null, SslPolicyErrors.RemoteCertificateNameMismatch));
        }

        [Fact]
        public void UsersOfTheContactsFolderCanBeMatchedByAddressAndIncludeTheOwner()
        {
            StandIns.Use();
            var service = new ExchangeService(ExchangeVersion.Exchange2007_SP1) { Url = new Uri(StandIns.Url), Credentials = new WebCredentials("sync", "secret", StandIns.Domain) };
            var contact = new Contact(service) { DisplayName = "User One" };
            contact.EmailAddresses[EmailAddressKey.EmailAddress1] = new EmailAddress(StandIns.Smtp);
            // Saves a contact with the user's SMTP address in the mailbox's Contacts folder, so
            // that the user list built from that folder has an entry for it.
            contact.Save(WellKnownFolderName.Contacts);

            var ews = ExchangeProxyFactory.CreateExchangeWebServicesSession(false, StandIns.Url, "", "sync", "secret", StandIns.Domain, true, false, null);
            // MainForm keys the users by ExchangeAccount to match them to the backup's user stores
            var users = ews.GetAllUsers(false, null).Distinct(new ExchangeUserDetails()).ToDictionary(u => u.ExchangeAccount, StringComparer.OrdinalIgnoreCase);
            // The list holds the mailbox owner's own address as well as the contact's.
            Assert.Equal(new[] { "sync@example.com", StandIns.Smtp }, users.Keys.OrderBy(k => k));
            Assert.Equal("User One", users[StandIns.Smtp].DisplayName);
        }

        [Fact]
        public void PersonalExportClearsAndWritesOnlyItsAssociate()
        {
            DataProvider provider = CrmDatabase.Open();
            // A second associate next to the first is seeded the same way, to show that the
            // personal export touches only the imported associate.
            int associate = CrmDatabase.NewAssociateId(), other = associate + 1;
            JobTests.Seed(provider, associate, 0);
            JobTests.Seed(provider, other, 0);
            try
            {
                // The personal import records its associate in PersonalAssociateId, and its one
                // appointment gets a new external id so that the rewrite can be seen.
                DefinitionCatalog catalog = new StateProvider().Import(provider, associate, null);
                Assert.Equal(associate, catalog.PersonalAssociateId);
                catalog.Users[0].Appointments[0].ExternalId = "ffff";
                new SuperOfficeStateExporter().ExportDefinition(catalog, provider, false);

                Assert.Equal("ffff", Assert.Single(provider.Catalog.Syncsoapp.SelectAssociate(associate)).ExternalId);
                // The other associate's appointment, user row and preference are still present
                // with their seeded values.
                Assert.Equal("0a0b", Assert.Single(provider.Catalog.Syncsoapp.SelectAssociate(other)).ExternalId);
                Assert.NotNull(provider.Catalog.Syncusers.SelectAssociate(other));
                Assert.Single(provider.Catalog.Userpreference.SelectPreferenceSectionPattern(5, other, "SO.Synchronizer%"));
            }
            finally
            {
                JobTests.Empty(provider, associate);
                JobTests.Empty(provider, other);
            }
        }
    }
}
