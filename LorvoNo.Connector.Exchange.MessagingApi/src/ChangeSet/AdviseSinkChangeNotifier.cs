/*
 * Forwards change events from an advise sink handle to IChangeNotifier subscribers for one folder
 * of one user session. The constructor stores the session, handle and folder and subscribes to the
 * handle at once, so events can fire before a caller has attached its own handlers. For an Emslmsu
 * provider each event becomes a bare TableChanged signal. For any other provider it becomes an
 * ItemChanged carrying a ChangeSetItem with a rebuilt entry id and a translated change type.
 * Dispose detaches from the handle and disposes it.
 */
using System;
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Connector.Exchange.Proxy.ChangeSet;
using LorvoNo.Connector.Exchange.Proxy.Common;

namespace LorvoNo.Connector.Exchange.MessagingApi.ChangeSet
{
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
    public class AdviseSinkChangeNotifier : IChangeNotifier, IDisposable
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
    {

        /// <summary>
        /// Carries no item identity, so a subscriber learns only that something in the folder
        /// changed.
        /// </summary>
        public event EventHandler TableChanged;
        public event EventHandler<ChangeSetEventArgs> ItemChanged;

        protected MessagingApiUserSession _user;
        protected AdviseSinkHandle _handle;
        protected MessagingApiFolder _folder;

        public AdviseSinkChangeNotifier(MessagingApiUserSession user, AdviseSinkHandle handle, MessagingApiFolder folder)
        {
            _user = user;
            _handle = handle;
            _folder = folder;
            // The handle is subscribed here, so a null handle makes construction throw.
            Initialize();
        }

        private void Initialize()
        {
            _handle.Changed += Handle_Changed;
        }

        private void Handle_Changed(AdviseSinkHandle handle, EntryId entry, EventType type)
        {
            // The folder is read before any branch, so it must be non-null for every event.
            Logger.Log(Logger.Level.Debug, "AdviseSink", "Changed event for user: " + _user + " on folder: " + _folder.FolderType + " entry: " + entry.ToString());

            // The cast requires the session to be a MessagingApiSession. Because Emslmsu is
            // handled here, the Emslmsu check inside ConvertEntryId is never reached from this
            // path.
            if (((MessagingApiSession)_user.Session).ProviderType == ProviderType.Emslmsu)
            {
                // With no subscribers the event is dropped.
                if (TableChanged != null)
                {
                    TableChanged(this, new EventArgs());
                }
            }
            else if (ItemChanged != null)
            {
                // Reached only for providers other than Emslmsu that have at least one ItemChanged
                // subscriber. The entry id passes through ConvertEntryId before it becomes an
                // ExchangeId.
                ItemChanged(
                    this,
                    new ChangeSetEventArgs()
                    {
                        Change = new ChangeSetItem(
                            _folder.FolderType,
                            IdConverter.ToExchangeId(ConvertEntryId(entry)),
                            TranslateEventType(type)
                        )
                    }
                );
            }
        }

        /// <summary>
        /// Create maps to Added and Delete to Removed; every other event type is reported as
        /// Modified.
        /// </summary>
        protected ChangeSetType TranslateEventType(EventType type)
        {
            switch (type)
            {
                case EventType.Create:
                    return ChangeSetType.Added;
                case EventType.Delete:
                    return ChangeSetType.Removed;
                default:
                    return ChangeSetType.Modified;
            }
        }

        /// <summary>
        /// Only store-type ids are rebuilt; every other id, and every id under Emslmsu, is returned
        /// unchanged.
        /// </summary>
        protected EntryId ConvertEntryId(EntryId id)
        {
            if (((MessagingApiSession)_user.Session).ProviderType == ProviderType.Emslmsu)
            {
                return id;
            }

            EntryIdType type = id.Type;

            if (type == EntryIdType.Store)
            {
                // The folder id is copied so that the folder's own EntryId is not changed. Both
                // the folder id and the incoming id need at least 4 bytes, or the indexing throws.
                byte[] updated = new byte[_folder.FolderId.Id.Length];
                Array.Copy(_folder.FolderId.Id, updated, updated.Length);

                // The first four incoming bytes are written in reverse: id bytes {a,b,c,d} become
                // the last four bytes d,c,b,a. BuildEntryId in OutlookIdentifierResolver keeps the
                // forward order.
                updated[updated.Length - 4] = id.Id[3];
                updated[updated.Length - 3] = id.Id[2];
                updated[updated.Length - 2] = id.Id[1];
                updated[updated.Length - 1] = id.Id[0];

                return new EntryId(updated);
            }
            else
            {
                return id;
            }
        }

        /// <summary>
        /// Can be called more than once; after the first call the handle is null and later calls do
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (_handle != null)
            {
                // Detaches before disposing, so the disposed handle no longer holds a reference to
                // this notifier.
                _handle.Changed -= new AdviseSinkHandle.AdviseSinkEventDelegate(Handle_Changed);
                _handle.Dispose();
                _handle = null;
            }
        }
    }
}
