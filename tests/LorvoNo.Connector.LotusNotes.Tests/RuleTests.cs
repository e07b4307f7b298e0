/*
 * Checks rules that sit between Domino and the CRM side. They cover how an unlinked change is
 * classed, that unchanged entries hash alike, session login, refusal of a user on another server,
 * and restoring queued work from the journal. Most tests drive Domino with domino.Run and read the
 * resulting CRM message with domino.CrmSide.Next. The session test starts its own server on a free
 * port with a temporary user store and removes both in finally. The journal test builds the engine
 * twice over one file to model a restart.
 */
using System;
using System.IO;
using System.Linq;
using CalbeNia.Journalling;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Messages;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using Lorvono.LotesNotes.Synchronizer.Data.Entities;
using Lorvono.LotesNotes.Synchronizer.Data.TransactionBuilder;
using Xunit;
using UserConfig = LorvoNo.Synchronizer.Administrator.Configuration.Entities.UserConfig;

namespace LorvoNo.Connector.Lotus.Notes.Tests
{
    [Collection("Domino")]
    public class RuleTests
    {
        private readonly Domino domino;

        public RuleTests(Domino domino)
        {
            this.domino = domino;
        }

        /// <summary>A Domino update of an entry the CRM side holds no link for arrives as a create; once linked, as an update.</summary>
        [Fact]
        public void AnUnlinkedDominoUpdateArrivesAsACreate()
        {
            // The returned UNID is what later edits target with --id.
            var unid = domino.Run("change", "--user", Domino.Anna, "--title", "Review", "--start", "2026-12-17T09:00", "--end", "2026-12-17T10:00");
            Assert.Equal(MessageAction.Added + " appointment Review", domino.CrmSide.Next());
            domino.Run("change", "--user", Domino.Anna, "--id", unid, "--title", "Review at ten");
            // Still reported as Added, because the CRM side holds no link for this UNID yet.
            Assert.Equal(MessageAction.Added + " appointment Review at ten", domino.CrmSide.Next());

            // Link stores the lower-cased UNID against a random CRM id; from here on the same
            // entry is reported as Modified.
            domino.Link(new Random().Next(1, 1000000000), unid.ToLowerInvariant());
            domino.Run("change", "--user", Domino.Anna, "--id", unid, "--title", "Review at eleven");
            Assert.Equal(MessageAction.Modified + " appointment Review at eleven", domino.CrmSide.Next());
        }

        /// <summary>The same Domino entry sent twice unchanged hashes the same, so the CRM side does not take it for a change.</summary>
        [Fact]
        public void AnUnchangedDominoEntryHashesTheSame()
        {
            var unid = domino.Run("change", "--user", Domino.Anna, "--title", "Audit", "--start", "2026-12-18T09:00", "--end", "2026-12-18T10:00");
            Assert.Equal(MessageAction.Added + " appointment Audit", domino.CrmSide.Next());
            // LastHash belongs to the message just taken with Next, so it is read before the next
            // change is made.
            var first = domino.CrmSide.LastHash;
            // Setting the title to its current value sends the entry again with no content change.
            domino.Run("change", "--user", Domino.Anna, "--id", unid, "--title", "Audit");
            Assert.Equal(MessageAction.Added + " appointment Audit", domino.CrmSide.Next());
            Assert.Equal(first, domino.CrmSide.LastHash);
        }

        /// <summary>Domino answering with its login form: the dispatcher logs in at names.nsf?Login and sends again with the session.</summary>
        [Fact]
        public void SessionLoginIsMadeWhenDominoAsksForItAndAWrongPasswordFails()
        {
            // A fresh directory keeps this server's user store apart from the shared fixture's.
            var store = Path.Combine(Path.GetTempPath(), "domino-" + Guid.NewGuid().ToString("N"));
            Domino.RunAt(store, "adduser", "--name", Domino.Admin, "--password", "secret");
            int port = Domino.FreePort();
            // The returned process keeps running until it is killed in finally.
            var server = domino.Serve(port, store, "Session");
            try
            {
                var address = "http://127.0.0.1:" + port + "/servlet/std";
                Assert.NotNull(LotusNotesTransactionDispatcher.DispatchTransaction(address, Domino.Admin, "secret", ControlTransactionBuilder.GetConfig(new SonoTransaction())));
                // A wrong password yields null and sets the form-login flag, not the Basic one.
                Assert.Null(LotusNotesTransactionDispatcher.DispatchTransaction(address, Domino.Admin, "wrong", ControlTransactionBuilder.GetConfig(new SonoTransaction())));
                Assert.True(LotusNotesTransactionDispatcher.LastTransactionAuthFormFailed);
            }
            finally
            {
                // The server is stopped first, then its store directory is removed recursively.
                server.Kill();
                Directory.Delete(store, true);
            }
        }

        [Fact]
        public void AUserOnAServerNotConfiguredIsNotRegistered()
        {
            var user = new UserConfig(new UserPreferenceProvider(domino.Crm, Domino.NewOwner(), true), 0);
            // Emailaddress carries the server name MAIL/OTHER, unlike the MAIL/ACME server the
            // fixture's directory reports for its users, and registration must be refused.
            user.User = new Syncusers { UserstoreId = "CN=Bo Lind/O=Acme", Emailaddress = "MAIL/OTHER" };
            Assert.False(domino.Notes.RegisterUser(user));
        }

        /// <summary>A queued Domino change is kept in the journal and read back, with its user, after a restart.</summary>
        [Fact]
        public void AQueuedDominoChangeSurvivesARestartThroughTheJournal()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db3");
            // Round 0 queues one item and abandons its engine; round 1 builds a new engine over
            // the same journal file and restores the queue.
            for (int round = 0; round < 2; round++)
            {
                var engine = new Engine();
                // Both rounds use the same file, which is what carries the item from the first
                // engine to the second.
                engine.Queue.Journal = new JournalManager(file);
                var agent = new LotusNotesDataAgent();
                engine.RegisterAgent(agent);
                // The users are registered in both rounds, so the restored item can refer to the
                // same domino.User.
                agent.RegisterSystemWideUser(domino.System);
                agent.RegisterUser(domino.User);
                if (round == 0)
                {
                    engine.PostMessageWorkItem(new LotusNotesMessageWorkItem(agent, domino.User, LotusNotesMessageType.Task, domino.User.Id, Domino.Anna, "<SONO/>", MessageAction.Modified, false));
                    continue;
                }
                // Reads the journal written in round 0 back into the queue.
                engine.Queue.RestoreQueue();
                var item = (LotusNotesMessageWorkItem)engine.Queue.GetQueuedItems(agent).Single();
                // Config must be the very domino.User passed in, and the Task type must come back
                // as ITaskMessage.
                Assert.Equal(new object[] { "<SONO/>", Domino.Anna, domino.User, MessageAction.Modified, typeof(ITaskMessage) }, new object[] { item.Id, item.UserIdFull, item.Config, item.Action, item.MessageType });
            }
            File.Delete(file);
        }
    }
}
