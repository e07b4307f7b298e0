/*
 * Converts between messages and persistent message identities built from 24-byte entry ids,
 * treating the first 20 bytes as shared with the folder and the last 4 as the message's own part.
 * Resolve reads a message's entry id with retries. It builds a MessageId from the full id, the
 * id's last 4 bytes, and the first 20 bytes of the folder id. ResolveDeleted and MakeId rebuild an
 * entry id by writing a 4-byte instance key over the last 4 bytes of the folder id, so they rely
 * on a message sharing its first 20 bytes with its folder. Failed checks are logged and return
 * null.
 */
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Connector.Exchange.Proxy;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.Proxy.Identification;
using LorvoNo.Connector.Exchange.Proxy.Messages;
using System;
using System.Threading;

namespace LorvoNo.Connector.Exchange.MessagingApi.Identification
{
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
    public class OutlookIdentifierResolver : IdentifierResolver, IIdentityResolver
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
    {
        /// <summary>
        /// Safely retrieve EntryId of Message. Retry on failure for 20 times with 1 second pauses.
        /// </summary>
        /// <example><code>Message::RetrieveEntryId</code></example>
        /// <param name="message"></param>
        /// <returns>Unique EntryId that identifies a Message.</returns>
        public EntryId SafeRetrieveEntryId(Message message)
        {
            // Up to 20 attempts with a one-second pause after each failure, so a failing message
            // blocks the caller for about 20 seconds before null is returned.
            for (int i = 0; i < 20; i++)
            {
                try
                {
                    return message.GetEntryId();
                }
                catch
                {
                    Logger.Log(
                        Logger.Level.Error,
                        "OutlookIdentifierResolver",
                        "RetrieveEntryId",
                        "Unable to retrieve entry id from message! (try: " + (i + 1) + ")\n"
                    );
                }
                Thread.Sleep(1000);
            }
            return null;
        }

        public IMessageId Resolve(IExchangeUserSession user, FolderType folderType, IExchangeMessage exchangeMessage)
        {
            Message message = ((Messages.MessagingApiMessage)exchangeMessage).Message;

            MessagingApiFolder folder = ((MessagingApiUserSession)user).GetFolder(folderType);

            // The folder is checked before the entry id is read, so a missing folder returns at
            // once without the retry delay.
            if (folder == null || folder.FolderId == null)
            {
                Logger.Log(Logger.Level.Error, "OutlookIdentifierResolver", "Folder of message is unavailable!");
                return null;
            }

            // The folder id is checked for null above, as in MakeId.
            EntryId entryId = SafeRetrieveEntryId(message);
            EntryId folderId = folder.FolderId;

            if (entryId == null)
            {
                Logger.Log(Logger.Level.Error, "OutlookIdentifierResolver", "Unable to retrieve EntryId of message!");
                return null;
            }

            // Only 24-byte ids are accepted, which guarantees the split below yields a 20-byte
            // part and a 4-byte part.
            if (entryId.Id.Length != 24)
            {
                Logger.Log(Logger.Level.Error, "OutlookIdentifierResolver", "EntryId key is an invalid Outlook id, of message: " + entryId);
                return null;
            }

            byte[][] entryIdElements = SpliceEntryId(entryId.Id);

            // Example: a 24-byte id splits into bytes 0 to 19 and bytes 20 to 23. The trailing 4
            // bytes become the instance part, and the folder contributes its own first 20 bytes.
            return new MessageId(entryId.Id, entryIdElements[1], SpliceEntryId(folderId.Id)[0]);
        }

        public IMessageId ResolveDeleted(IExchangeUserSession user, FolderType folderType, ExchangeId messageKey)
        {
            MessagingApiFolder folder = ((MessagingApiUserSession)user).GetFolder(folderType);

            if (folder == null || folder.FolderId == null)
            {
                Logger.Log(Logger.Level.Error, "OutlookIdentifierResolver", "Folder of message is unavailable!");
                return null;
            }

            // The stored id can be either a bare 4-byte instance key or a full 24-byte entry id.
            EntryId instanceKey = IdConverter.ToEntryId(messageKey);
            EntryId folderId = folder.FolderId;

            if (instanceKey == null)
            {
                Logger.Log(Logger.Level.Error, "OutlookIdentifierResolver", "Unable to retrieve InstanceKey of message!");
                return null;
            }

            if (instanceKey.Id.Length != 4)
            {
                if (instanceKey.Id.Length == 24)
                {
                    // For a 24-byte id, only its last 4 bytes are kept as the instance key.
                    instanceKey = new EntryId(SpliceEntryId(instanceKey.Id)[1]);
                }
                else
                {
                    Logger.Log(Logger.Level.Error, "OutlookIdentifierResolver", "Instance key of message is invalid!");
                    return null;
                }
            }

            // The folder id must be 24 bytes because the rebuilt id takes all of its bytes except
            // the last four.
            if (folderId.Id.Length != 24)
            {
                Logger.Log(Logger.Level.Error, "OutlookIdentifierResolver", "FolderId key is an invalid Outlook id, of message: " + instanceKey);
                return null;
            }

            // The entry id is rebuilt from the folder id rather than read from a message, since
            // the message no longer exists.
            return new MessageId(BuildEntryId(folderId.Id, instanceKey.Id), instanceKey.Id, SpliceEntryId(folderId.Id)[0]);
        }

        public ExchangeId MakeId(IExchangeUserSession user, FolderType folderType, IMessageId messageId)
        {
            MessagingApiFolder folder = ((MessagingApiUserSession)user).GetFolder(folderType);

            // The cast runs before any check, so an InstanceKey that is not a byte array throws
            // instead of being logged.
            byte[] key = (byte[])messageId.InstanceKey;

            if (folder == null || folder.FolderId == null)
            {
                Logger.Log(Logger.Level.Error, "OutlookIdentifierResolver", "Folder of message is unavailable: " + messageId.InstanceKey);
                return null;
            }

            // Only a 4-byte key fits the slot that BuildEntryId overwrites.
            if (key == null || key.Length != 4)
            {
                Logger.Log(Logger.Level.Error, "OutlookIdentifierResolver", "InstanceKey of messag is empty or invalid: " + messageId.InstanceKey);
                return null;
            }

            EntryId folderId = folder.FolderId;

            if (folderId.Id.Length != 24)
            {
                Logger.Log(Logger.Level.Error, "OutlookIdentifierResolver", "Folder length of outlook folder is invalid: " + folderId);
                return null;
            }

            // Example: a 24-byte folder id with instance key {a,b,c,d} gives a 24-byte id whose
            // first 20 bytes are the folder's and whose last four are a,b,c,d.
            return IdConverter.ToExchangeId(new EntryId(BuildEntryId(folderId.Id, key)));
        }

        /// <summary>
        /// Builds an EntryId from the folder id by replacing its last 4 bytes with the first 4 bytes of the instance key.
        /// </summary>
        /// <param name="folderId"></param>
        /// <param name="instanceKey"></param>
        /// <returns>A byte array of the folder id's length.</returns>
        protected byte[] BuildEntryId(byte[] folderId, byte[] instanceKey)
        {
            // The bytes are written in forward order, whereas ConvertEntryId in
            // AdviseSinkChangeNotifier writes them reversed. Both arrays need at least 4 bytes, or
            // the indexing throws.
            byte[] entryId = new byte[folderId.Length];

            Array.Copy(folderId, entryId, entryId.Length);

            entryId[entryId.Length - 4] = instanceKey[0];
            entryId[entryId.Length - 3] = instanceKey[1];
            entryId[entryId.Length - 2] = instanceKey[2];
            entryId[entryId.Length - 1] = instanceKey[3];

            return entryId;

        }

        /// <summary>
        /// Unpack EntryId of Message into Entry::ProviderUid and Entry::Instance.
        /// </summary>
        /// <param name="entryId"></param>
        /// <returns></returns>
        public static byte[][] SpliceEntryId(byte[] entryId)
        {
            // Example: 24 bytes gives {20 bytes, 4 bytes}. An id shorter than 20 bytes gives a
            // single part that copies the whole id.
            return Splice(entryId, 20);
        }
    }
}
