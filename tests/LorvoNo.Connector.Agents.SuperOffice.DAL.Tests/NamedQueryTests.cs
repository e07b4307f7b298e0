/*
 * Tests the catalog's named queries for appointments, the travel transaction log, sync state and
 * user preferences. xUnit builds a new instance for each test, so each test gets its own provider
 * and a fresh associate id, and every query filters on that id.
 */
using System.Linq;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using Xunit;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Tests
{
    /// <summary>
    /// The named queries of the catalog that the agents rest on, over rows made here for an
    /// associate of this run only.
    /// </summary>
    public class NamedQueryTests : IClassFixture<CrmDatabase>
    {
        private readonly DataProvider provider = CrmDatabase.Open();
        private readonly int associate = CrmDatabase.NewAssociateId();

        /// <summary>
        /// Inserts the row at once and returns it with its new AppointmentId; EndDate trails doBy
        /// by 3600.
        /// </summary>
        private Appointment NewAppointment(int doBy, short type, short status)
        {
            Appointment a = Appointment.GetDefault();
            a.AssociateId = associate;
            a.DoBy = doBy;
            a.EndDate = doBy + 3600;
            a.Type = type;
            a.Status = status;
            Assert.True(provider.Catalog.Appointment.Insert(a));
            return a;
        }

        [Fact]
        public void SelectDateRangeTakesTheAssociatesOpenDiaryAppointmentsInTheRange()
        {
            Appointment inRange = NewAppointment(1000000, 1, 1);
            NewAppointment(5000000, 1, 1);             // after the range
            NewAppointment(1000000, 1, 3);             // completed
            NewAppointment(1000000, 2, 1);             // a task

            // Of the four rows, only the open diary one at 1000000 lies in 900000..2000000 and
            // passes the true filter; the row at 5000000 is outside the range.
            var ids = provider.Catalog.Appointment.SelectDateRange(900000, 2000000, associate, true, null).Select(a => a.AppointmentId).ToList();
            Assert.Equal(new[] { inRange.AppointmentId }, ids);
            // With false and an empty string two rows come back: one of the three rows in the
            // range is still left out.
            Assert.Equal(2, provider.Catalog.Appointment.SelectDateRange(900000, 2000000, associate, false, "").Count());
        }

        [Fact]
        public void TravelTransactionLogGivesNewAndUpdatedAppointmentsAfterAnId()
        {
            Appointment a = NewAppointment(1000000, 1, 1);
            int inserted = provider.Log.Insert(a, associate);
            int updated = provider.Log.Update(a, associate);

            // An after-id of inserted - 1 sits just before the insert's log row, so that row alone
            // is found.
            var news = provider.Catalog.Traveltransactionlog.SelectNewAppointments(0, 2000000, inserted - 1, 9, associate, false, null).ToList();
            Assert.Equal(a.AppointmentId, Assert.Single(news).AppointmentId);
            // The after-id bound is exclusive: starting at the insert's own id finds no new
            // appointment.
            Assert.Empty(provider.Catalog.Traveltransactionlog.SelectNewAppointments(0, 2000000, inserted, 9, associate, false, null));
            // From the same bound, the update's row is found and identified by its log id.
            Assert.Equal(updated, Assert.Single(provider.Catalog.Traveltransactionlog.SelectUpdatedAppointments(0, 2000000, inserted, 9, associate, false, null)).TraveltransactionlogId);
        }

        [Fact]
        public void SyncStateQueriesFindTheAssociatesRows()
        {
            Syncusers user = Syncusers.GetDefault();
            user.AssociateId = associate;
            user.UserstoreName = "user" + associate;
            Assert.True(provider.Catalog.Syncusers.Insert(user));
            Assert.Equal(user.UserstoreName, provider.Catalog.Syncusers.SelectAssociate(associate).UserstoreName);
            // A different associate id gives null, so the lookup matches on the associate.
            Assert.Null(provider.Catalog.Syncusers.SelectAssociate(associate + 1));

            // One non-recurring and one recurring sync row for the same associate.
            foreach (var (external, recurring) in new[] { ("single", 0), ("series", 1) })
            {
                Syncsoapp state = Syncsoapp.GetDefault();
                state.AssociateId = associate;
                state.ExternalId = external;
                state.Recurring = recurring;
                Assert.True(provider.Catalog.Syncsoapp.Insert(state));
            }
            // SelectExternalOne must match associate, recurring flag and external id together;
            // each of the following assertions changes one of them.
            Assert.Equal("single", provider.Catalog.Syncsoapp.SelectExternalOne(associate, 0, "single").ExternalId);
            Assert.Null(provider.Catalog.Syncsoapp.SelectExternalOne(associate, 0, "series"));
            Assert.Null(provider.Catalog.Syncsoapp.SelectExternalOne(associate, 1, "single"));
            Assert.Equal(1, provider.Catalog.Syncsoapp.SelectExternalOne(associate, 1, "series").Recurring);
            Assert.Null(provider.Catalog.Syncsoapp.SelectExternalOne(associate + 1, 1, "series"));
        }

        [Fact]
        public void SelectPreferenceMatchesLevelOwnerSectionAndKey()
        {
            foreach (var key in new[] { "Mode", "Other" })
            {
                Userpreference p = Userpreference.GetDefault();
                p.Deflevel = 4;
                p.OwnerId = associate;
                p.Prefsection = "SO.Synchronizer";
                p.Prefkey = key;
                p.Prefvalue = key + "Value";
                Assert.True(provider.Catalog.Userpreference.Insert(p));
            }

            Assert.Equal("ModeValue", provider.Catalog.Userpreference.SelectPreference(4, associate, "SO.Synchronizer", "Mode").Prefvalue);
            // Level 3 misses the row stored at level 4.
            Assert.Null(provider.Catalog.Userpreference.SelectPreference(3, associate, "SO.Synchronizer", "Mode"));
            // The section argument ends in %, a SQL wildcard; rows of other associates may share
            // the section, so only this associate's two rows are counted.
            Assert.Equal(2, provider.Catalog.Userpreference.SelectSection("SO.Synchronizer%").Count(p => p.OwnerId == associate));
        }
    }
}
