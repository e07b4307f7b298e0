// Stand-in for the native MAPI wrapper LorvoNo.Exchange.Native: the MAPI session (profile logon,
// message stores, address book), its logger hook and its error type. Profiles, the global address
// list and the stores are the files described in StoreFiles.cs.
using System;
using System.Linq;

namespace LorvoNo.Connector.Exchange.Interface
{
	public enum ProviderType { Exchange, PersonalStore, Emslmsu, Outlook }

	/// <summary>Sensitivity values as the message properties hold them.</summary>
	public static class Sensitivity
	{
		public const int Normal = 0;
		public const int Private = 2;
	}

	public class BackendException : Exception
	{
		public BackendException(string message) : base(message) { }
	}

	public interface ILogger
	{
		void Log(string message);
		void LogDebug(string message);
		int GetOption(string name);
	}

	public static class LoggerManager
	{
		internal static ILogger Logger { get; private set; }

		public static void SetLogger(ILogger logger)
		{
			Logger = logger;
		}

		internal static void Log(string message)
		{
			if (Logger != null) Logger.Log(message);
		}
	}

	public class MessageStoreDescription
	{
		public EntryId Id { get; internal set; }
		public EntryId RecordKey { get; internal set; }
		public string Name { get; internal set; }
		public bool IsDefaultStore { get; internal set; }
		public ProviderType ProviderKind { get; internal set; }
	}

	public class AddressBookUser
	{
		public string Name { get; internal set; }
		public string Email { get; internal set; }
		public string SmtpEmail { get; internal set; }
	}

	public class AddressBookIterator : IDisposable
	{
		private readonly AddressBookUser[] users;
		private int position;

		internal AddressBookIterator(AddressBookUser[] users)
		{
			this.users = users;
		}

		public AddressBookUser[] NextMessageBatch(int count)
		{
			AddressBookUser[] batch = users.Skip(position).Take(count).ToArray();
			position += batch.Length;
			return batch;
		}

		public void Dispose()
		{
		}
	}

	public class AddressBook : IDisposable
	{
		public AddressBookIterator GetGAL()
		{
			return new AddressBookIterator(StoreFiles.ReadGal());
		}

		/// <summary>The entry whose SMTP address or e-mail matches, ignoring case; null if none.</summary>
		public AddressBookUser GetAddressBookEntry(string address)
		{
			return StoreFiles.ReadGal().FirstOrDefault(u => string.Equals(u.SmtpEmail, address, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(u.Email, address, StringComparison.OrdinalIgnoreCase));
		}

		public void Dispose()
		{
		}
	}

	public class Backend : IDisposable
	{
		private readonly bool runAsService;
		private string[] profile;
		private MessageStore root;

		public Backend(bool runAsService)
		{
			this.runAsService = runAsService;
		}

		/// <summary>Default logon: the first profile.</summary>
		public bool Login()
		{
			return Logon(StoreFiles.ReadTable("profiles.txt").FirstOrDefault());
		}

		public bool Login(string profileName)
		{
			return Logon(FindProfile(profileName));
		}

		/// <summary>Logon with a password: the name may also be the profile's mailbox.</summary>
		public bool Login(string profileName, string password)
		{
			string[] found = FindProfile(profileName) ?? StoreFiles.ReadTable("profiles.txt")
				.FirstOrDefault(p => p.Length >= 3 && string.Equals(p[2], profileName, StringComparison.OrdinalIgnoreCase));
			return found != null && found[1] == password && Logon(found);
		}

		private static string[] FindProfile(string name)
		{
			return StoreFiles.ReadTable("profiles.txt").FirstOrDefault(p => p.Length >= 3 && string.Equals(p[0], name, StringComparison.OrdinalIgnoreCase));
		}

		private bool Logon(string[] found)
		{
			profile = found != null && found.Length >= 3 ? found : null;
			LoggerManager.Log(profile != null ? "Logged on to profile " + profile[0] : "Logon failed");
			return profile != null;
		}

		private ProviderType ProfileProvider
		{
			get { return profile.Length > 3 && profile[3].Length > 0 ? (ProviderType)Enum.Parse(typeof(ProviderType), profile[3], true) : ProviderType.Exchange; }
		}

		private void CheckLogon()
		{
			if (profile == null) throw new BackendException("Not logged on");
		}

		public MessageStoreDescription[] GetMessageStores(bool includeHidden)
		{
			CheckLogon();
			MessageStore store = new MessageStore(profile[2], ProfileProvider);
			AddressBookUser owner = GetPrimaryIdentity();
			return new[]
			{
				new MessageStoreDescription
				{
					Id = store.StoreId,
					RecordKey = new EntryId(store.Guid),
					Name = owner != null ? "Mailbox - " + owner.Name : profile[2],
					IsDefaultStore = true,
					ProviderKind = ProfileProvider
				}
			};
		}

		public bool OpenRootMessageStore(EntryId storeId, bool readOnly)
		{
			CheckLogon();
			MessageStore store = new MessageStore(profile[2], ProfileProvider);
			if (!store.StoreId.Equals(storeId)) return false;
			root = store;
			return true;
		}

		/// <summary>Opens another mailbox by its account (GAL e-mail or SMTP); null when there is none.</summary>
		public MessageStore OpenMessageStore(string accountName, bool readOnly)
		{
			if (root == null) throw new BackendException("Root message store not opened");
			if (ProfileProvider != ProviderType.Exchange)
				return string.Equals(accountName, profile[2], StringComparison.OrdinalIgnoreCase) ? new MessageStore(profile[2], ProfileProvider) : null;
			AddressBookUser user = new AddressBook().GetAddressBookEntry(accountName);
			return user != null ? new MessageStore(user.Email, ProviderType.Exchange) : null;
		}

		/// <summary>Opens a store of the profile by its record key; null when there is none.</summary>
		public MessageStore OpenMessageStoreRecord(EntryId recordKey, bool readOnly)
		{
			if (root == null) throw new BackendException("Root message store not opened");
			return new EntryId(root.Guid).Equals(recordKey) ? new MessageStore(profile[2], ProfileProvider) : null;
		}

		public bool CompareEntryIDs(EntryId first, EntryId second)
		{
			return first != null && first.Equals(second);
		}

		public AddressBook GetAddressBook()
		{
			CheckLogon();
			return new AddressBook();
		}

		/// <summary>The GAL entry of the profile's mailbox; null for a personal store.</summary>
		public AddressBookUser GetPrimaryIdentity()
		{
			CheckLogon();
			return ProfileProvider == ProviderType.Exchange ? new AddressBook().GetAddressBookEntry(profile[2]) : null;
		}

		public void Dispose()
		{
			root = null;
			profile = null;
		}
	}
}
