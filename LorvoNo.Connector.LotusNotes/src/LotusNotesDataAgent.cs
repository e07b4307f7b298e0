/*
 * Bridges the synchronizer engine and one or more Domino servers. Outgoing task and appointment
 * messages become calendar transactions sent to each user's server. Incoming transactions from the
 * embedded transaction server become work items queued on the engine. RegisterSystemWideUser must
 * run first: it builds the server maps from the technical settings and creates the transaction
 * server that SetupFinished starts, and RegisterUser then binds each user to a configured server
 * by name. Start and the queue-request actions push server, exclude-database and user settings to
 * every server, then ask each server to process its queues. The server and user maps are shared
 * state, read both by engine calls and by thread-pool callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Alnerix.Common.Utils;
using Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums;
using CalbeNia.Aspect;
using CalbeNia.Journalling;
using LorvoNo.Connector;
using LorvoNo.Connector.Lotus.Notes.Messages;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Plumbing;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using UserConfig = LorvoNo.Synchronizer.Administrator.Configuration.Entities.UserConfig;
using Lorvono.LotesNotes.Synchronizer.Data.Entities;
using Lorvono.LotesNotes.Synchronizer.Data.TransactionBuilder;
using System.Threading.Tasks;

namespace LorvoNo.Connector.Lotus.Notes
{
	public class LotusNotesDataAgent : IDataAgent, IServiceControllable, IMessageCatalog
	{
		protected long agentId;
		protected Engine engine;
		protected Connection connection;
		protected LotusNotesWorkItemJournalSource journalSource;
		protected UserConfig systemWideUserConfig;

		/// <summary>
		/// Created by RegisterSystemWideUser and started only by SetupFinished; its
		/// TransactionRequest event feeds TransactionServer_TransactionRequest.
		/// </summary>
		protected LotusNotesTransactionServer transactionServer;

		public long AgentId
		{
			get { return this.agentId; }
			set { this.agentId = value; }
		}

		public string Name
		{
			get { return "LotusNotes"; }
		}

		public string Description
		{
			get { return "Lotus Notes Synchronizer Agent"; }
		}

		public IMessageCatalog Catalog
		{
			get { return this; }
		}

		internal Connection Connection
		{
			get { return this.connection; }
		}

		public IJournalSource JournalSource
		{
			get { return this.journalSource; }
		}

		public event MessageInitializeDelegate MessageInitialize;

		/// <summary>
		/// Users keyed by numeric Id and filled by RegisterUser; being sorted, its first value is
		/// the lowest Id, which is the user the two-argument QueueCalendarItem picks.
		/// </summary>
		protected SortedDictionary<int, UserConfig> userMap = new SortedDictionary<int, UserConfig>();
		/// <summary>
		/// The same users keyed by ExternalAccount, ignoring case, used to route incoming Domino
		/// calendar and recurrence transactions to a user.
		/// </summary>
		protected SortedDictionary<string, UserConfig> dominoUserMap = new SortedDictionary<string, UserConfig>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Per-server settings assembled from four parallel technical-setting lists that share a
		/// numeric id; MergeItems and the two Set methods fill the fields.
		/// </summary>
		public class ServerItem
		{
			public int Id { get; set; }
			public int Authentication { get; set; }
			public string Name { get; set; }
			public string Address { get; set; }
			public string DomToSoPath { get; set; }
			public string DomToSoHostName { get; set; }
			public bool UseAsDirectoryServer { get; set; }
			public int VerboseDTC { get; set; }
			public int VerboseSTD { get; set; }
			public int VerboseDTS { get; set; }
			public string UserName { get; set; }
			public string Password { get; set; }
			/// <summary>
			/// Only DoServletStartup changes this, adding one in each pass in which the server has
			/// at least one registered user; a count above zero makes that method rethrow
			/// configuration failures when called from Start.
			/// </summary>
			public int ServerUserCount { get; set; }
		}
		/// <summary>
		/// Servers keyed by settings id; every per-server loop iterates in ascending id order.
		/// </summary>
		private SortedDictionary<int, ServerItem> serverMap = new SortedDictionary<int, ServerItem>();
		/// <summary>
		/// The same ServerItem objects keyed by Name, ignoring case; RegisterUser matches a user's
		/// ServerName against it.
		/// </summary>
		private SortedDictionary<string, ServerItem> serverNameMap = new SortedDictionary<string, ServerItem>(StringComparer.OrdinalIgnoreCase);

		public delegate string GetMergeItemDelegate(ServerItem item);
		public delegate void SetMergeItemDelegate(ServerItem item, string value);

		public LotusNotesDataAgent()
		{
			// Created in the constructor so JournalSource is non-null before RegisterEngine hands
			// it to the engine's journal.
			this.journalSource = new LotusNotesWorkItemJournalSource(this);
		}

		/// <summary>
		/// Applies one settings list onto the server map, where each entry is "id|value" and
		/// setValue stores the value on the matching server.
		/// </summary>
		public static void MergeItems(IDictionary<int, ServerItem> map, bool addToMap, UserPreferenceList list, SetMergeItemDelegate setValue)
		{
			foreach (UserPreferenceList.ListItem item in list)
			{
				// Splitting into at most two parts keeps any further '|' in the value, e.g.
				// "3|a|b" gives id 3 and value "a|b"; an entry with no '|' is skipped.
				string[] values = item.Value.Split("|".ToCharArray(), 2);
				if (values != null && values.Length >= 2)
				{
					// int.Parse throws on a non-numeric id, which aborts the whole merge and
					// propagates to the caller.
					int id = int.Parse(values[0]);

					ServerItem serverItem;
					if (!map.TryGetValue(id, out serverItem))
					{
						// Only a merge with addToMap true can create servers; other lists only
						// fill in servers that already exist, so their unknown ids are ignored.
						if (!addToMap)
						{
							continue;
						}
						serverItem = new ServerItem() { Id = id };
						map[serverItem.Id] = serverItem;
					}
					setValue(serverItem, values[1]);
				}
			}
		}

		/// <summary>
		/// Expects at least five ':'-separated fields: path, directory flag, three verbosity
		/// levels, then an optional host name. "/dts:1:2:0:1:host" sets DomToSoPath "/dts",
		/// UseAsDirectoryServer true, VerboseDTC 2, VerboseSTD 0, VerboseDTS 1 and DomToSoHostName
		/// "host". Fewer fields leave the item unchanged, and a non-numeric level throws.
		/// </summary>
		public static void SetServerOptions(ServerItem item, string value)
		{
			string[] values = (value ?? string.Empty).Split(new char[] { ':' });
			if (values.Length < 5)
			{
				return;
			}
			item.DomToSoPath = values[0];
			// Only the exact text "1" counts as true.
			item.UseAsDirectoryServer = values[1] == "1";
			item.VerboseDTC = int.Parse(values[2]);
			item.VerboseSTD = int.Parse(values[3]);
			item.VerboseDTS = int.Parse(values[4]);
			if (values.Length > 5)
			{
				item.DomToSoHostName = values[5];
			}
		}

		/// <summary>
		/// Expects the authentication type, then the Base64 of the UTF-8 user name, then the Base64
		/// of the UTF-8 password, separated by ':'. The Base64 alphabet has no ':', so the split
		/// cannot cut a field. Fewer than three fields leave the item unchanged; a non-numeric type
		/// or invalid Base64 throws.
		/// </summary>
		public static void SetServerAuthentication(ServerItem item, string value)
		{
			string[] values = (value ?? string.Empty).Split(new char[] { ':' });
			if (values.Length < 3)
			{
				return;
			}
			item.Authentication = Convert.ToInt32(values[0]);
			item.UserName = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(values[1]));
			item.Password = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(values[2]));
		}

		/// <summary>
		/// Must run before RegisterUser, SetupFinished and any per-server loop, since it rebuilds
		/// both server maps and creates the transaction server. A later call replaces every
		/// ServerItem, but users bound by an earlier RegisterUser still hold the old objects.
		/// </summary>
		public void RegisterSystemWideUser(UserConfig config)
		{
			this.systemWideUserConfig = config;

			UserPreferenceList serverNames = config.TechnicalSettings.LotesNotesServerNames;
			UserPreferenceList serverUrls = config.TechnicalSettings.LotesNotesServerAddresses;
			UserPreferenceList serverOptions = config.TechnicalSettings.LotesNotesServerOptions;
			UserPreferenceList serverAuthentications = config.TechnicalSettings.LotesNotesServerAuthentication;

			// Clearing first makes the maps reflect only the current settings.
			serverMap.Clear();
			serverNameMap.Clear();

			// Addresses are merged first with addToMap true, so a server exists only if it has an
			// address entry; names, options and credentials are then applied to those ids.
			MergeItems(this.serverMap, true, serverUrls,
				(item, x) =>
				{
					item.Address = x;
				});
			MergeItems(this.serverMap, false, serverNames,
				(item, x) =>
				{
					item.Name = x;
				});
			MergeItems(this.serverMap, false, serverOptions,
				(item, x) =>
			{
				SetServerOptions(item, x);
				});
			MergeItems(this.serverMap, false, serverAuthentications,
				(item, x) =>
				{
					SetServerAuthentication(item, x);
				});

			foreach (ServerItem si in serverMap.Values)
			{
				// Names that differ only in case collapse onto the later id. A server with an
				// address but no name entry has a null Name, and the SortedDictionary indexer
				// throws ArgumentNullException for a null key.
				serverNameMap[si.Name] = si;
			}
			int port = 8040;
			try
			{
				port = new Uri(systemWideUserConfig.TechnicalSettings.SOConnectorAddress).Port;
			}
			catch
			{
			}
			Logger.Log(Logger.Level.Info, "Starting transacton server on port: " + port);
			this.transactionServer = new LotusNotesTransactionServer(port);
			// The server is only created here; SetupFinished starts it.
			this.transactionServer.TransactionRequest += TransactionServer_TransactionRequest;

		}

		public void Initialize()
		{

		}

		/// <summary>
		/// Handles every transaction the transaction server receives. On return either result holds
		/// a reply or resultText holds an error text. When HandleTransaction sets neither, a
		/// generic failure text is filled in.
		/// </summary>
		void TransactionServer_TransactionRequest(LotusNotesTransactionServer server, SonoTransaction transaction, out SonoTransaction result, out string resultText)
		{
			Logger.Log(Logger.Level.Debug, "LotusNotesDataAgent", "TransactionProcessor", "Handling incoming transaction: " + transaction);

			result = null;
			resultText = null;

			if (transaction == null)
			{
				resultText = "Processing failed: No transaction given, or unable to be parsed";
			}
			else
			{
				Logger.Log(Logger.Level.Debug, "LotusNotesDataAgent", "TransactionProcessor", "Transaction type: " + transaction.TransactionType);

				// Handlers set only result or resultText; an unhandled type leaves both null and
				// reaches the fallback below.
				HandleTransaction(transaction, ref result, ref resultText);

				//If no response generate one
				if (result == null && resultText == null)
				{
					resultText = "Processing failed: Not able to generate a corresponding response";
				}
			}

			if (resultText != null)
			{
				Logger.Log(Logger.Level.Debug, "LotusNotesDataAgent", "TransactionProcessor", "Transaction error: " + resultText);
			}
		}

		/// <summary>
		/// Routes by transaction type; any type other than Action, Calendar and Recurring falls
		/// through with no result.
		/// </summary>
		protected void HandleTransaction(SonoTransaction transaction, ref SonoTransaction result, ref string resultText)
		{
			switch (transaction.TransactionType)
			{
				case TransactionType.Action:
					HandleTransactionAction(transaction, ref result, ref resultText);
					break;

				case TransactionType.Calendar:
					HandleTransactionCalendar(transaction.Data.Calendar, ref result, ref resultText);
					break;

				case TransactionType.Recurring:
					HandleTransactionRecurring(transaction.Data.Recurrence, ref result, ref resultText);
					break;
			}
		}

		/// <summary>
		/// Only the four action types with handlers produce a reply. SOToDomStartup queues
		/// DoServletStartup but sets no result, and the listed lifecycle actions do nothing, so the
		/// caller answers all of these with its generic failure text.
		/// </summary>
		protected void HandleTransactionAction(SonoTransaction transaction, ref SonoTransaction result, ref string resultText)
		{
			switch (transaction.Data.ActionTypeType)
			{
				case ActionType.AssignDominoUNID:
					HandleTransactionAssignDominoUNID(transaction.Data.AssignDominoUNID, ref result, ref resultText);
					break;
				
				case ActionType.AssignDominoUNIDRecurring:
					HandleTransactionAssignDominoUNIDRecurring(transaction.Data.Recurrence, ref result, ref resultText);
					break;

				case ActionType.RequestQueueProcessSOTODom:
					HandleTransactionRequestQueueProcessSOTODom(ref result, ref resultText);
					break;

				case ActionType.RequestQueueProcessDomTOSO:
					HandleTransactionRequestQueueProcessDomTOSO(ref result, ref resultText);
					break;

				case ActionType.SOToDomStartup:
					try
					{
						// The single-argument QueueUserWorkItem passes a null state, so
						// DoServletStartup waits 8 seconds first and only logs failures.
						ThreadPool.QueueUserWorkItem(DoServletStartup);
					}
					catch (Exception)
					{
						Logger.Log(Logger.Level.Info, "Unable to send servlet startup for SOToDomStartup");
					}
					break;

				case ActionType.AgentStart:
				case ActionType.Startup:
				case ActionType.Heartbeat:
				case ActionType.Shutdown:
				case ActionType.DomTOSOStartup:
					break;
			}
		}

		/// <summary>
		/// Replies success as soon as the send is queued; the outcome of the later send is only
		/// logged.
		/// </summary>
		protected void HandleTransactionRequestQueueProcessSOTODom(ref SonoTransaction result, ref string resultText)
		{
			try
			{
				// Null state again, so SendQueueProcessSOTODom sleeps 8 seconds before sending.
				ThreadPool.QueueUserWorkItem(SendQueueProcessSOTODom);

				result = ControlTransactionBuilder.ReturnTransaction(result ?? new SonoTransaction(), StatusType.Success, "Queue request send.");
			}
			catch (Exception e)
			{
				resultText = "Unable to parse message: " + e.Message;
				Logger.Log(Logger.Level.Error, "Unable to send queue request message: " + e.Message);
				Logger.Log(Logger.Level.Debug, "Stacktrace: " + e);
			}
		}

		/// <summary>
		/// Sends one ProcessSOToDom action transaction to each server's base Address. A null state,
		/// as from the thread pool, delays the send by 8 seconds, while DoServletStartup passes a
		/// non-null state to send at once. The first failing server ends the loop, and errors are
		/// logged, not thrown.
		/// </summary>
		protected void SendQueueProcessSOTODom(object state)
		{
			if (state == null)
			{
				Thread.Sleep(TimeSpan.FromSeconds(8));
			}

			Logger.Log(Logger.Level.Debug, "Sending ProcessSOToDOm request");
			try
			{
				SonoTransaction wrapper;
				// One transaction object is built and reused for every server.
				wrapper = ControlTransactionBuilder.SimpleTransaction(new SonoTransaction(),ActionType.ProcessSOToDom);
				foreach (ServerItem item in this.serverMap.Values)
				{
					LotusNotesTransactionDispatcher.DispatchTransaction(item.Address, item.UserName, item.Password, wrapper);
				}

			}
			catch (Exception e)
			{
				Logger.Log(Logger.Level.Error, "Unable to send ProcessSOToDOm request message: " + e.Message);
				Logger.Log(Logger.Level.Debug, "Stacktrace: " + e);
			}

		}

		/// <summary>
		/// Same pattern as the SOTODom request, but it queues the whole DoServletStartup sequence,
		/// which ends by sending both queue-processing requests.
		/// </summary>
		protected void HandleTransactionRequestQueueProcessDomTOSO(ref SonoTransaction result, ref string resultText)
		{
			try
			{
				ThreadPool.QueueUserWorkItem(DoServletStartup);
				result = ControlTransactionBuilder.ReturnTransaction(result ?? new SonoTransaction(), StatusType.Success, "Queue request send.");
			}
			catch (Exception e)
			{
				resultText = "Unable to parse message: " + e.Message;
				Logger.Log(Logger.Level.Error, "Unable to send queue request message: " + e.Message);
				Logger.Log(Logger.Level.Debug, "Stacktrace: " + e);
			}
		}

		protected string GetDomToSOAddress(ServerItem item)
		{
			var uri = new Uri(item.Address);
			string pathSeparator = "";
			if (!item.DomToSoPath.StartsWith("/"))
			{
				pathSeparator = "/";
			}

			return uri.Scheme + "://" + uri.Host + ":" + uri.Port + pathSeparator + item.DomToSoPath;
		}

		/// <summary>
		/// Pushes configuration to every server, then triggers queue processing in three stages.
		/// First come server and exclude-db settings for each server, then user lists for each
		/// server, then the ProcessSOToDom, ProcessDomToSO and ProcessWorkQueue requests. A null
		/// state waits 8 seconds and only logs failures. A non-null state, as from Start, rethrows
		/// settings failures for servers with users and every user-list failure, which skips the
		/// remaining stages.
		/// </summary>
		protected void DoServletStartup(object state)
		{
			if (state == null)
			{
				Thread.Sleep(TimeSpan.FromSeconds(8));
			}
			// The same exclusion list, in settings order, goes to every server.
			List<string> excludeDbList = new List<string>();
			foreach (var item in systemWideUserConfig.TechnicalSettings.LotusNotesExcludedDbs)
			{
				excludeDbList.Add(item.Value);
			}

			//Get mappings first
			Dictionary<ServerItem, List<UserConfig>> usersByServer = new Dictionary<ServerItem, List<UserConfig>>();
			// Groups registered users by the ServerItem bound to them in RegisterUser. ServerItem
			// keys compare by reference, so users bound before a later RegisterSystemWideUser form
			// separate groups.
			foreach (var user in this.userMap.Values)
			{
				List<UserConfig> list;
				var serverItem = user.GetServerObject<ServerItem>();
				if (!usersByServer.TryGetValue(serverItem, out list))
				{
					list = new List<UserConfig>();
					usersByServer[serverItem] = list;
					// Counted only when a server first appears in this pass, so a server with
					// users gains one per call.
					++serverItem.ServerUserCount;
				}
				list.Add(user);
			}
			var itemList = new List<ServerItem>(this.serverMap.Values);
			itemList.Sort((a, b) => b.ServerUserCount - a.ServerUserCount);

			// Every configured server gets its settings, including servers with no users.
			foreach (ServerItem item in this.serverMap.Values)
			{
				try
				{
					Logger.Log(Logger.Level.Info, "Sending server configuration to server: " + item.Address + " number of users configured: " + item.ServerUserCount);
					LotusNotesUserManager.UpdateServer(item.Address, (ServerConfig.AuthenticationType)item.Authentication, item.UserName, item.Password, item.DomToSoPath, item.VerboseDTC, item.VerboseSTD, item.VerboseDTS, item.DomToSoHostName, systemWideUserConfig);
					Logger.Log(Logger.Level.Info, "Sending exclude db configuration to server: " + item.Address);
					LotusNotesTransactionDispatcher.DispatchTransaction(item.Address, item.UserName, item.Password, ServerConfigTransactionBuilder.ExcludeDbConfig(new SonoTransaction(), excludeDbList));
				}
				catch (Exception e)
				{
					Logger.Log(Logger.Level.Debug, "Unable to send configuration to server: " + e.Message);
					// A failure for a server without users, or any failure in a delayed
					// thread-pool run, is only logged, and the loop moves on to the next server.
					if (item.ServerUserCount > 0 && state != null)
					{
						throw e;
					}
				}
			}

			// Users are sent grouped, with one Update call per server carrying that server's full
			// list.
			foreach (var pair in usersByServer)
			{
				try
				{
					Logger.Log(Logger.Level.Info, "Sending user configuration to lotus notes server: " + pair.Key);
					LotusNotesUserManager.Update(pair.Key.Address, pair.Key.UserName, pair.Key.Password, systemWideUserConfig, pair.Value);
				}
				catch (Exception e)
				{
					Logger.Log(Logger.Level.Info, "Unable to send user configuration to server: " + e.Message);
					if (state != null)
					{
						throw e;
					}
				}
			}
			Logger.Log(Logger.Level.Debug, "Sending ProcessDomTOSO request");
			try
			{
				// Runs the SOToDom send synchronously with a non-null state, so it goes without
				// the delay; its own errors are caught inside it.
				SendQueueProcessSOTODom(new object());
				SonoTransaction wrapper;
				wrapper = ControlTransactionBuilder.SimpleTransaction(new SonoTransaction(),ActionType.ProcessDomToSO);
				foreach (ServerItem item in this.serverMap.Values)
				{
					// ProcessDomToSO and ProcessWorkQueue go to the DomToSo endpoint, unlike
					// ProcessSOToDom, which uses the base Address. The first failure skips every
					// remaining send in this block.
					LotusNotesTransactionDispatcher.DispatchTransaction(GetDomToSOAddress(item), item.UserName, item.Password, wrapper);
				}

				wrapper = ControlTransactionBuilder.SimpleTransaction(new SonoTransaction(),ActionType.ProcessWorkQueue);
				foreach (ServerItem item in this.serverMap.Values)
				{
					LotusNotesTransactionDispatcher.DispatchTransaction(GetDomToSOAddress(item), item.UserName, item.Password, wrapper);
				}

			}
			catch (Exception e)
			{
				Logger.Log(Logger.Level.Error, "Unable to send ProcessDomTOSO request message: " + e.Message);
				Logger.Log(Logger.Level.Debug, "Stacktrace: " + e);
			}
		}

		/// <summary>
		/// Handles the Domino reply that assigns a Domino id to an item sent from this side. SOUNID
		/// is the token built in GetSonoCalendarBase, so parsing it yields the user id, message id
		/// and message type, and the Domino id is stored in that user's state for the message. An
		/// unknown user gives an error text, and a parse failure gives a parse-error text.
		/// </summary>
		protected void HandleTransactionAssignDominoUNID(AssignDominoUNID assign, ref SonoTransaction result, ref string resultText)
		{
			try
			{
				var id = LotusNotesMessageIdToken.Parse(assign.SOUNID);

				UserConfig user;
				if (!this.userMap.TryGetValue(id.UserId, out user))
				{
					Logger.Log(Logger.Level.Info, "Unable to locate user: " + id.UserId);
					resultText = "Unable to locate user: " + id.UserId;
					return;
				}

				LotusNotesMessageId lotusId = new LotusNotesMessageId(assign.DominoUNID);
				// Anything not typed Appointment is treated as a task.
				Type type = id.MessageType == LotusNotesMessageType.Appointment ? typeof(IAppointmentMessage) : typeof(ITaskMessage);
				user.UpdateMessageState(type, id.MessageId, lotusId);
				result = ControlTransactionBuilder.ReturnTransaction(result ?? new SonoTransaction(), StatusType.Success, "Message identifier has been assigned.");
			}
			catch (Exception e)
			{
				resultText = "Unable to parse message: " + e.Message;
				Logger.Log(Logger.Level.Error, "Unable to parse AssignDominoUNID message: " + e.Message);
				Logger.Log(Logger.Level.Debug, "Stacktrace: " + e);
			}
		}

		/// <summary>
		/// Recurring variant that parses SOUserId as a token like SOUNID above. It collects each
		/// recurrence item's original date and time and records the parent Domino id, the DominoId
		/// and those dates in the user's recurring state. Null RecurrenceItems give an empty date
		/// array.
		/// </summary>
		protected void HandleTransactionAssignDominoUNIDRecurring(SonoRecurrence assign, ref SonoTransaction result, ref string resultText)
		{
			try
			{
				var id = LotusNotesMessageIdToken.Parse(assign.SOUserId);

				UserConfig user;
				if (!this.userMap.TryGetValue(id.UserId, out user))
				{
					Logger.Log(Logger.Level.Info, "Unable to locate user: " + id.UserId);
					resultText = "Unable to locate user: " + id.UserId;
					return;
				}

				//Now for the tricky part, recurrenceindex

				List<DateTime> updatedItems = new List<DateTime>();

				if (assign.RecurrenceItems != null)
				{
					foreach (SonoRecurrenceItem item in assign.RecurrenceItems)
					{
						updatedItems.Add(LotusNotesDateHelper.Parse(item.OriginalDateTime));
					}
				}
				LotusNotesMessageId lotusId = new LotusNotesMessageId(assign.DominoParentId);
				user.UpdateRecurringMessageStateLotus(lotusId, assign.DominoId, updatedItems.ToArray());
				result = ControlTransactionBuilder.ReturnTransaction(result ?? new SonoTransaction(), StatusType.Success, "Message identifier has been updated.");
			}
			catch (Exception e)
			{
				resultText = "Unable to parse message: " + e.Message;
				Logger.Log(Logger.Level.Error, "Unable to parse AssignDominoUNID message: " + e.Message);
				Logger.Log(Logger.Level.Debug, "Stacktrace: " + e);
			}
		}

		/// <summary>
		/// Matches an incoming recurrence to a user by DominoUserName, ignoring case, and queues it
		/// for the engine; the reply only confirms queuing.
		/// </summary>
		protected void HandleTransactionRecurring(SonoRecurrence recurrence, ref SonoTransaction result, ref string resultText)
		{
			UserConfig user;
			if (!this.dominoUserMap.TryGetValue(recurrence.DominoUserName, out user))
			{
				resultText = "Unable to locate user of transaction: " + recurrence.DominoUserName;
				return;
			}
			this.QueueCalendarItem(user, recurrence, RecurrenceTransactionBuilder.Recurrence(new SonoTransaction(), recurrence));

			result = ControlTransactionBuilder.ReturnTransaction(result ?? new SonoTransaction(), StatusType.Success, "Recurring transaction has been queued");
		}

		/// <summary>
		/// Matches an incoming Domino calendar item to a user by DominoUserName and queues it. An
		/// Update with no SOId whose Domino id has no stored state becomes a Create, so an item
		/// unknown on this side is added rather than modified. An Update that carries an SOId is
		/// queued unchanged.
		/// </summary>
		protected void HandleTransactionCalendar(SonoCalendar calendar, ref SonoTransaction result, ref string resultText)
		{
			UserConfig user;
			if (!this.dominoUserMap.TryGetValue(calendar.DominoUserName, out user))
			{
				resultText = "Unable to locate user of transaction: " + calendar.DominoUserName;
				return;
			}
			if (string.IsNullOrEmpty(calendar.SOId) && calendar.UpdateType == UpdateType.Update)
			{
				Type type = calendar.CalendarType == CalendarType.Appointment ? typeof(IAppointmentMessage) : typeof(ITaskMessage);
				LotusNotesMessageId lotusId = new LotusNotesMessageId(calendar.DomId);

				// State is looked up by the ExtendedKey of the Domino id, as text.
				if (user.GetMessageState(type, (lotusId.ExtendedKey).ToString()) == null)
				{
					//From Domino to SO, set to create
					calendar.UpdateType = UpdateType.Create;
				}
			}

			this.QueueCalendarItem(user, calendar, CalendarTransactionBuilder.CalendarItem(new SonoTransaction(), calendar));

			result = ControlTransactionBuilder.ReturnTransaction(result ?? new SonoTransaction(), StatusType.Success, "Calendar transaction has been queued");
		}

		public void CommitMessage(LotusNotesMessageWorkItem workItem, IMessageHandle handle, MessageProcessingResult result)
		{
			if (result == MessageProcessingResult.Success)
			{
				switch (workItem.Action)
				{
					case MessageAction.Added:
						break;
				}
			}
		}

		#region IDataAgent
		public void Synchronize()
		{
		}

		/// <summary>
		/// Sends one housekeeping transaction per server to its DomToSo endpoint, carrying the last
		/// run and the current time, both as local time. A failing server is logged and the loop
		/// continues with the next one.
		/// </summary>
		public void StartHousekeeping(DateTime utcLastRun)
		{
			foreach (ServerItem item in this.serverMap.Values)
			{
				try
				{
					Logger.Log(Logger.Level.Info, "Sending housekeeping command to server: " + GetDomToSOAddress(item) + " last run utc: " + utcLastRun);
					LotusNotesTransactionDispatcher.DispatchTransaction(GetDomToSOAddress(item), item.UserName, item.Password, ControlTransactionBuilder.Housekeeping(new SonoTransaction(), LotusNotesDateHelper.ToString(utcLastRun.ToLocalTime()), LotusNotesDateHelper.ToString(DateTime.Now)));
				}
				catch (Exception e)
				{
					Logger.Log(Logger.Level.Error, "Unable to send housekeeping command: " + e.Message);
					Logger.Log(Logger.Level.Debug, "Stacktrace: " + e);
				}
			}
		}

		/// <summary>
		/// The journal source is registered only when the engine's queue has a journal. The engine
		/// must be set before any QueueCalendarItem call.
		/// </summary>
		public void RegisterEngine(Engine engine)
		{
			this.engine = engine;

			if (this.engine.Queue.Journal != null)
			{
				this.engine.Queue.Journal.RegisterSource(this.journalSource);
			}
		}

		public void RegisterConnection(Connection connection)
		{
			this.connection = connection;
		}

		/// <summary>
		/// Binds the user to the server whose name matches ServerName, ignoring case, and indexes
		/// the user by Id and by ExternalAccount. It needs RegisterSystemWideUser first, since the
		/// name map is empty until then. An unknown server name logs an error and returns false
		/// without registering, and registering again with the same Id or account replaces the
		/// earlier entry.
		/// </summary>
		public bool RegisterUser(UserConfig user)
		{
			Logger.Log(Logger.Level.Info, "Registering user to Lotus Notes: " + user);
			if (!serverNameMap.ContainsKey(user.ServerName))
			{
				Logger.Log(Logger.Level.Error, "Server name: " + user.ServerName + " is not configured in the Technical Settings section in the Synchronizer Administrator");
				return false;
			}
			user.ServerObject = serverNameMap[user.ServerName];

			this.userMap[user.Id] = user;
			this.dominoUserMap[user.ExternalAccount] = user;

			return true;
		}

		/// <summary>
		/// Returns null for an unregistered id.
		/// </summary>
		public UserConfig GetUser(int userId)
		{
			UserConfig user;
			if (this.userMap.TryGetValue(userId, out user))
			{
				return user;
			}

			return null;
		}

		public bool SynchronizationIdle()
		{
			return true;
		}


		#endregion //IDataAgent

		#region IMessageCatalog Members
		/// <summary>
		/// Yields a single descriptor, for ITaskMessage.
		/// </summary>
		IEnumerable<MessageCatalogDescriptor> IMessageCatalog.Descriptors
		{
			get
			{
				yield return new MessageCatalogDescriptor(typeof(ITaskMessage), true, false);
			}
		}
		#endregion //IMessageCatalog Members

		/// <summary>
		/// Rebuilds a message handle from a queued work item by deserializing its Id as
		/// SonoTransaction XML. Calendar and Recurring transactions get a context over their
		/// payload, while any other type, or XML that fails to parse, returns null.
		/// MessageInitialize subscribers see each created message before it is returned.
		/// </summary>
		public IMessageHandle OpenMessage(LotusNotesMessageWorkItem workItem)
		{
			IMessageHandle handle = null;

			SonoTransaction wrapper = null;

			try
			{
				wrapper = XmlSerializerHelper.DeserializeObject<SonoTransaction>(workItem.Id);
			}
			catch (Exception e)
			{
				Logger.Log(Logger.Level.Debug, "Unable to load message: " + e.Message);
				return null;
			}

			switch (wrapper.TransactionType)
			{
				case TransactionType.Calendar:
					handle = new CalendarMessageContext(workItem, wrapper.Data.Calendar).GetInterface();
					break;
				case TransactionType.Recurring:
					handle = new RecurringMessageContext(workItem, wrapper.Data.Recurrence).GetInterface();
					break;
			}

			if (handle != null)
			{
				//Allow external agent to setup message (useful for unsupported type)
				FireMessageInitializer(handle.Message);
			}

			return handle;
		}

		/// <summary>
		/// Raises MessageInitialize with this agent as sender when any handler is attached.
		/// </summary>
		internal void FireMessageInitializer(IMessage msg)
		{
			if (MessageInitialize != null)
			{
				this.MessageInitialize(this, msg);
			}
		}

		protected void Log(Logger.Level level, string minor, string message)
		{
			Logger.Log(level, "LotusNotesAgent", minor, message);
		}

		/// <summary>
		/// Dispatches an outgoing message by interface, checked in the order task, appointment,
		/// contact. Contacts and every other type end in Error.
		/// </summary>
		public MessageProcessingResult PostMessage(IMessage message, MessageAction action)
		{
			if (message is ITaskMessage)
			{
				Log(Logger.Level.Debug, "PostMessage", "Incoming TaskMessage: " + action);
				return this.HandleTaskMessage(message as ITaskMessage, action);
			}
			else if (message is IAppointmentMessage)
			{
				Log(Logger.Level.Debug, "PostMessage", "Incoming AppointmentMessage: " + action);
				return HandleAppointmentMessage(message as IAppointmentMessage, action);
			}
			else if (message is IContactMessage)
			{
				Log(Logger.Level.Debug, "PostMessage", "Incoming ContactMessage: " + action);
				return HandleContactMessage(message as IContactMessage, action);
			}

			return MessageProcessingResult.Error;
		}

		/// <summary>
		/// Fills the fields shared by tasks and appointments, leaving unavailable fields unset.
		/// SOId is a token of user id, message id and message type, which comes back in
		/// AssignDominoUNID. With a reminder set, the alarm is the start minus the reminder
		/// minutes, so a 10:00 start with 15 minutes gives 09:45; without both values no alarm is
		/// set.
		/// </summary>
		protected SonoCalendar GetSonoCalendarBase(ICalendarMessage message, int userId, LotusNotesMessageType messageType)
		{
			var calendar = new SonoCalendar();
			calendar.SOId = new LotusNotesMessageIdToken(userId, (int)message.Id.Value.Integer, messageType).ToString();

			if (Field.IsAvailable(message.Subject))
			{
				calendar.Title = LotusNotesDateHelper.CleanString(message.Subject.Value.String);
			}

			if (Field.IsAvailable(message.Body))
			{
				calendar.Body = LotusNotesDateHelper.CleanString(message.Body.Value.String);
			}

			if (Field.IsAvailable(message.Start))
			{
				calendar.StartDateTime = LotusNotesDateHelper.ToString(message.Start.Value.DateTime);
			}

			if (Field.IsAvailable(message.End))
			{
				calendar.EndDateTime = LotusNotesDateHelper.ToString(message.End.Value.DateTime);
			}

			if (Field.IsAvailable(message.Sensitivity))
			{
				// Sensitivity true maps to "1", false to "0".
				calendar.Private = message.Sensitivity.Value.Bool ? "1" : "0";
			}

			if (Field.IsAvailable(message.ReminderSet) && message.ReminderSet.Value.Bool)
			{
				if (Field.IsAvailable(message.ReminderMinutesBeforeStart) && Field.IsAvailable(message.Start))
				{
					calendar.AlarmDateTime = LotusNotesDateHelper.ToString(message.Start.Value.DateTime.AddMinutes(-message.ReminderMinutesBeforeStart.Value.Integer));
				}
			}

			return calendar;
		}

		protected SonoCalendar GetSonoCalendar(IAppointmentMessage message, int userId)
		{
			var calendar = this.GetSonoCalendarBase(message, userId, LotusNotesMessageType.Appointment);

			if (Field.IsAvailable(message.BusyStatus))
			{
				// Inverted mapping: busy true gives FreeTime "0", busy false gives "1".
				calendar.FreeTime = message.BusyStatus.Value.Bool ? "0" : "1";
			}

			if (Field.IsAvailable(message.AllDayEvent))
			{
				calendar.AllDayEvent = message.AllDayEvent.Value.Bool ? 1 : 0;
			}

			calendar.CalendarType = CalendarType.Appointment;

			return calendar;
		}

		protected SonoCalendar GetSonoCalendar(ITaskMessage message, int userId)
		{
			var calendar = this.GetSonoCalendarBase(message, userId, LotusNotesMessageType.Task);

			calendar.CalendarType = CalendarType.Task;

			// A completed task with no completion date gets the current local time; an incomplete
			// task leaves CompletedDateTime unset.
			if (Field.IsAvailable(message.Completed))
			{
				if (message.Completed.Value.Bool)
				{
					if (Field.IsAvailable(message.CompletedDate))
					{
						calendar.CompletedDateTime = LotusNotesDateHelper.ToString(message.CompletedDate.Value.DateTime);
					}
					else
					{
						calendar.CompletedDateTime = LotusNotesDateHelper.ToString(DateTime.Now);

					}
				}
			}

			return calendar;
		}

		/// <summary>
		/// Turns a task change into a calendar transaction and sends it straight to the user's
		/// server. A missing or unregistered source user yields Error. Added, Modified and Removed
		/// map to Create, Update and Delete, while a null dispatch reply or any other action yields
		/// Error.
		/// </summary>
		protected MessageProcessingResult HandleTaskMessage(ITaskMessage message, MessageAction action)
		{
			if (!Field.IsAvailable(message.SourceUser))
			{
				Log(Logger.Level.Error, "HandleTask", "Task message has no source user, dropping message");
				return MessageProcessingResult.Error;
			}

			UserConfig user = GetUser((int)message.SourceUser.Value.Integer);
			if (user == null)
			{
				Log(Logger.Level.Info, "HandleTask", "Unable to locate source user of task, dropping message");
				return MessageProcessingResult.Error;
			}

			var calendar = this.GetSonoCalendar(message, user.Id);
			
			calendar.SOUserId = user.Id.ToString();
			calendar.DominoUserName = user.ExternalAccount;

			if (Field.IsAvailable(message.ExternalId))
			{
				IMessageId messageId = message.ExternalId.Value.GetValue<IMessageId>();
				// For a recurring instance the external id carries an instance key: the base id
				// becomes DomParentId, the child id becomes DomId, and the instance's original
				// date is added.
				calendar.DomId = LotusNotesMessageId.GetNotesId(messageId);

				if (messageId.InstanceKey != null && messageId.InstanceKey.Value != null && messageId.InstanceKey.Value.Length > 0)
				{
					calendar.DomParentId = LotusNotesMessageId.GetNotesId(messageId);
					calendar.DomId = LotusNotesMessageId.GetNotesChildId(messageId);
					calendar.OriginalDateTime = LotusNotesDateHelper.ToString(LotusNotesMessageId.GetNotesChildOriginalDateTime(messageId));
				}
			}

			switch (action)
			{
				case MessageAction.Added:
					calendar.UpdateType = UpdateType.Create;
					SonoTransaction wrapper = CalendarTransactionBuilder.CalendarItem(new SonoTransaction(), calendar);
					// The debug copy is named after the message id, a dot and the UTC tick count,
					// e.g. "42.<ticks>"; WriteXml decides whether it is written.
					WriteXml(message.Id.Value.Integer.ToString() + "." + DateTime.UtcNow.Ticks.ToString(), wrapper);
					// ExternalId is set to a fixed id before the send. When dispatch returns null
					// it is replaced by an id built from an empty string, so accepted and failed
					// adds leave different ids.
					message.ExternalId.Value = new DataValue(typeof(IMessageId), new LotusNotesMessageId("4057414954494e4740"));
					LotusNotesDataAgent.ServerItem serverItem = user.GetServerObject<LotusNotesDataAgent.ServerItem>();
					if (LotusNotesTransactionDispatcher.DispatchTransaction(serverItem.Address, serverItem.UserName, serverItem.Password, wrapper) == null)
					{
						message.ExternalId.Value = new DataValue(typeof(IMessageId), new LotusNotesMessageId(""));
						return MessageProcessingResult.Error;
					}
					return MessageProcessingResult.Success;

				// Modified and Removed send without touching ExternalId.
				case MessageAction.Modified:
					{
						calendar.UpdateType = UpdateType.Update;
						wrapper = CalendarTransactionBuilder.CalendarItem(new SonoTransaction(), calendar);
						WriteXml(message.Id.Value.Integer.ToString() + "." + DateTime.UtcNow.Ticks.ToString(), wrapper);
						LotusNotesDataAgent.ServerItem serverItem1 = user.GetServerObject<LotusNotesDataAgent.ServerItem>();
						if (LotusNotesTransactionDispatcher.DispatchTransaction(serverItem1.Address, serverItem1.UserName, serverItem1.Password, wrapper) == null)
						{
							return MessageProcessingResult.Error;
						}
						return MessageProcessingResult.Success;
					}

				case MessageAction.Removed:
					{
						calendar.UpdateType = UpdateType.Delete;
						wrapper = CalendarTransactionBuilder.CalendarItem(new SonoTransaction(), calendar);
						WriteXml(message.Id.Value.Integer.ToString() + "." + DateTime.UtcNow.Ticks.ToString(), wrapper);
						LotusNotesDataAgent.ServerItem serverItem2 = user.GetServerObject<LotusNotesDataAgent.ServerItem>();
						if (LotusNotesTransactionDispatcher.DispatchTransaction(serverItem2.Address, serverItem2.UserName, serverItem2.Password, wrapper) == null)
						{
							return MessageProcessingResult.Error;
						}
						return MessageProcessingResult.Success;
					}
				default:
					return MessageProcessingResult.Error;
			}
		}

		/// <summary>
		/// Appointment counterpart of HandleTaskMessage, with the same user checks, action mapping
		/// and ExternalId handling.
		/// </summary>
		protected MessageProcessingResult HandleAppointmentMessage(IAppointmentMessage message, MessageAction action)
		{
			if (!Field.IsAvailable(message.SourceUser))
			{
				Log(Logger.Level.Error, "HandleAppointment", "Appointment message has no source user, dropping message");
				return MessageProcessingResult.Error;
			}

			UserConfig user = GetUser((int)message.SourceUser.Value.Integer);
			if (user == null)
			{
				Log(Logger.Level.Info, "HandleAppointment", "Unable to locate source user of appointment, dropping message");
				return MessageProcessingResult.Error;
			}

			var calendar = this.GetSonoCalendar(message, user.Id);

			calendar.SOUserId = user.Id.ToString();
			calendar.DominoUserName = user.ExternalAccount;

			if (Field.IsAvailable(message.ExternalId))
			{
				IMessageId messageId = message.ExternalId.Value.GetValue<IMessageId>();
				calendar.DomId = LotusNotesMessageId.GetNotesId(messageId);

				if (messageId.InstanceKey != null && messageId.InstanceKey.Value != null && messageId.InstanceKey.Value.Length > 0)
				{
					calendar.DomParentId = LotusNotesMessageId.GetNotesId(messageId);
					calendar.DomId = LotusNotesMessageId.GetNotesChildId(messageId);
					calendar.OriginalDateTime = LotusNotesDateHelper.ToString(LotusNotesMessageId.GetNotesChildOriginalDateTime(messageId));
				}
			}

			switch (action)
			{
				case MessageAction.Added:
					calendar.UpdateType = UpdateType.Create;
					message.ExternalId.Value = new DataValue(typeof(IMessageId), new LotusNotesMessageId(calendar.DomId));
					SonoTransaction wrapper = CalendarTransactionBuilder.CalendarItem(new SonoTransaction(), calendar);
					WriteXml(message.Id.Value.Integer.ToString() + "." + DateTime.UtcNow.Ticks.ToString(), wrapper);
					message.ExternalId.Value = new DataValue(typeof(IMessageId), new LotusNotesMessageId("4057414954494e4740"));
					ServerItem serverItem = user.GetServerObject<ServerItem>();
					if (LotusNotesTransactionDispatcher.DispatchTransaction(serverItem.Address, serverItem.UserName, serverItem.Password, wrapper) == null)
					{
						message.ExternalId.Value = new DataValue(typeof(IMessageId), new LotusNotesMessageId(""));
						return MessageProcessingResult.Error;
					}
					return MessageProcessingResult.Success;

				case MessageAction.Modified:
					{
						calendar.UpdateType = UpdateType.Update;
						wrapper = CalendarTransactionBuilder.CalendarItem(new SonoTransaction(), calendar);
						WriteXml(message.Id.Value.Integer.ToString() + "." + DateTime.UtcNow.Ticks.ToString(), wrapper);
						ServerItem serverItem1 = user.GetServerObject<ServerItem>();
						if (LotusNotesTransactionDispatcher.DispatchTransaction(serverItem1.Address, serverItem1.UserName, serverItem1.Password, wrapper) == null)
						{
							return MessageProcessingResult.Error;
						}
						return MessageProcessingResult.Success;
					}

				case MessageAction.Removed:
					{
						calendar.UpdateType = UpdateType.Delete;
						wrapper = CalendarTransactionBuilder.CalendarItem(new SonoTransaction(), calendar);
						WriteXml(message.Id.Value.Integer.ToString() + "." + DateTime.UtcNow.Ticks.ToString(), wrapper);
						ServerItem serverItem2 = user.GetServerObject<ServerItem>();
						if (LotusNotesTransactionDispatcher.DispatchTransaction(serverItem2.Address, serverItem2.UserName, serverItem2.Password, wrapper) == null)
						{
							return MessageProcessingResult.Error;
						}
						return MessageProcessingResult.Success;
					}
				default:
					return MessageProcessingResult.Error;
			}
		}

		/// <summary>
		/// Writes a copy of a transaction only when logging is at Debug and a Transactions folder
		/// exists beside the executable; otherwise it does nothing. ScanForTransactions reads and
		/// empties that same folder.
		/// </summary>
		private static void WriteXml(string filename, SonoTransaction transaction)
		{
			string folderPath = Path.Combine(Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName), "Transactions");
			if (Logger.LoggingLevel == Logger.Level.Debug && Directory.Exists(folderPath))
			{
				File.WriteAllText(Path.Combine(folderPath, filename + ".xml"), XmlSerializerHelper.SerializeObject<SonoTransaction>(transaction, true, true));
			}
		}

		protected MessageProcessingResult HandleContactMessage(IContactMessage message, MessageAction action)
		{
			return MessageProcessingResult.Error;
		}

		/// <summary>
		/// Queues a calendar item for the first registered user, the lowest Id in userMap. With no
		/// users registered, user stays null and the three-argument overload throws on user.Id.
		/// </summary>
		protected void QueueCalendarItem(SonoCalendar calendar, SonoTransaction wrapper)
		{
			UserConfig user = null;
			foreach (var config in userMap.Values)
			{
				user = config;
				break;
			}

			this.QueueCalendarItem(user, calendar, wrapper);
		}

		/// <summary>
		/// Wraps the serialized transaction in a work item for the given user and posts it to the
		/// engine. The calendar type selects Appointment or Task, and UpdateType selects the engine
		/// action. RegisterEngine must have run.
		/// </summary>
		protected void QueueCalendarItem(UserConfig user, SonoCalendar calendar, SonoTransaction wrapper)
		{
			LotusNotesMessageWorkItem workItem = new LotusNotesMessageWorkItem(this, user, calendar.CalendarType == CalendarType.Appointment ? LotusNotesMessageType.Appointment : LotusNotesMessageType.Task, user.Id, user.ExternalAccount, XmlSerializerHelper.SerializeObject<SonoTransaction>(wrapper), this.TranslateAction(calendar.UpdateType), false) { };
			Log(Logger.Level.Info, "QueueCalendarItem", "Queuing new item");
			engine.PostMessageWorkItem(workItem);
		}

		/// <summary>
		/// Same as the calendar overload, but type and action come from the recurrence, and the
		/// final constructor flag is true instead of false.
		/// </summary>
		protected void QueueCalendarItem(UserConfig user, SonoRecurrence recurrence, SonoTransaction wrapper)
		{
			LotusNotesMessageWorkItem workItem = new LotusNotesMessageWorkItem(this, user, recurrence.CalendarType == CalendarType.Appointment ? LotusNotesMessageType.Appointment : LotusNotesMessageType.Task, user.Id, user.ExternalAccount, XmlSerializerHelper.SerializeObject<SonoTransaction>(wrapper), this.TranslateAction(recurrence.UpdateType), true) { };
			Log(Logger.Level.Info, "QueueCalendarItem", "Queuing new item");
			engine.PostMessageWorkItem(workItem);
		}

		/// <summary>
		/// Maps Create, Update and Delete to Added, Modified and Removed; any other value becomes
		/// Added.
		/// </summary>
		protected MessageAction TranslateAction(UpdateType updateType)
		{
			switch (updateType)
			{
				case UpdateType.Create:
					return MessageAction.Added;
				case UpdateType.Update:
					return MessageAction.Modified;
				case UpdateType.Delete:
					return MessageAction.Removed;
				default:
					return MessageAction.Added;
			}
		}

		/// <summary>
		/// Polls the Transactions folder beside the executable every 2 seconds and never returns,
		/// so it needs a thread of its own. Each XML file is deserialized; Calendar transactions
		/// are queued for the first registered user, other types are dropped, and the file is
		/// deleted in either case. Any exception silently ends the current pass, leaving the
		/// failing file to be retried on the next pass.
		/// </summary>
		public void ScanForTransactions(object state)
		{
			String folderPath = Path.Combine(Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName), "Transactions");

			while (true)
			{
				try
				{
					// Directory.GetFiles returns a snapshot, so files added during a pass wait for
					// the next one.
					foreach (var file in new System.Collections.Generic.List<String>(Directory.GetFiles(folderPath, "*.xml")))
					{
						var wrapper = XmlSerializerHelper.DeserializeObject<SonoTransaction>(File.ReadAllText(file));

						switch (wrapper.TransactionType)
						{
							case TransactionType.Calendar:
								QueueCalendarItem(wrapper.Data.Calendar, wrapper);
								break;
						}
						File.Delete(file);
					}
				}
				catch (Exception)
				{
				}
				Thread.Sleep(2000);
			}
		}

		/// <summary>
		/// Starts accepting incoming transactions; RegisterSystemWideUser must have run, since it
		/// creates the server.
		/// </summary>
		public void SetupFinished()
		{
			this.transactionServer.Start();
		}

		/// <summary>
		/// Runs the full startup push synchronously with a non-null state, so there is no 8-second
		/// delay. Settings failures for servers with users and any user-list failure propagate to
		/// the caller.
		/// </summary>
		public void Start()
		{
			DoServletStartup(new object());
		}

		public void Stop()
		{
			//Nothing to do
		}
	}
}
