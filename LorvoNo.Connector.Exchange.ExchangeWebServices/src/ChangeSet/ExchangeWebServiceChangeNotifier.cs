/*
 * Turns pull-subscription events on one well-known mailbox folder into this object's TableChanged
 * event. Initialize resolves the folder id, builds a PullSubscriptionHandler for create, modify,
 * delete, move and copy events, hooks its Changed event and registers it with the session's
 * subscription manager; Dispose releases the handler.
 */
using System;
using LorvoNo.Connector.Exchange.Proxy.ChangeSet;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.ExchangeWebServices.Common;
using LorvoNo.Connector.Exchange.ExchangeWebServices.Subscriptions;
using EWS = Microsoft.Exchange.WebServices.Data;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices.ChangeSet
{
	public class ExchangeWebServiceChangeNotifier : IChangeNotifier, IDisposable
	{
		private ExchangeWebServiceUserSession _user;
		private FolderType _folder;
		private SubscriptionHandler _handler;

		public event System.EventHandler TableChanged;
		public event System.EventHandler<ChangeSetEventArgs> ItemChanged;

		public ExchangeWebServiceChangeNotifier(ExchangeWebServiceUserSession user, FolderType folder)
		{
			_user = user;
			_folder = folder;
		}

		/// <summary>
		/// Subscribes to the folder's item events; the pump then raises TableChanged.
		/// </summary>
		public void Initialize()
		{
			var folderId = FolderHelper.GetWellKnownFolderName(_user.Service, _folder);
			// Without delegation the subscription impersonates the account by SMTP address; with
			// delegation no impersonated id is passed, and FolderHelper puts the delegate mailbox
			// into the folder id instead.
			var impersonator = _user.UseDelegation ? null : new EWS.ImpersonatedUserId(EWS.ConnectingIdType.SmtpAddress, _user.AccountName);

			_handler = new PullSubscriptionHandler(_user.Service, folderId,
				new[] { EWS.EventType.Created, EWS.EventType.Modified, EWS.EventType.Deleted, EWS.EventType.Moved, EWS.EventType.Copied },
				impersonator);
			// Hooked before registration so the handler already forwards to this notifier once the
			// manager holds it.
			_handler.Changed += HandleTableChanged;
			_user.Session.SubscriptionManager.Register(_handler);
		}

		private void HandleTableChanged(object sender, System.EventArgs e)
		{
			// The event field is null when nobody has subscribed, so raising it unchecked would
			// throw.
			if (TableChanged != null) {
				TableChanged(this, e);
			}
		}

		public void Dispose()
		{
			// Clearing the field makes a second Dispose call a no-op.
			if (_handler != null) {
				_handler.Dispose();
				_handler = null;
			}
		}
	}
}
