/*
 * Drives the Lotus Notes mode end to end through the shared Domino collection fixture. CRM
 * messages posted through domino.CrmSide must show up in the user's Domino calendar, and Domino
 * changes made with domino.Run must come back as CRM messages. User search and configuration reads
 * call the dispatcher directly. Data builds a raw form body: it serializes a transaction to XML,
 * encrypts it with the dispatcher's key and IV, and Base64-encodes the result. Because the fixture
 * is shared, tests use random CRM ids and distinct titles.
 */
using System;
using System.Linq;
using System.Net;
using Alnerix.Common.Utils;
using LorvoNo.Connector.Messages;
using Lorvono.LotesNotes.Synchronizer.Data.Entities;
using Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums;
using Lorvono.LotesNotes.Synchronizer.Data.TransactionBuilder;
using Xunit;

namespace LorvoNo.Connector.Lotus.Notes.Tests
{
    /// <summary>The jobs of the Lotus Notes mode, through the agent as the engine joins it, against the Domino stand-in.</summary>
    [Collection("Domino")]
    public class JobTests
    {
        /// <summary>
        /// Injected by xUnit through the "Domino" collection, so every test class in that
        /// collection works against the same instance and its state.
        /// </summary>
        private readonly Domino domino;

        public JobTests(Domino domino)
        {
            this.domino = domino;
        }

        [Fact]
        public void CrmAppointmentsAndToDosAreCreatedChangedAndDeletedInTheUsersDominoCalendar()
        {
            // A random id from 1 to 999,999,999 makes it unlikely that a run reuses an id already
            // linked in the shared fixture.
            int id = new Random().Next(1, 1000000000);
            var start = new DateTime(2026, 12, 15, 9, 0, 0, DateTimeKind.Local);
            // Links the CRM id with an empty external id, which the later poll expects to see
            // replaced by the Domino entry's UNID.
            domino.Link(id, "");
            Assert.Equal(MessageProcessingResult.Success, domino.CrmSide.Post(new CrmMessage(typeof(IAppointmentMessage), id, domino.User, "Budget review", start), MessageAction.Added));
            var entry = domino.Calendar().Single(e => e.Title == "Budget review");
            Assert.Equal(CalendarType.Appointment, entry.CalendarType);
            // The message carries only a start, yet the entry ends an hour later; a start at nine
            // yields an end at ten.
            Assert.Equal(start.AddHours(1), DateTime.Parse(entry.EndDateTime));

            // Domino sends the new entry's UNID back; it lands in the CRM side's link table.
            var unid = entry.DomId.ToLowerInvariant();
            // Domino.Until polls until the link table's external_id equals the lower-cased UNID;
            // the comparison is plain string equality, so the case must match.
            Domino.Until(() => unid == (string)Domino.Sql("SELECT external_id FROM crm7.syncsoapp WHERE associate_id = ? AND appointment_id = ?", domino.User.Id, id));

            // Modify and remove carry the UNID as their MessageId, so they address the entry
            // already created instead of making another.
            var linked = new MessageId(unid, null);
            Assert.Equal(MessageProcessingResult.Success, domino.CrmSide.Post(new CrmMessage(typeof(IAppointmentMessage), id, domino.User, "Budget review, moved", start.AddDays(1), linked), MessageAction.Modified));
            // Looked up by DomId rather than title, because this step changes the title.
            entry = domino.Calendar().Single(e => e.DomId == entry.DomId);
            Assert.Equal("Budget review, moved", entry.Title);
            Assert.Equal(start.AddDays(1), DateTime.Parse(entry.StartDateTime));

            // Removal reuses the linked id; afterwards no calendar entry with that DomId may
            // remain.
            Assert.Equal(MessageProcessingResult.Success, domino.CrmSide.Post(new CrmMessage(typeof(IAppointmentMessage), id, domino.User, "Budget review, moved", start.AddDays(1), linked), MessageAction.Removed));
            Assert.DoesNotContain(domino.Calendar(), e => e.DomId == entry.DomId);

            // The same CRM id is reused, and only the message type differs, yet the entry must be
            // created as a Domino task.
            Assert.Equal(MessageProcessingResult.Success, domino.CrmSide.Post(new CrmMessage(typeof(ITaskMessage), id, domino.User, "Call the bank", start), MessageAction.Added));
            Assert.Equal(CalendarType.Task, domino.Calendar().Single(e => e.Title == "Call the bank").CalendarType);
        }

