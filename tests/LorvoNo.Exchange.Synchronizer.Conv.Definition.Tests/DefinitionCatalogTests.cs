/*
 * Round-trips a filled DefinitionCatalog through XmlSerializer in memory. It checks that the
 * catalog flags, the user fields, each item list, the nested state counters and both settings
 * lists come back. The settings check also covers Get returning its default for a key that was
 * never Set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using LorvoNo.Exchange.Synchronizer.Conv.Definition;
using Xunit;

namespace LorvoNo.Exchange.Synchronizer.Conv.Definition.Tests
{
    public class DefinitionCatalogTests
    {
        [Fact]
        public void CatalogSurvivesTheBackupFileRoundTrip()
        {
            var user = new UserDefinition { Id = 3, AssociateId = 12, UserStoreId = "0000AB", EmailAddress = "ann@example.test", Rank = 1, SyncCalendar = true };
            user.AppointmentState.Inserted = 5;
            user.Appointments.Add(new AppointmentDefinition { AppointmentId = 100, ExternalId = "AAMk1", DoBy = new DateTime(2026, 3, 4, 10, 0, 0), Recurring = 1 });
            user.Tasks.Add(new TaskDefinition { AppointmentId = 101, ExternalId = "AAMk2" });
            user.Contacts.Add(new ContactDefinition { ExternalId = "AAMk3" });
            user.Selections.Add(new SelectionDefinition { SelectionId = 7, PersonId = 8, ExternalId = "AAMk4" });
            // Settings are kept by section and key. Get takes a default of the same type, which it
            // returns when the pair is absent.
            user.Settings.Set("Options", "SyncPrivate", true);
            var catalog = new DefinitionCatalog
            {
                ImportDsn = "SuperOffice", ServerId = 2, Converted = true,
                Users = new List<UserDefinition> { user },
                SystemWideSettings = new List<UserSettingDefinition>()
            };
            catalog.SystemWideSettings.Set("Technical", "Interval", 15);

            var serializer = new XmlSerializer(typeof(DefinitionCatalog));
            var file = new MemoryStream();
            serializer.Serialize(file, catalog);
            // Rewinds to the start, because serializing left the stream at its end and
            // deserializing from there would read nothing.
            file.Position = 0;
            var back = (DefinitionCatalog)serializer.Deserialize(file);

            Assert.True(back.Converted);
            Assert.Equal("SuperOffice", back.ImportDsn);
            // Assert.Single fails unless exactly one user came back, so a duplicated or dropped
            // list entry is caught.
            var u = Assert.Single(back.Users);
            Assert.Equal("ann@example.test", u.EmailAddress);
            Assert.Equal(5, u.AppointmentState.Inserted);
            // The DoBy value must survive the trip through XML text unchanged, including its time
            // of day.
            Assert.Equal(new DateTime(2026, 3, 4, 10, 0, 0), Assert.Single(u.Appointments).DoBy);
            Assert.Equal("AAMk2", Assert.Single(u.Tasks).ExternalId);
            Assert.Equal("AAMk3", Assert.Single(u.Contacts).ExternalId);
            Assert.Equal(8, Assert.Single(u.Selections).PersonId);
            Assert.True(u.Settings.Get("Options", "SyncPrivate", false));
            Assert.Equal(15, back.SystemWideSettings.Get("Technical", "Interval", 0));
            Assert.Equal(-1, back.SystemWideSettings.Get("Technical", "Missing", -1));
        }
    }
}
