/*
 * Exercises the session layer over a file-kept message store. Each test gets its own temporary
 * root, passed to the native layer through an environment variable, with a profiles file and an
 * address list file written before any session opens. Open runs logon, root setup, opening the
 * user session and its initialisation in that order. All sessions share one in-memory UserState,
 * so change-set state and known-message flags carry over between calls within a test. Tests create
 * items, read them through a second session, walk change sets and list the address book.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LorvoNo.Connector;
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Connector.Exchange.MessagingApi;
using LorvoNo.Connector.Exchange.Proxy.ChangeSet;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.Proxy.Messages;
using Xunit;

namespace LorvoNo.Connector.Exchange.Proxy.Tests
{
	/// <summary>018 over the file-kept MAPI stand-in, each test in a fresh store folder.</summary>
	public class MessagingApiTests : IDisposable
	{
		/// <summary>
		/// Keeps per-folder change-set state, last-modified times and known-message flags in
		/// memory; reads for a folder never set return null or DateTime.MinValue.
		/// </summary>
		class UserState : IExchangeUserSessionState
		{
			public Dictionary<FolderType, byte[]> States = new Dictionary<FolderType, byte[]>();
			public Dictionary<FolderType, DateTime> LastModified = new Dictionary<FolderType, DateTime>();
			/// <summary>
			/// One dictionary is returned for every folder, so a message marked known counts in any
			/// folder.
			/// </summary>
			public Dictionary<IMessageId, bool> Known = new Dictionary<IMessageId, bool>();

			public void SetMessageLastModified(FolderType folder, DateTime value) { LastModified[folder] = value; }
			public DateTime GetMessageLastModified(FolderType folder) { DateTime value; LastModified.TryGetValue(folder, out value); return value; }
			public IDictionary<IMessageId, bool> GetMessageStates(FolderType folder) { return Known; }
			public byte[] GetFolderChangeSetState(FolderType folder) { byte[] value; States.TryGetValue(folder, out value); return value; }
			public void SetFolderChangeSetState(FolderType folder, byte[] state) { States[folder] = state; }
			public bool SynchronizeCalendar { get { return true; } }
			public bool SynchronizeTask { get { return true; } }
			public bool SynchronizeContact { get { return true; } }
		}

		/// <summary>
		/// Shared by every session the test opens, so a later session resumes from what an earlier
		/// one saved.
		/// </summary>
		readonly UserState state = new UserState();
		readonly string root;

		public MessagingApiTests()
		{
			// A new GUID-named folder for each test instance keeps the stores of different tests
			// apart.
			root = Path.Combine(Path.GetTempPath(), "mapi-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(root);
			// Set for the whole process before any session opens, so the store uses this folder.
			Environment.SetEnvironmentVariable("LORVONO_EXCHANGE_NATIVE_STORE", root);
			// One line per profile with fields split by |; the second line is a personal-store
			// profile.
			File.WriteAllLines(Path.Combine(root, "profiles.txt"), new[] { "Sync|secret|/o=Org/cn=sync|Exchange", "Pst|x|Personal|PersonalStore" });
			// Display name, distinguished name and SMTP address per entry, in the order the
			// address list test expects.
			File.WriteAllLines(Path.Combine(root, "gal.txt"), new[] { "Sync User|/o=Org/cn=sync|sync@example.com", "Alice|/o=Org/cn=alice|alice@example.com" });
		}

		public void Dispose()
		{
			// Deletes the store folder and all its contents after each test.
			Directory.Delete(root, true);
		}

		IExchangeUserSession Open(string profile, string account, byte[] accountId = null)
		{
			// Only the Sync profile is given a password; others log on with none.
			var session = new MessagingApiSession(profile, profile == "Sync" ? "secret" : null, false);
			session.Logon();
			session.InitializeRoot();
			// The account may be an address or a distinguished name, or null together with a store
			// id; times are handled in UTC.
			IExchangeUserSession user = session.OpenUserSession(account, accountId, state, TimeZoneInfo.Utc);
			user.Initialize();
			return user;
		}

		static List<ChangeSetItem> Changes(IExchangeUserSession user, FolderType folder)
		{
			var changes = new List<ChangeSetItem>();
			IChangeSetProvider provider = user.GetChangeSetProvider(folder);
			// Changes are gathered in a list and the state is then saved, so the next call reports
			// only what changed afterwards.
			provider.Synchronize(changes.Add);
			provider.SaveState();
			return changes;
		}

		static ExchangeId Create<T>(IExchangeUserSession user, FolderType folder, Action<T> fill) where T : IExchangeMessage
		{
			// The message is disposed after Save; its id is read before disposal.
			using (T message = user.CreateMessage<T>(folder))
			{
				fill(message);
				message.Save();
				return message.Id;
			}
		}

		[Fact]
		public void WritesAndReadsBackItemsOfAUserStore()
		{
			IExchangeUserSession user = Open("Sync", "alice@example.com");
			DateTime start = new DateTime(2024, 5, 2, 9, 0, 0, DateTimeKind.Utc);

			ExchangeId appointmentId = Create<IExchangeAppointment>(user, FolderType.Calendar, a => { a.Subject = "Review"; a.Start = start; a.End = start.AddHours(1); a.Location = "Room 1"; });
			ExchangeId taskId = Create<IExchangeTask>(user, FolderType.Task, t => { t.Subject = "Call back"; t.Completed = true; });
			ExchangeId contactId = Create<IExchangeContact>(user, FolderType.Contact, c => { c.FirstName = "Ola"; c.LastName = "Nordmann"; c.Email1Address = "ola@example.com"; });

			// Another session, as another process would open it, reads the same items.
			IExchangeUserSession other = Open("Sync", "/o=Org/cn=alice");
			using (var appointment = other.OpenMessage<IExchangeAppointment>(FolderType.Calendar, appointmentId))
			{
				// Subject, times, location and the recurring flag come back as written; a plain
				// appointment is not recurring.
				Assert.Equal(new object[] { "Review", start, start.AddHours(1), "Room 1", false }, new object[] { appointment.Subject, appointment.Start, appointment.End, appointment.Location, appointment.IsRecurring });
				// The item's message id resolves back to the same entry id.
				Assert.Equal(appointmentId, other.Resolve(FolderType.Calendar, appointment.MessageId));
			}
			using (var task = other.OpenMessage<IExchangeTask>(FolderType.Task, taskId))
				Assert.Equal(new object[] { "Call back", true }, new object[] { task.Subject, task.Completed });
			using (var contact = other.OpenMessage<IExchangeContact>(FolderType.Contact, contactId))
				Assert.Equal(new[] { "Ola", "Nordmann", "ola@example.com" }, new[] { contact.FirstName, contact.LastName, contact.Email1Address });
		}

		[Fact]
		public void ChangeSetsReportCreatedChangedAndDeletedItems()
		{
			IExchangeUserSession user = Open("Sync", "alice@example.com");
			ExchangeId first = Create<IExchangeContact>(user, FolderType.Contact, c => c.LastName = "First");
			ExchangeId second = Create<IExchangeContact>(user, FolderType.Contact, c => c.LastName = "Second");
			IMessageId secondKey;
			using (var contact = user.OpenMessage<IExchangeContact>(FolderType.Contact, second))
				secondKey = contact.MessageId;

			// The first change set after creation lists both contacts as added, and a call
			// straight after is empty because the state was saved.
			var created = Changes(user, FolderType.Contact);
			Assert.Equal(2, created.Count);
			Assert.All(created, c => Assert.Equal(ChangeSetType.Added, c.Action));
			Assert.Empty(Changes(user, FolderType.Contact));

			using (var contact = user.OpenMessage<IExchangeContact>(FolderType.Contact, first))
			{
				contact.LastName = "Changed";
				contact.Save();
			}
			// Changing one contact yields exactly one Modified change, carrying its entry id.
			var changed = Changes(user, FolderType.Contact).Single();
			Assert.Equal(ChangeSetType.Modified, changed.Action);
			Assert.Equal(first, changed.MessageId);

			// DeleteMessage returns true for an item that exists.
			Assert.True(user.DeleteMessage(FolderType.Contact, second));
			var deleted = Changes(user, FolderType.Contact).Single();
			Assert.Equal(ChangeSetType.Removed, deleted.Action);
			// A deletion carries the item's key only, and that still resolves to the item's id.
			Assert.Equal(secondKey.ExtendedKey.ToString(), user.ResolveDeleted(FolderType.Contact, deleted.MessageId).ExtendedKey.ToString());
			// The deleted item can no longer be opened: OpenMessage gives null.
			Assert.Null(user.OpenMessage<IExchangeContact>(FolderType.Contact, second));
		}

		[Fact]
		public void PersonalStoreChangesAreFoundSequentially()
		{
			// The backend is used only to find the single store's record key, which picks the
			// personal store when no account name is given.
			var backend = new Backend(false);
			Assert.True(backend.Login("Pst"));
			byte[] recordKey = backend.GetMessageStores(false).Single().RecordKey.Id;
			IExchangeUserSession user = Open("Pst", null, recordKey);

			ExchangeId id = Create<IExchangeTask>(user, FolderType.Task, t => t.Subject = "Plan");
			Assert.Equal(ChangeSetType.Added, Changes(user, FolderType.Task).Single().Action);
			using (var task = user.OpenMessage<IExchangeTask>(FolderType.Task, id))
				state.Known[task.MessageId] = true;
			Assert.Empty(Changes(user, FolderType.Task));

			// A short pause so the edit that follows gets a later time than the scan before it.
			System.Threading.Thread.Sleep(20);
			using (var task = user.OpenMessage<IExchangeTask>(FolderType.Task, id))
			{
				task.Subject = "Plan B";
				task.Save();
			}
			Assert.Equal(ChangeSetType.Modified, Changes(user, FolderType.Task).Single().Action);

			user.DeleteMessage(FolderType.Task, id);
			var deleted = Changes(user, FolderType.Task).Single();
			// The removal carries the task's own entry id.
			Assert.Equal(new object[] { ChangeSetType.Removed, id }, new object[] { deleted.Action, deleted.MessageId });
		}

		[Fact]
		public void ListsTheGlobalAddressList()
		{
			using (var backend = new Backend(false))
			{
				// A wrong password fails the login; the right one then succeeds on the same
				// backend.
				Assert.False(backend.Login("Sync", "wrong"));
				Assert.True(backend.Login("Sync", "secret"));
				using (AddressBook book = backend.GetAddressBook())
				using (AddressBookIterator gal = book.GetGAL())
				{
					// A batch of up to 20 returns both entries in file order; the next batch is
					// empty, ending the list.
					Assert.Equal(new[] { "Sync User", "Alice" }, gal.NextMessageBatch(20).Select(u => u.Name));
					Assert.Empty(gal.NextMessageBatch(20));
					// Looking up an address gives the entry whose Email is its distinguished name.
					Assert.Equal("/o=Org/cn=alice", book.GetAddressBookEntry("alice@example.com").Email);
				}
				Assert.Equal("sync@example.com", backend.GetPrimaryIdentity().SmtpEmail);
			}
		}
	}
}
