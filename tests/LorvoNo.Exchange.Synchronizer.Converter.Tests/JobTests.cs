/*
 * Runs the converter's jobs end to end against a test CRM database and mail services. The jobs
 * are: backing up one associate's sync tables into a DefinitionCatalog, exporting a catalog back
 * into the tables, and converting a user's MAPI item ids into EWS ids. It also covers the
 * Autodiscover, connection and offline address book calls that the form's buttons make. Seed and
 * Empty bracket each database test, and FormTests and RuleTests call them too. Each test takes a
 * new associate id so its rows do not mix with other tests' rows. SaveAndOpen puts each catalog
 * through an XML file before it is exported or checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Task = System.Threading.Tasks.Task;
using System.Xml.Serialization;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Tests;
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Exchange.Synchronizer.Conv;
using LorvoNo.Exchange.Synchronizer.Conv.Definition;
using LorvoNo.Exchange.Synchronizer.Converter.Engine.Exporter;
using LorvoNo.Exchange.Synchronizer.Converter.Engine.Mapper;
using LorvoNo.Exchange.Synchronizer.Converter.Engine.State;
using Microsoft.Exchange.WebServices.Data;
using Xunit;
using Message = LorvoNo.Connector.Exchange.Interface.Message;

namespace LorvoNo.Exchange.Synchronizer.Converter.Tests
{
    /// <summary>The converter's jobs through the engine (024), as MainForm's buttons join it.</summary>
    public class JobTests : IClassFixture<CrmDatabase>
    {
        /// <summary>Sync-table rows and a synchronizer preference of one associate.</summary>
        internal static void Seed(DataProvider provider, int associate, int rank)
        {
            // Writes one row to each sync table for the associate, with distinct values in each
            // column so the export test can tell that every column came back from its own field.
            // The rank argument sets the user's server rank.
            provider.Catalog.Syncusers.Insert(new Syncusers { AssociateId = associate, Rank = rank, UserstoreId = StandIns.Account, UserstoreName = "User One", LsSoAppInsert = 7, LsExtAppUpdateHi = 30000000, LsExtAppUpdateLo = -5, OptCalendar = 1 });
            provider.Catalog.Syncsoapp.Insert(new Syncsoapp { AssociateId = associate, AppointmentId = 11, ExternalId = "0a0b", DoBy = 86400, LastModificationTimeHi = 30000000, LastModificationTimeLo = 12 });
            provider.Catalog.Syncsotask.Insert(new Syncsotask { AssociateId = associate, AppointmentId = 12, ExternalId = "0c0d" });
            provider.Catalog.Syncsocontact.Insert(new Syncsocontact { AssociateId = associate, ContactId = 13, PersonId = 14, ExternalId = "0e0f" });
            provider.Catalog.Syncselection.Insert(new Syncselection { AssociateId = associate, SelectionId = 15, SelectionmemberId = 16, ExternalId = "1011" });
            // Empty and the tests find this preference by level 5, by the associate as owner and
            // by a section pattern that matches this section, so these values must stay in step.
            provider.Catalog.Userpreference.Insert(new Userpreference { Deflevel = 5, OwnerId = associate, Prefsection = "SO.Synchronizer.Technical", Prefkey = "MailProfile", Prefvalue = "Sync" });
        }

        internal static void Empty(DataProvider provider, int associate)
        {
            // Each selection is read into a list before any delete runs, so the deletes start only
            // after the query results are fully read. Empty works whether or not Seed ran and
            // whether or not a test already emptied the tables.
            foreach (var row in provider.Catalog.Syncsoapp.SelectAssociate(associate).ToList()) provider.Catalog.Syncsoapp.Delete(row.SyncsoappId);
            foreach (var row in provider.Catalog.Syncsotask.SelectAssociate(associate).ToList()) provider.Catalog.Syncsotask.Delete(row.SyncsotaskId);
            foreach (var row in provider.Catalog.Syncsocontact.SelectAssociate(associate).ToList()) provider.Catalog.Syncsocontact.Delete(row.SyncsocontactId);
            foreach (var row in provider.Catalog.Syncselection.SelectAssociate(associate).ToList()) provider.Catalog.Syncselection.Delete(row.SyncselectionId);
            foreach (var row in provider.Catalog.Userpreference.SelectPreferenceSectionPattern(5, associate, "SO.Synchronizer%").ToList()) provider.Catalog.Userpreference.Delete(row.UserpreferenceId);
            // The user row is removed last, and only if one exists, because a test may already
            // have emptied the tables.
            var user = provider.Catalog.Syncusers.SelectAssociate(associate);
            if (user != null) provider.Catalog.Syncusers.Delete(user.SyncusersId);
        }

        static DefinitionCatalog SaveAndOpen(DefinitionCatalog catalog)
        {
            var serializer = new XmlSerializer(typeof(DefinitionCatalog));
            // GetTempFileName creates an empty file, and FileMode.Create truncates it before
            // writing.
            string file = Path.GetTempFileName();
            try
            {
                // The writing stream is closed before the file is reopened for reading, and the
                // finally block deletes the file even if serializing fails.
                using (Stream s = new FileStream(file, FileMode.Create, FileAccess.ReadWrite)) serializer.Serialize(s, catalog);
                using (Stream s = new FileStream(file, FileMode.Open, FileAccess.ReadWrite)) return (DefinitionCatalog)serializer.Deserialize(s);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void BackupWritesTheCatalogAndExportOfTheBackupPutsTheRowsBack()
        {
            DataProvider provider = CrmDatabase.Open();
            // Using the associate id as the rank gives the rank a value that the ServerId check
            // can trace back to this call.
            int associate = CrmDatabase.NewAssociateId(), rank = associate;
            Seed(provider, associate, rank);
            try
            {
                // Backup Synchronizer Database, started with /S<rank>
                DefinitionCatalog catalog = SaveAndOpen(new StateProvider().Import(provider, 0, rank));
                Assert.Equal(rank, catalog.ServerId);
                UserDefinition user = Assert.Single(catalog.Users);
                Assert.Equal(StandIns.Account, user.UserStoreId);
                Assert.Equal("0a0b", Assert.Single(user.Appointments).ExternalId);
                Assert.Equal("0c0d", Assert.Single(user.Tasks).ExternalId);
                Assert.Equal("0e0f", Assert.Single(user.Contacts).ExternalId);
                Assert.Equal("1011", Assert.Single(user.Selections).ExternalId);
                Assert.Equal("Sync", user.Settings.Get("SO.Synchronizer.Technical", "MailProfile", ""));

                // Export Backup Database into emptied tables
                Empty(provider, associate);
                new SuperOfficeStateExporter().ExportDefinition(catalog, provider, false);

                Syncusers back = provider.Catalog.Syncusers.SelectAssociate(associate);
                // Compares the user row's columns as one array, so a mismatch reports all of them
                // together.
                Assert.Equal(new object[] { StandIns.Account, rank, 7, 30000000, -5, 1 }, new object[] { back.UserstoreId, back.Rank, back.LsSoAppInsert, back.LsExtAppUpdateHi, back.LsExtAppUpdateLo, back.OptCalendar });
                Syncsoapp appointment = Assert.Single(provider.Catalog.Syncsoapp.SelectAssociate(associate));
                Assert.Equal(new object[] { 11, "0a0b", 86400, 30000000, 12 }, new object[] { appointment.AppointmentId, appointment.ExternalId, appointment.DoBy, appointment.LastModificationTimeHi, appointment.LastModificationTimeLo });
                Assert.Equal("0c0d", Assert.Single(provider.Catalog.Syncsotask.SelectAssociate(associate)).ExternalId);
                Assert.Equal("0e0f", Assert.Single(provider.Catalog.Syncsocontact.SelectAssociate(associate)).ExternalId);
                Assert.Equal(16, Assert.Single(provider.Catalog.Syncselection.SelectAssociate(associate)).SelectionmemberId);
                Assert.Equal("Sync", Assert.Single(provider.Catalog.Userpreference.SelectPreferenceSectionPattern(5, associate, "SO.Synchronizer%")).Prefvalue);
            }
            finally
            {
                Empty(provider, associate);
            }
        }

        [Fact]
        public void ConvertTurnsTheMapiStateOfAUserIntoEwsIds()
        {
            StandIns.Use();
            var log = new List<string>();
            // Collects the converter's log lines so that the end of the test can check what
            // Convert reported.
            ConversionLogger.OnLogMessage = log.Add;
            using (var session = new Backend(false))
            {
                // The MAPI profile of the backup's settings, its default store, the user's items
                Assert.True(session.Login("Sync"));
                Assert.True(session.OpenRootMessageStore(session.GetMessageStores(false).First(s => s.IsDefaultStore).Id, false));
                var items = new List<Message>();
                using (MessageStore store = session.OpenMessageStore(StandIns.Account, false))
                {
                    items.Add(store.CreateAppointmentMessage(store.GetSpecialFolderCalendar()));
                    items.Add(store.CreateTaskMessage(store.GetSpecialFolderTask()));
                    items.Add(store.CreateContactMessage(store.GetSpecialFolderContact()));
                    // The items are saved first so that they have the source keys and entry ids
                    // read below.
                    items.ForEach(item => item.Save());
                }
                var user = new UserDefinition { AssociateId = 5, UserStoreId = StandIns.Account, UserStoreName = "User One" };
                user.Appointments.Add(new AppointmentDefinition { AppointmentId = 21, ExternalId = items[0].GetSourceKey().ToString() });
                user.Tasks.Add(new TaskDefinition { AppointmentId = 22, ExternalId = items[1].GetSourceKey().ToString() });
                user.Contacts.Add(new ContactDefinition { ContactId = 23, PersonId = 24, ExternalId = items[2].GetSourceKey().ToString() });
                // The selection points at the same contact item, so two of the four converted ids
                // are expected to name that item.
                user.Selections.Add(new SelectionDefinition { SelectionId = 25, ContactId = 23, ExternalId = items[2].GetSourceKey().ToString() });

                // Users matched through the MAPI global address list, then converted
                var ews = ExchangeProxyFactory.CreateExchangeWebServicesSession(false, StandIns.Url, "", "sync", "secret", StandIns.Domain, true, false, null);
                // Finds the user among the first 20 global address list entries by the store id.
                // Single fails unless exactly one entry matches, and the match's SMTP address
                // becomes the converted store id.
                AddressBookUser match = session.GetAddressBook().GetGAL().NextMessageBatch(20).Single(u => u.Email == user.UserStoreId);
                user.ConvertedUserStoreId = match.SmtpEmail;
                using (MessageStore store = session.OpenMessageStore(user.UserStoreId, false))
                    new ExchangeUserMapper().Convert(ews, session, store, user);

                // Each V3 id is the EWS id (hex) of the same item in the user's mailbox
                var service = new ExchangeService(ExchangeVersion.Exchange2007_SP1) { Url = new Uri(StandIns.Url), Credentials = new WebCredentials("sync", "secret", StandIns.Domain) };
                var converted = new[] { user.Appointments[0].ConvertedExternalId, user.Tasks[0].ConvertedExternalId, user.Contacts[0].ConvertedExternalId, user.Selections[0].ConvertedExternalId };
                // Each converted id is hex. It is turned into bytes and then into base64, the form
                // in which EWS ids are written, and the service converts it back to a hex entry id
                // in the mailbox at the SMTP address.
                var entryIds = converted.Select(id => ((AlternateId)service.ConvertId(new AlternateId(IdFormat.EwsId, Convert.ToBase64String(HexStringConverter.ToByteArray(id)), StandIns.Smtp), IdFormat.HexEntryId)).UniqueId);
                // Entry ids are compared without regard to case, so a difference only in the case
                // of hex digits does not fail the check. items[2] appears twice, once for the
                // contact and once for the selection.
                Assert.Equal(new[] { items[0], items[1], items[2], items[2] }.Select(item => item.GetEntryId().ToString()), entryIds, StringComparer.OrdinalIgnoreCase);
                Assert.Contains(log, line => line.StartsWith("Found appointment folder: "));
                Assert.Contains("Appointment: 21 -> " + converted[0], log);
                // The contact's log line names its contact id and person id, 23 and 24.
                Assert.Contains("Converting contact: 23,24", log);
            }
        }

        [Fact]
        public void ExportOfTheConvertedDatabaseWritesTheConvertedUserAndItemsOnly()
        {
            DataProvider provider = CrmDatabase.Open();
            int associate = CrmDatabase.NewAssociateId();
            Seed(provider, associate, 0);
            try
            {
                // A personal backup whose user and appointment were converted, its task, contact and selection not
                DefinitionCatalog catalog = new StateProvider().Import(provider, associate, null);
                // The catalog is marked converted and true is passed to ExportDefinition, and only
                // the user and the appointment are given converted ids.
                catalog.Converted = true;
                catalog.Users[0].ConvertedUserStoreId = StandIns.Smtp;
                catalog.Users[0].Appointments[0].ConvertedExternalId = "0b0c";
                new SuperOfficeStateExporter().ExportDefinition(SaveAndOpen(catalog), provider, true);

                Assert.Equal(StandIns.Smtp, provider.Catalog.Syncusers.SelectAssociate(associate).UserstoreId);
                Assert.Equal("0b0c", Assert.Single(provider.Catalog.Syncsoapp.SelectAssociate(associate)).ExternalId);
                // Items with no converted id are left out of the tables, so the task and contact
                // lists come back empty.
                Assert.Empty(provider.Catalog.Syncsotask.SelectAssociate(associate));
                Assert.Empty(provider.Catalog.Syncsocontact.SelectAssociate(associate));
            }
            finally
            {
                Empty(provider, associate);
            }
        }

        [Fact]
        public void AutodiscoverAndTestConnectionAgainstTheEwsStandIn()
        {
            StandIns.Use();
            // Sets the offline address book URL that the first lookup is then checked to return
            // alongside the EWS URL.
            Microsoft.Exchange.WebServices.StandIn.ExchangeStandIn.SetSetting("OabUrl", "https://127.0.0.1/OAB/1234");

            var found = ExchangeProxyFactory.AutoDiscoverExchangeWebServices(StandIns.Smtp, "sync", "secret", StandIns.Domain, null);
            Assert.Equal(new[] { StandIns.Url, "https://127.0.0.1/OAB/1234" }, new[] { found.EwsUrl, found.OabUrl });
            // With an explicit Autodiscover URL the lookup still yields the same EWS URL, and an
            // empty string from the connection test means success.
            found = ExchangeProxyFactory.AutoDiscoverExchangeWebServices(StandIns.Smtp, "sync", "secret", StandIns.Domain, "https://127.0.0.1/autodiscover");
            Assert.Equal(StandIns.Url, found.EwsUrl);
            Assert.Equal("", ExchangeProxyFactory.TestExchangeWebServicesConnection(false, found.EwsUrl, "sync", "secret", StandIns.Domain, true, false, ""));

            // What the buttons report: an address Autodiscover doesn't know, a wrong URL, a wrong password
            Assert.Equal("Unable to locate internal or external Exchange Web Services URL via Autodiscover",
                Assert.Throws<ApplicationException>(() => ExchangeProxyFactory.AutoDiscoverExchangeWebServices("nobody@example.com", "sync", "secret", StandIns.Domain, null)).Message);
            // A URL without a scheme fails with a UriFormatException, for Autodiscover and for EWS
            // alike.
            Assert.Throws<UriFormatException>(() => ExchangeProxyFactory.AutoDiscoverExchangeWebServices(StandIns.Smtp, "sync", "secret", StandIns.Domain, "autodiscover"));
            Assert.Throws<UriFormatException>(() => ExchangeProxyFactory.TestExchangeWebServicesConnection(false, "127.0.0.1/EWS", "sync", "secret", StandIns.Domain, true, false, ""));
            // A wrong password fails as a ServiceRequestException.
            Assert.Throws<ServiceRequestException>(() => ExchangeProxyFactory.TestExchangeWebServicesConnection(false, StandIns.Url, "sync", "wrong", StandIns.Domain, true, false, ""));
        }

        [Fact]
        public void ConvertReadsTheOfflineAddressBookEachTimeAfterTwoTestConnections()
        {
            // Picks a port from 20000 to 39999 at random, to lower the chance of clashing with
            // another listener.
            int port = 20000 + new Random().Next(20000);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/OAB/");
            listener.Start();
            // The index, and an empty full set: the reader has had both answers when it finds it empty
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var context = listener.GetContext();
                        // A request for OAB.xml gets an index that names a full file, full.lzx.
                        // Every other request, including the one for that file, gets an empty
                        // body.
                        var content = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath.EndsWith("OAB.xml") ? "<OAB><OAL><Full>full.lzx</Full></OAL></OAB>" : "");
                        context.Response.OutputStream.Write(content, 0, content.Length);
                        // Closing each response lets the client finish its read. The loop ends
                        // when the listener is closed in finally, which makes GetContext throw one
                        // of the two caught exceptions.
                        context.Response.Close();
                    }
                }
                catch (HttpListenerException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
            try
            {
                string url = "http://127.0.0.1:" + port + "/OAB";
                // Two connection tests against the book's URL run before the session reads the
                // book.
                ExchangeProxyFactory.TestExchangeWebServicesOfflineAddressBook(url, "sync", "secret", StandIns.Domain, true);
                ExchangeProxyFactory.TestExchangeWebServicesOfflineAddressBook(url, "sync", "secret", StandIns.Domain, true);
                var ews = ExchangeProxyFactory.CreateExchangeWebServicesSession(false, StandIns.Url, url, "sync", "secret", StandIns.Domain, true, false, null);
                // Two connections per host: a response left open by a test or a read stops a later read
                for (int i = 0; i < 3; i++)
                {
                    // Each read runs on a task and is given 10 seconds, so a read that hangs fails
                    // the check with its index instead of blocking the test.
                    var read = Task.Run(() => ews.GetAllUsers(true, null).ToList());
                    Assert.True(read == Task.WhenAny(read, Task.Delay(10000)).Result, "read " + i);
                    // The faulted task wraps the error in an AggregateException, so its inner
                    // exception carries the message about the empty book.
                    Assert.EndsWith("Offline Address Book seems to be empty.", read.Exception.InnerException.Message);
                }
            }
            finally
            {
                listener.Close();
            }
        }
    }
}
