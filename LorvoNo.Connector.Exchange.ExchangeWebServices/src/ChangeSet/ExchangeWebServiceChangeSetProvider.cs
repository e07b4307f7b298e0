/*
 * Runs incremental SyncFolderItems over one well-known folder and reports each item change through
 * a callback, keeping the opaque sync state as ASCII bytes in the user's per-folder state store.
 * Synchronize applies a back-off shared by every instance through static fields, reloads the
 * stored state, rebuilds all-zero state from the server, then pages 100 changes at a time until
 * none remain before posting them. Server errors either rebuild the state, add a shared delay with
 * one retry, or end the run. Synchronize changes _state only in memory; writing it back takes a
 * separate SaveState call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Text;
using LorvoNo.Connector.Exchange.Proxy.ChangeSet;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.ExchangeWebServices.Common;
using EWS = Microsoft.Exchange.WebServices.Data;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices.ChangeSet
{
	public class ExchangeWebServiceChangeSetProvider : IChangeSetProvider
	{
		private ExchangeWebServiceUserSession _user;
		private FolderType _folder;
		/// <summary>
		/// Null means no state, and SyncFolderItems is then sent an empty string, which returns
		/// every item in the folder.
		/// </summary>
		private byte[] _state;
		/// <summary>
		/// Seeded from a new GUID so providers created together do not draw the same jitter delays.
		/// </summary>
		private Random _random = new Random(Guid.NewGuid().GetHashCode());

		public ExchangeWebServiceChangeSetProvider(ExchangeWebServiceUserSession user, FolderType folder)
		{
			_user = user;
			_folder = folder;
		}

		public void LoadState()
		{
			try {
				_state = _user.State.GetFolderChangeSetState(_folder);
			}
			catch (Exception e) {
				Logger.Log(Logger.Level.Debug, GetType().Name, "Unable to load synchronizer state: " + e);
				// A failed load falls back to a full sync rather than stopping the run.
				_state = null;
			}
		}

		public void SaveState()
		{
			try {
				// A null state is not written, so the stored value stays as it was.
				if (_state != null) {
					_user.State.SetFolderChangeSetState(_folder, _state);
				}
				else {
					Logger.Log(Logger.Level.Debug, GetType().Name, "Empty synchronisation state for folder: " + _folder.ToString());
				}
			}
			catch (Exception e) {
				Logger.Log(Logger.Level.Debug, GetType().Name, "Unable to save synchronizer state: " + e);
			}
		}

		private void CheckCorruptedState()
		{
			if (_state != null && _state.Any()) {
				//If we find _state zero'd we need to re-initialize the state against exchange, as otherwise calls will throw and lose changes
				if (_state.All(c => c == 0)) {
					Logger.Log(Logger.Level.Warning, GetType().Name, "ICS state seems to be corrupted. Journalling filesystem has overwritten the state with zeros. Resetting.");
					_state = null;
					// On failure ResyncServerState returns null, leaving _state null so
					// Synchronize starts from an empty state.
					var state = ResyncServerState();
					if (!String.IsNullOrWhiteSpace(state)) {
						_state = Encoding.ASCII.GetBytes(state);
					}
				}
			}
		}

		/// <summary>
		/// Pages through the whole folder only to reach its current SyncState, discarding the
		/// changes and counting them for the log; returns null on any failure.
		/// </summary>
		private string ResyncServerState()
		{
			string newState = null;
			EWS.ChangeCollection<EWS.ItemChange> changeCollection;
			int itemCount = 0;
			try {
				do {
					changeCollection = _user.Service.DoOnce(service => service.SyncFolderItems(FolderHelper.GetWellKnownFolderName(_user.Service, _folder),
					                                                                         EWS.PropertySet.IdOnly,
					                                                                         null,
					                                                                         100,
					                                                                         EWS.SyncFolderItemsScope.NormalItems,
					                                                                         newState ?? String.Empty));
					newState = changeCollection.SyncState;
					itemCount += changeCollection.Count;
				} while (changeCollection.MoreChangesAvailable);
				Logger.Log(Logger.Level.Debug, "Sync state reset, number of items in folder: " + itemCount);
				return newState;
			}
			catch (Exception e) {
				Logger.Log(Logger.Level.Warning, "Unable to reset ICS state: " + e);
			}
			return null;
		}

		/// <summary>
		/// Static, so one back-off gate is shared by all providers in the process; signalled means
		/// no back-off is running.
		/// </summary>
		static ManualResetEvent _backOffEvent = new ManualResetEvent(true);
		/// <summary>
		/// Also shared; any error stamped here slows every provider for the next three minutes.
		/// </summary>
		static DateTime _lastInternalServerError = DateTime.MinValue;

		public void Synchronize(ChangeSetChangedDelegate postback)
		{
			// Checked without blocking; if back-off is active, wait up to 30 seconds and then
			// force the gate open so it cannot block for good, and sleep 0 to 8 seconds so waiting
			// threads do not all resume at once.
			if (!_backOffEvent.WaitOne(0)) {
				Logger.Log(Logger.Level.Debug, GetType().Name, "Synchronize", "Backing off ... waiting for go-ahead");
				if (!_backOffEvent.WaitOne(TimeSpan.FromSeconds(30))) {
					_backOffEvent.Set();
					Logger.Log(Logger.Level.Debug, GetType().Name, "Synchronize", "Resetting back-off state.");
				}
				Thread.Sleep(TimeSpan.FromSeconds(_random.NextDouble() * 8));
			}
			else if ((DateTime.UtcNow - _lastInternalServerError).TotalMinutes < 3) {
				// For example a random 0.5 gives 0.5 + 1 = 1.5 seconds; the range is 0.5 to 2.5.
				var delay = TimeSpan.FromSeconds(0.5 + _random.NextDouble() * 2);
				Logger.Log(Logger.Level.Debug, GetType().Name, "Synchronize", "Preventive back-off delay: " + delay);
				Thread.Sleep(delay);
			}

			// Reloaded on every run, so a _state left by an earlier run is reused only if
			// SaveState stored it.
			LoadState();
			CheckCorruptedState();

			Logger.Log(Logger.Level.Debug, GetType().Name, "Synchronize", "Running SyncFolderItems call");
			string state = null;
			if (_state != null) {
				try {
					state = Encoding.ASCII.GetString(_state);
				}
				catch (Exception e) {
					Logger.Log(Logger.Level.Debug, GetType().Name, "Unable to decode synchronizer state: " + e);
				}
			}
			try {

				var changes = new List<EWS.ItemChange>();
				EWS.ChangeCollection<EWS.ItemChange> changeCollection;
				// Each page starts from the previous page's state, and nothing is posted until all
				// pages are gathered, so a run that returns early posts nothing and leaves _state
				// as loaded.
				do {
					changeCollection = _user.Service.DoOnce(service => service.SyncFolderItems(FolderHelper.GetWellKnownFolderName(_user.Service, _folder),
																							   EWS.PropertySet.IdOnly,
																							   null,
																							   100,
																							   EWS.SyncFolderItemsScope.NormalItems,
																							   state ?? String.Empty));
					changes.AddRange(changeCollection);
					state = changeCollection.SyncState;
					if (changeCollection.MoreChangesAvailable) {
						Logger.Log(Logger.Level.Debug, GetType().Name, "More items available: " + changeCollection.MoreChangesAvailable + " items: " + changes.Count);
					}
				} while (changeCollection.MoreChangesAvailable);
				
				if (changes != null) {
					foreach (var change in changes) {
						// TranslateChangeType throws on an unmapped type; the catch-all then ends
						// the run after some changes were posted but before _state advances, so
						// those are posted again next run.
						postback(new ChangeSetItem(_folder, IdConverter.ToExchangeId(change.ItemId), TranslateChangeType(change.ChangeType)));
					}
				}
			}
			catch (EWS.ServiceRequestException sre) {
				Logger.Log(Logger.Level.Debug, GetType().Name, String.Format("Client side request error received for user {0}/{1}: {2}", _user.AccountName, _folder, sre.Message));
				// Sleeps 2 to 12 seconds and returns with _state unchanged.
				Thread.Sleep(TimeSpan.FromSeconds(2 + _random.NextDouble() * 10));
				return; //We can't carry on with this run, so stop here.
			}
			catch (EWS.ServiceResponseException sre) {
				//Log any failures
				if (sre.Response.ErrorCode == EWS.ServiceError.ErrorSyncStateInvalid) {
					//The server no longer accepts the state, so re-initialize it now.
					Logger.Log(Logger.Level.Info, GetType().Name, "Server side ICS state invalid, resetting");
					// The rebuilt state falls through to become _state; changes made since the
					// rejected state are not posted in this run.
					state = ResyncServerState();
				}
				else if (sre.Response.ErrorCode == EWS.ServiceError.ErrorBackgroundItemFetchLimitHit || sre.Response.ErrorCode == EWS.ServiceError.ErrorInternalServerError || sre.Response.ErrorCode == EWS.ServiceError.ErrorInternalServerTransientError) {
					// These codes are treated as server load and start the three-minute preventive
					// delay for all providers.
					_lastInternalServerError = DateTime.UtcNow;
					// Only the thread that finds the gate open closes it and sleeps 5 to 25
					// seconds; others that arrive meanwhile just log, and new runs wait at the
					// gate.
					if (_backOffEvent.WaitOne(0)) {
						_backOffEvent.Reset();

						var delay = TimeSpan.FromSeconds(5 + _random.NextDouble() * 20);
						Logger.Log(Logger.Level.Info, GetType().Name, String.Format("Internal server error ({3}) received for user {0}/{1}, mitigating by adding a temporary processing delay ({2})", _user.AccountName, _folder, delay, sre.Response.ErrorCode));
						Thread.Sleep(delay);

						_backOffEvent.Set();
					}
					else {
						Logger.Log(Logger.Level.Info, GetType().Name, String.Format("Internal server error ({2}) received for user {0}/{1}, temporary processing delay is active", _user.AccountName, _folder, sre.Response.ErrorCode));
					}

					// The caller frame is Synchronize only inside the retry, so a second error
					// there does not recurse again; after the retry this call still falls through
					// and writes its own state.
					if (new System.Diagnostics.StackFrame(1).GetMethod() != System.Reflection.MethodBase.GetCurrentMethod()) { //Re-try once only
						Logger.Log(Logger.Level.Debug, GetType().Name, "Retrying ICS after internal server error");
						Synchronize(postback);
					}
				}
				else {
					Logger.Log(Logger.Level.Warning, "Unable to complete ICS run " + sre.Response.ErrorCode + " (ServiceResponseException): " + sre);
					return;
				}
			}
			catch (Exception e) {
				Logger.Log(Logger.Level.Warning, "Unable to complete ICS run: " + e);
				return;
			}

			//Only set the value if there was one.
			if (!String.IsNullOrEmpty(state)) {
				_state = Encoding.ASCII.GetBytes(state);
			}
			else {
				Logger.Log(Logger.Level.Debug, GetType().Name, "Synchronize", "Synchronizate state is empty.");
			}
			Logger.Log(Logger.Level.Debug, GetType().Name, "Synchronize", "Ended SyncFolderItems call");
		}

		/// <summary>
		/// ReadFlagChange and Update both become Modified; any other type throws ArgumentException.
		/// </summary>
		private ChangeSetType TranslateChangeType(EWS.ChangeType type)
		{
			switch (type) {
				case EWS.ChangeType.Create:
					return ChangeSetType.Added;
				case EWS.ChangeType.ReadFlagChange:
					return ChangeSetType.Modified;
				case EWS.ChangeType.Update:
					return ChangeSetType.Modified;
				case EWS.ChangeType.Delete:
					return ChangeSetType.Removed;
				default:
					throw new ArgumentException("Unknown change type: " + type, "type");
			}
		}
	}
}
