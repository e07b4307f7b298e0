/*
 * Integration tests of DataProvider against the CRM database, with CrmDatabase as class fixture so
 * missing synchronizer tables exist before the first test. Each test opens its own provider and
 * checks results through the catalog and, where needed, through raw SQL via CrmDatabase.Scalar.
 */
using System;
using System.Data.Odbc;
using System.Linq;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using LorvoNo.Connector.Agents.SuperOffice.DAL.TransferObjects;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using Xunit;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Tests
{
    public class DataProviderTests : IClassFixture<CrmDatabase>
    {
        [Fact]
        public void PersonRoundTripsWithKeysFromTheSequenceTable()
        {
            DataProvider provider = CrmDatabase.Open();
            // The insert must take the key after the person entry's last_id: a last_id of 41 gives
            // a PersonId of 42.
            var before = Convert.ToInt32(CrmDatabase.Scalar("SELECT last_id FROM crm7.sequence s JOIN crm7.physicaltable p ON p.tablenumber = s.tablenumber WHERE p.name = 'person'"));

            Person person = Person.GetDefault();
            person.Firstname = "Ada";
            person.Lastname = "Lovelace";
            Assert.True(provider.Catalog.Person.Insert(person));
            Assert.Equal(before + 1, person.PersonId);

            person.Lastname = "King";
            Assert.True(provider.Catalog.Person.Update(person));
            Assert.Equal("King", provider.Catalog.Person.SelectOne(person.PersonId).Lastname);
            // Reads the change back through raw SQL as well as through the catalog.
            Assert.Equal("King", CrmDatabase.Scalar("SELECT lastname FROM crm7.person WHERE person_id = ?", person.PersonId));
            Assert.Contains(provider.Catalog.Person.SelectAll(), p => p.PersonId == person.PersonId);

            Assert.True(provider.Catalog.Person.Delete(person.PersonId));
            // After Delete, SelectOne gives null rather than throwing.
            Assert.Null(provider.Catalog.Person.SelectOne(person.PersonId));
        }

        [Fact]
        public void LogWritesTheTravelTransactionRowOfAChange()
        {
            DataProvider provider = CrmDatabase.Open();
            Appointment appointment = Appointment.GetDefault();
            appointment.AssociateId = CrmDatabase.NewAssociateId();
            Assert.True(provider.Catalog.Appointment.Insert(appointment));

            // Insert returns the id of the log row it writes, which the lookup below uses.
            int id = provider.Log.Insert(appointment, appointment.AssociateId);

            Traveltransactionlog row = provider.Catalog.Traveltransactionlog.SelectOne(id);
            // 9 is the appointment table number, which ModelAndTableMappingFollowTheDatabase
            // asserts too.
            Assert.Equal(4352, row.Type);
            Assert.Equal(9, row.Tablenumber);
            Assert.Equal(appointment.AppointmentId, row.RecordId);
            Assert.Equal(appointment.AssociateId, row.AssociateId);
            // Ttime is in Unix seconds, so a minute's slack allows for the run's own delay.
            Assert.True(Math.Abs(row.Ttime - SevenDateTimeTypeConverter.ToUnixTime(DateTime.UtcNow)) < 60);
            // An update's log row carries a type distinct from the insert's.
            Assert.Equal(4608, provider.Catalog.Traveltransactionlog.SelectOne(provider.Log.Update(appointment, 1)).Type);
        }

        [Fact]
        public void BadLoginOrDataSourceThrowsFromOpenODBC()
        {
            // Assert.Throws needs exactly OdbcException, so neither failure may be wrapped or
            // turned into another type.
            Assert.Throws<OdbcException>(() => new DataProvider().OpenODBC(CrmDatabase.Dsn, CrmDatabase.User, "wrong", CrmDatabase.Schema));
            Assert.Throws<OdbcException>(() => new DataProvider().OpenODBC("NoSuchDsn", CrmDatabase.User, CrmDatabase.Password, CrmDatabase.Schema));
        }

        [Fact]
        public void ACommandWhoseRetryIsDeclinedThrowsItsError()
        {
            // The command has no connection, so executing it fails; the callback declines the
            // retry, so that InvalidOperationException reaches the caller on both execute paths.
            var command = new OdbcCommandEx((c, ex, retryable) => false, new OdbcCommand("SELECT 1"));
            Assert.Throws<InvalidOperationException>(() => command.ExecuteNonQuery());
            Assert.Throws<InvalidOperationException>(() => command.ExecuteReader());
        }

        [Fact]
        public void AKeySetThroughTheAccessorIsTheRowsId()
        {
            // The key's getter always returns 42 and its setter discards its value, so 42 can
            // reach the reads below only through the getter.
            ITransferObject word = new FreetextwordsTransferObject();
            ((IPrimaryKeyAccessor)word).SetID(new PrimaryKey(new PrimaryKeyValue(0, typeof(int), () => 42, value => { })));
            Assert.Equal(42, word.GetObject()[0]);
            Assert.Equal(42, ((IPrimaryKeyAccessor)word).GetID().Values[0]);
        }

        [Fact]
        public void ModelAndTableMappingFollowTheDatabase()
        {
            DataProvider provider = CrmDatabase.Open();
            Assert.True(provider.IsSeven);
            Assert.True(provider.ModelMapping.HasSoftDelete);
            Assert.Equal(9, provider.TableMapping[typeof(Appointment)].TableNumber);
            // Looking up a table by name and by type must give the same number.
            Assert.Equal(provider.TableMapping["syncsoapp"].TableNumber, provider.TableMapping[typeof(Syncsoapp)].TableNumber);
            // An unknown name gives null rather than throwing.
            Assert.Null(provider.TableMapping["nosuchtable"]);
        }
    }
}