        [Fact]
        public void ADominoChangePushedToTheConnectorReachesTheCrmSideAndABadRequestGetsAFailure()
        {
            // The returned UNID is what the delete step passes with --id to reach the same entry.
            var unid = domino.Run("change", "--user", Domino.Anna, "--title", "Dentist", "--start", "2026-12-16T09:00", "--end", "2026-12-16T10:00");
            Assert.Equal(MessageAction.Added + " appointment Dentist", domino.CrmSide.Next());
            domino.Run("change", "--user", Domino.Anna, "--id", unid, "--delete");
            Assert.Equal(MessageAction.Removed + " appointment Dentist", domino.CrmSide.Next());

            // A body that is no transaction, and a change of someone not registered, are answered with a failure.
            foreach (var body in new[] { "Data=bm8gdHJhbnNhY3Rpb24=", Data(CalendarTransactionBuilder.CalendarItem(new SonoTransaction(), new SonoCalendar { DominoUserName = "CN=Nobody/O=Acme", Title = "x", UpdateType = UpdateType.Create })) })
            {
                // Each body is posted with WebClient.UploadString, and the XML reply is
                // deserialized into a SonoTransaction.
                var answer = XmlSerializerHelper.DeserializeObject<SonoTransaction>(new WebClient().UploadString(domino.ConnectorAddress, body));
                Assert.Equal(TransactionType.Return, answer.TransactionType);
                Assert.Equal(StatusType.Failure, answer.StatusType);
            }
            // Neither bad request may leave a message for the CRM side.
            Assert.Equal(0, domino.CrmSide.Received.Count);
        }

        [Fact]
        public void FindUserFindsAnnaInTheDominoDirectory()
        {
            // The engine is bypassed: the search transaction goes straight to the dispatcher with
            // the admin account.
            var result = LotusNotesTransactionDispatcher.DispatchTransaction(domino.Address, Domino.Admin, "secret", SearchTransactionBuilder.Search(new SonoTransaction(), "Anna"));
            Assert.Equal(TransactionType.FindUserResult, result.TransactionType);
            var user = Assert.Single(result.Data.UserSearchResult.Users);
            // Comparing arrays checks all four directory fields in one assertion.
            Assert.Equal(new[] { Domino.Anna, "mail/aberg.nsf", "MAIL/ACME", "anna@acme.test" }, new[] { user.LotusNotesName, user.MailFilePath, user.HomeMailServer, user.EmailAddress });
        }

        /// <summary>The Administrator's Test button: GetConfig with the server's authentication, no retry.</summary>
        [Fact]
        public void ServerTestGetsTheConfigurationTheAgentSentAndFailsOnAWrongPassword()
        {
            var result = LotusNotesTransactionDispatcher.DispatchTransaction(domino.Address, Domino.Admin, "secret", ControlTransactionBuilder.GetConfig(new SonoTransaction()), LotusNotesTransactionDispatcher.AuthenticationType.Basic, 1, 15000);
            // The reported port must equal the connector port the fixture set up.
            Assert.Equal(domino.ConnectorPort.ToString(), result.Data.ServerConfig.Port_SOConnector);

            // A wrong password makes the dispatcher return null rather than throw, and it records
            // the Basic failure in a static flag.
            Assert.Null(LotusNotesTransactionDispatcher.DispatchTransaction(domino.Address, Domino.Admin, "wrong", ControlTransactionBuilder.GetConfig(new SonoTransaction()), LotusNotesTransactionDispatcher.AuthenticationType.Basic, 1, 15000));
            Assert.True(LotusNotesTransactionDispatcher.LastTransactionAuthBasicFailed);
        }

        public static string Data(SonoTransaction transaction)
        {
            // Uses the key and IV exposed by the dispatcher, so the connector reads the body like
            // any other request.
            var encryption = new LotusNotesEncryption(LotusNotesTransactionDispatcher.EncryptionKey, LotusNotesTransactionDispatcher.EncryptionIV);
            return "Data=" + Convert.ToBase64String(encryption.Encrypt(XmlSerializerHelper.SerializeObject(transaction)));
        }
    }
}
