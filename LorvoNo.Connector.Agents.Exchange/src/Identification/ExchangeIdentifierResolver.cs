/*
 * Maps Exchange messages to message ids built from their 22-byte source keys, and maps those ids
 * back to long-term entry ids. Resolve reads the source key from a live message, with retries;
 * ResolveDeleted uses a key the caller already has. Both require the folder's source key and a
 * 22-byte message key, and both split that key into a 16-byte part and a 6-byte part. MakeEntryId
 * reverses the mapping by asking the store to convert the folder source key and the stored 22-byte
 * key. Every failure path returns null, and most are logged.
 */
using System;
using System.Linq;
using LorvoNo.Connector.Exchange.Interface;
using System.Threading;

namespace LorvoNo.Connector.Agents.Exchange.Identification
{
    public class ExchangeIdentifierResolver : IdentifierResolver
    {
        /// <summary>
        /// Makes up to 20 attempts and sleeps one second after each failure, including the last
        /// one, so the caller can block for about 20 seconds before getting null.
        /// </summary>
        public EntryId GetSourceKey(Message message)
        {
            for (int i = 0; i < 20; ++i)
            {
                try
                {
                    return message.GetSourceKey();
                }
                catch
                {
                    Logger.Log(Logger.Level.Fatal, "ExchangeIdentifierResolver", "GetSourceKey", "Unable to retrieve entry id from message! (try: " + (1 + i).ToString() + ")\n");
                }

                Thread.Sleep(1000);
            }

            return null;
        }

        public override IMessageId Resolve(FolderSynchronizer folder, Message message)
        {
            EntryId msgSourceKey = GetSourceKey(message);
            EntryId folderSourceKey = folder.FolderSourceKey;

            if (msgSourceKey == null)
            {
                Logger.Log(Logger.Level.Fatal, "ExchangeIdentifierResolver", "Unable to retrieve Source Key of message!");
                return null;
            }
            else if (folderSourceKey == null)
            {
                Logger.Log(Logger.Level.Fatal, "ExchangeIdentifierResolver", "Unable to retrieve Folder Source Key of message!");
                return null;
            }
            else if (msgSourceKey.Id.Length != 22)
            {
                Logger.Log(Logger.Level.Fatal, "ExchangeIdentifierResolver", "Source key is invalid of message: " + message.GetEntryId(false) + " key: " + msgSourceKey);
                return null;
            }

            byte[][] splicedId = SpliceSourceKey(msgSourceKey.Id);

            // For a 22-byte key, bytes 0 to 15 form the first part and bytes 16 to 21 the second;
            // the whole key becomes the extended key and the 6-byte tail the second MessageId
            // value.
            return new MessageId(msgSourceKey.Id, splicedId[1], folder.FolderSourceKeyNormalized);
        }

        public override IMessageId ResolveDeleted(FolderSynchronizer folder, EntryId messageKey)
        {
            EntryId msgSourceKey = messageKey;
            EntryId folderSourceKey = folder.FolderSourceKey;

            if (msgSourceKey == null)
            {
                Logger.Log(Logger.Level.Fatal, "ExchangeIdentifierResolver", "Unable to retrieve Source Key of message!");
                return null;
            }
            else if (folderSourceKey == null)
            {
                Logger.Log(Logger.Level.Fatal, "ExchangeIdentifierResolver", "Unable to retrieve Folder Source Key of message!");
                return null;
            }
            else if (msgSourceKey.Id.Length != 22)
            {
                Logger.Log(Logger.Level.Fatal, "ExchangeIdentifierResolver", "Source key is invalid of message: " + msgSourceKey);
                return null;
            }

            byte[][] splicedId = SpliceSourceKey(msgSourceKey.Id);

            return new MessageId(msgSourceKey.Id, splicedId[1], folder.FolderSourceKeyNormalized);
        }

        public override EntryId MakeEntryId(FolderSynchronizer folder, IMessageId messageId)
        {
            // A missing folder, user or store returns null without logging, unlike the checks
            // after it.
            if (folder == null || folder.User == null || folder.User.Store == null)
                return null;

            if (folder.FolderSourceKey == null)
            {
                Logger.Log(Logger.Level.Fatal, "ExchangeIdentifierResolver", "Unable to retrieve Folder Source Key of message!");
                return null;
            }

            // The cast throws InvalidCastException if ExtendedKey holds anything other than a byte
            // array; the length must then be exactly 22.
            byte[] extendedKey = (byte[])messageId.ExtendedKey;

            if (extendedKey == null || extendedKey.Length != 22)
            {
                Logger.Log(Logger.Level.Fatal, "ExchangeIdentifierResolver", "Extended key of message is empty or invalid: " + messageId.ExtendedKey);
                return null;
            }

            EntryId eidLongTerm = null;

            try
            {
                // Conversion errors are logged and leave the result null, so this method returns
                // null instead of throwing.
                eidLongTerm = folder.User.Store.ConvertSourceKeyToEntryId(folder.FolderSourceKey, new EntryId((byte[])messageId.ExtendedKey));

            }
            catch (Exception e)
            {
                Logger.Log(Logger.Level.Fatal, "ExchangeIdentifierResolver", "ConvertSourceKeyToEntryId() failure: " + e.Message);
                Logger.Log(Logger.Level.Warning, "ExchangeIdentifierResolver", "Stacktrace: " + e.StackTrace);
            }

            if (eidLongTerm == null)
            {
                Logger.Log(Logger.Level.Fatal, "ExchangeIdentifierResolver", "Unable to convert extended source key of message to long-term entry id via ExchangeManageStore API: " + messageId.ExtendedKey);
                return null;
            }

            return eidLongTerm;
        }

        /// <summary>
        /// Splits at offset 16: a 22-byte source key yields 16 bytes and 6 bytes.
        /// </summary>
        public static byte[][] SpliceSourceKey(byte[] sourceKey)
        {
            return IdentifierResolver.Splice(sourceKey, 16);
        }

        /// <summary>
        /// Builds 22 bytes from the first 16 bytes of folderSourceKey and the first 6 bytes of
        /// sourceKey; Array.Copy throws ArgumentException if either input is shorter than that.
        /// </summary>
        public static byte[] CombineSourceKey(byte[] folderSourceKey, byte[] sourceKey)
        {
            byte[] key = new byte[22];

            Array.Copy(folderSourceKey, key, 16);
            Array.Copy(sourceKey, 0, key, 16, 6);

            return key;
        }
    }
}
