/*
 * Finds changes in one folder by comparing messages modified since a stored timestamp with the
 * message ids already known for the folder type. Synchronize resolves each known message id into a
 * raw identifier through the session's resolver, then walks the modified messages in batches. A
 * modified message whose identifier is known is Modified, otherwise Added, and it is struck from
 * the known set. Identifiers left over are checked against the store and reported as Removed if
 * the message is deleted. All changes are collected before any callback fires, and the newest
 * modification time becomes the state that SaveState persists.
 */
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Connector.Exchange.Proxy;
using LorvoNo.Connector.Exchange.Proxy.ChangeSet;
using LorvoNo.Connector.Exchange.Proxy.Common;
using System;
using System.Collections.Generic;

using HashSetType = System.Collections.Generic.Dictionary<byte[], bool>;

namespace LorvoNo.Connector.Exchange.MessagingApi.ChangeSet
{
    /// <summary>
    /// This is the less faster, but far more maintainable synchronizer which lists all the messages modified after the last synchronization, and checks the remaining known identifiers for deletion.
    /// </summary>
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
    public class SequentialChangeSetProvider : IChangeSetProvider
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
    {

        private MessagingApiUserSession user;
        private EntryId folder;
        /// <summary>
        /// Newest LastModified seen by the last Synchronize; it holds the DateTime default until a
        /// run sets it.
        /// </summary>
        private DateTime state;
        private FolderType folderType;

        public SequentialChangeSetProvider(MessagingApiUserSession user, FolderType folderType, EntryId folder)
        {
            this.user = user;
            this.folder = folder;
            this.folderType = folderType;
        }

        /// <summary>
        /// Calling this before Synchronize writes the default DateTime.
        /// </summary>
        public void SaveState()
        {
            user.State.SetMessageLastModified(folderType, state);
        }

        public void Synchronize(ChangeSetChangedDelegate postback)
        {
            DateTime date = user.State.GetMessageLastModified(folderType);
            DateTime latest = date;
            IDictionary<IMessageId, bool> messageStates = user.State.GetMessageStates(folderType);
            // The comparer makes byte arrays match by content rather than by reference, so
            // identical identifiers from different arrays collide as intended.
            HashSetType all = new HashSetType(new ByteArrayComparer());

            foreach (IMessageId key in messageStates.Keys)
            {
                ExchangeId id = user.Session.Resolver.MakeId(user, folderType, key);
                // Ids the resolver cannot turn into an identifier are skipped. Those messages are
                // never deletion-checked, and they appear as Added if they are modified.
                if (id != null && id.Identifier != null)
                {
                    all[id.Identifier] = true;
                }
            }


            List<SequentialChangeSetMutation> changes = new List<SequentialChangeSetMutation>();

            foreach (MessageTableItem item in GetModified(date))
            {
                var mutation = new SequentialChangeSetMutation(folderType);
                mutation.MessageId = IdConverter.ToExchangeId(item.Id);
                
                // Remove returns true only for a known identifier. Removing it keeps a modified
                // message out of the deletion check below.
                if (all.Remove(item.Id.Id))
                {
                    mutation.Action = ChangeSetType.Modified;
                }
                else
                {
                    mutation.Action = ChangeSetType.Added;
                }

                changes.Add(mutation);

                // Example: a stored date of 10:00 with items modified at 10:05 and 10:03 leaves
                // latest at 10:05. With no modified items, latest stays at the stored date.
                if (item.LastModified.Ticks > latest.Ticks)
                {
                    latest = item.LastModified;
                }
            }

            // Only the in-memory value changes here; nothing is persisted until SaveState.
            state = latest;

            // What remains is every known message that did not show up as modified. Each one costs
            // a store lookup.
            foreach (byte[] key in all.Keys)
            {
                ExchangeId id = new ExchangeId(key);

                // A known message that still exists and was not modified produces no change.
                if (user.Store.IsMessageDeleted(folder, new EntryId(key)))
                {
                    SequentialChangeSetMutation mutation = new SequentialChangeSetMutation(folderType, id, ChangeSetType.Removed);
                    changes.Add(mutation);
                }
            }

            // Posting happens only after all lookups finish. An exception in the callback skips
            // the remaining mutations.
            foreach (SequentialChangeSetMutation mutation in changes)
            {
                postback(mutation);
            }
            changes.Clear();
        }

        /// <summary>
        /// Lazy: the store is queried only when enumeration starts. The using block disposes the
        /// iterator when enumeration ends or is abandoned.
        /// </summary>
        public IEnumerable<MessageTableItem> GetModified(DateTime afterDate)
        {
            using (MessageTableIterator iterator = user.Store.FindModifiedMessages(folder, afterDate))
            {
                // A null iterator gives an empty sequence.
                if (iterator == null)
                {
                    yield break;
                }

                int count = 0;

                do
                {

                    // Batches of up to 20 are read until an empty batch comes back, so each
                    // enumeration ends with one extra call that returns nothing.
                    MessageTableItem[] messageTableItems = iterator.NextMessageBatch(20);
                    count = messageTableItems.Length;

                    foreach (MessageTableItem messageTableItem in messageTableItems)
                    {
                        yield return messageTableItem;
                    }

                } while (count > 0);
            }
        }
    }
}
