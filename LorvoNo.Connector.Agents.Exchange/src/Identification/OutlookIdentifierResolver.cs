/*
 * Treats an Outlook entry id as 24 bytes, where the first 20 identify the parent folder and the
 * last 4 are the message instance key. Resolve splits a live message's id at byte 20.
 * ResolveDeleted accepts either a 4-byte instance key or a full 24-byte id and rebuilds the full
 * id from the folder's id. MakeEntryId does the same from a stored instance key. Length checks
 * guard each path; failures are logged and return null.
 */
using System;
using System.Linq;
using LorvoNo.Connector.Exchange.Interface;
using System.Threading;

namespace LorvoNo.Connector.Agents.Exchange.Identification
{
    public class OutlookIdentifierResolver : IdentifierResolver
    {
        /// <summary>
        /// Makes up to 20 attempts with a one-second sleep after each failure, so it can block for
        /// about 20 seconds before returning null.
        /// </summary>
        public EntryId SafeRetrieveEntryId( Message message )
        {
            for (int i = 0; i < 20; ++i)
            {
                try
                {
                    return message.GetEntryId();
                }
                catch
                {
                    Logger.Log(Logger.Level.Fatal, "OutlookIdentifierResolver", "RetrieveEntryId", "Unable to retrieve entry id from message! (try: " + (1 + i).ToString() + ")\n");
                }

                Thread.Sleep(1000);
            }

            return null;
        }

        public override IMessageId Resolve(FolderSynchronizer folder, Message message)
        {
            EntryId msgEntryId = SafeRetrieveEntryId(message);
            EntryId folderEntryId = folder.Folder;

            if (msgEntryId == null)
            {
                Logger.Log(Logger.Level.Fatal, "OutlookIdentifierResolver", "Unable to retrieve EntryId of message!");
                return null;
            }
            else if (msgEntryId.Id.Length != 24)
            {
                Logger.Log(Logger.Level.Fatal, "OutlookIdentifierResolver", "EntryId key is an invalid Outlook id, of message: " + msgEntryId);
                return null;
            }

            byte[][] splicedId = SpliceEntryId(msgEntryId.Id);

            // From a 24-byte id, bytes 20 to 23 become the instance key, and the folder id's first
            // 20 bytes become the folder part.
            return new MessageId(msgEntryId.Id, splicedId[1], SpliceEntryId(folderEntryId.Id)[0]);
        }

        public override IMessageId ResolveDeleted(FolderSynchronizer folder, EntryId messageKey)
        {
            EntryId msgEntryId = messageKey;
            EntryId folderEntryId = folder.Folder;

            if (msgEntryId == null)
            {
                Logger.Log(Logger.Level.Fatal, "OutlookIdentifierResolver", "Unable to retrieve InstanceKey of message!");
                return null;
            }
            else if (msgEntryId.Id.Length != 4)
            {
                // A full 24-byte entry id is reduced to its last four bytes, so both accepted
                // forms go on as a 4-byte instance key.
                if (msgEntryId.Id.Length == 24)
                {
                    msgEntryId = new EntryId(SpliceEntryId(msgEntryId.Id)[1]);
                }
                else
                {
                    Logger.Log(Logger.Level.Fatal, "OutlookIdentifierResolver", "Instance key of message is invalid!");
                    return null;
                }
            }

            if (folderEntryId.Id.Length != 24)
            {
                Logger.Log(Logger.Level.Fatal, "OutlookIdentifierResolver", "FolderId key is an invalid Outlook id, of message: " + msgEntryId);
                return null;
            }

            // The first value is the full 24-byte entry id rebuilt from the folder id and the
            // instance key.
            return new MessageId(this.BuildEntryId(folderEntryId.Id, msgEntryId.Id), msgEntryId.Id, SpliceEntryId(folderEntryId.Id)[0]);
        }

        /// <summary>
        /// Checks run in order: folder present, instance key exactly 4 bytes, folder id exactly 24
        /// bytes. The first check that fails decides which message is logged.
        /// </summary>
        public override EntryId MakeEntryId(FolderSynchronizer folder, IMessageId messageId)
        {
            byte[] instanceKey = (byte[])messageId.InstanceKey;

            if (folder == null || folder.Folder == null)
            {
                Logger.Log(Logger.Level.Fatal, "OutlookIdentifierResolver", "Folder of message is unavailable: " + messageId.InstanceKey);
                return null;
            }
            else if (instanceKey == null || instanceKey.Length != 4)
            {
                Logger.Log(Logger.Level.Fatal, "OutlookIdentifierResolver", "InstanceKey of messag is empty or invalid: " + messageId.InstanceKey);
                return null;
            }
            else if (folder.Folder.Id.Length != 24)
            {
                Logger.Log(Logger.Level.Fatal, "OutlookIdentifierResolver", "Folder length of outlook folder is invalid: " + folder.Folder);
                return null;
            }

            return new EntryId(this.BuildEntryId(folder.Folder.Id, instanceKey));
        }

        /// <summary>
        /// The result has the same length as folderId, with its last four bytes replaced; both
        /// inputs need at least four bytes, or the indexing throws.
        /// </summary>
        protected byte[] BuildEntryId(byte[] folderId, byte[] instanceKey)
        {
            byte[] entryId = new byte[folderId.Length];

            Array.Copy(folderId, entryId, entryId.Length);

            /* Replace the trailing four bytes of the folder entry id with the message instance key:
             * 
             * i.e. 00 00 00 00 00 79 4c 7c 50 3b 05 66 ff 96 0a 69 3b 85 00 00 XX XX XX XX 
             *                      [------- parent folder identifier ----------][- message instance key -]
             */

            entryId[entryId.Length - 4] = instanceKey[0];
            entryId[entryId.Length - 3] = instanceKey[1];
            entryId[entryId.Length - 2] = instanceKey[2];
            entryId[entryId.Length - 1] = instanceKey[3];

            return entryId;
        }

        /// <summary>
        /// Splits at offset 20: a 24-byte entry id yields a 20-byte folder part and a 4-byte
        /// instance key.
        /// </summary>
        public static byte[][] SpliceEntryId(byte[] entryId)
        {
            return IdentifierResolver.Splice(entryId, 20);
        }
    }
}
