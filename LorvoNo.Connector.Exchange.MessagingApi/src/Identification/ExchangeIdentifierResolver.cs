/*
 * Converts between messages and persistent message identities built from Exchange source keys.
 * Resolve reads a message's source key with retries, and ResolveDeleted takes the key from the
 * ExchangeId of a message that no longer exists. Both require a 22-byte source key and the
 * folder's normalized source key. Both build a MessageId from the full key, the key's bytes after
 * the first 16, and the folder key. MakeId goes the other way: it asks the store to turn the
 * folder source key and a stored 22-byte extended key into an entry id. Failed lookups and checks
 * are logged and return null.
 */
using LorvoNo.Connector.Exchange.Interface;
using LorvoNo.Connector.Exchange.Proxy;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.Proxy.Identification;
using LorvoNo.Connector.Exchange.Proxy.Messages;
using System;
using System.Linq;
using System.Threading;

namespace LorvoNo.Connector.Exchange.MessagingApi.Identification
{
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
    public class ExchangeIdentifierResolver : IdentifierResolver, IIdentityResolver
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
    {

        /// <summary>
        /// Makes up to 20 attempts with a one-second pause after each failure, including the last.
        /// A message that keeps failing holds the caller for about 20 seconds and then yields null.
        /// </summary>
        public EntryId GetSourceKey(Message message)
        {
            for (int i = 0; i < 20; i++)
            {
                try
                {
                    return message.GetSourceKey();
                }
                catch
                {
                    Logger.Log(Logger.Level.Error, "ExchangeIdentifierResolver", "GetSourceKey", "Unable to retrieve entry id from message! (try: " + (i + 1) + ")\n");
                }
                Thread.Sleep(1000);
            }
            return null;
        }

        /// <summary>
        /// EntryId-ben csak az adatbazis domain-en belul kolcsonosen egyertelmu azonositas talalhato, vagyis, ha megteveszt es mashova kerul (pl. messageToAnotherFolder, vagy regi DB-bol restore), akkor meghal a kod.
        /// Ezert mostantol mashonnan nyerjuk ki a letheto identifier elemeket.
        /// </summary>
        /// <param name="user"></param>
        /// <param name="folderType"></param>
        /// <param name="exchangeMessage"></param>
        /// <returns></returns>
        public IMessageId Resolve(IExchangeUserSession user, FolderType folderType, IExchangeMessage exchangeMessage)
        {
            // The casts require a MessagingApiMessage and a MessagingApiUserSession, or they
            // throw.
            Message message = ((Messages.MessagingApiMessage)exchangeMessage).Message;

            MessagingApiFolder folder = ((MessagingApiUserSession)user).GetFolder(folderType);

            // The source key is read before the folder key is checked, so the retry delay is paid
            // even when the folder key turns out to be missing.
            EntryId msKey = GetSourceKey(message);
            // A folder source key that is missing or not 22 bytes long has no normalized key.
            EntryId fsKey = folder == null ? null : folder.FolderSourceKeyNormalized;

            if (msKey == null)
            {
                Logger.Log(Logger.Level.Error, "ExchangeIdentifierResolver", "Unable to retrieve Source Key of message!");
                return null;
            }

            if (fsKey == null)
            {
                Logger.Log(Logger.Level.Error, "ExchangeIdentifierResolver", "Unable to retrieve Folder Source Key of message!");
                return null;
            }

            // Checking the length first guarantees the split below yields exactly two parts.
            if (msKey.Id.Length != 22)
            {
                Logger.Log(Logger.Level.Error, "ExchangeIdentifierResolver", "Source key is invalid of message: " + message.GetEntryId(false) + " key: " + msKey);
                return null;
            }

            // A 22-byte key splits into a 16-byte part and a 6-byte part; index 1 is the trailing
            // 6 bytes.
            byte[][] msKeyElements = SpliceSourceKey(msKey.Id);

            return new MessageId(msKey.Id, msKeyElements[1], fsKey.Id);
        }

        public IMessageId ResolveDeleted(IExchangeUserSession user, FolderType folderType, ExchangeId messageKey)
        {
            MessagingApiFolder folder = ((MessagingApiUserSession)user).GetFolder(folderType);

            // No message is opened here, so no retries happen; the key comes straight from the
            // stored id.
            EntryId msKey = IdConverter.ToEntryId(messageKey);
            // A folder source key that is missing or not 22 bytes long has no normalized key.
            EntryId fsKey = folder == null ? null : folder.FolderSourceKeyNormalized;

            if (msKey == null)
            {
                Logger.Log(Logger.Level.Error, "ExchangeIdentifierResolver", "Unable to retrieve Source Key of message!");
                return null;
            }

            if (fsKey == null)
            {
                Logger.Log(Logger.Level.Error, "ExchangeIdentifierResolver", "Unable to retrieve Folder Source Key of message!");
                return null;
            }

            if (msKey.Id.Length != 22)
            {
                Logger.Log(Logger.Level.Error, "ExchangeIdentifierResolver", "Source key is invalid of message: " + msKey);
                return null;
            }

            byte[][] msKeyElements = SpliceSourceKey(msKey.Id);

            // Built the same way as in Resolve, so the identity of a deleted message has the same
            // shape as that of a live one.
            return new MessageId(msKey.Id, msKeyElements[1], fsKey.Id);
        }

        /// <summary>
        /// Unlike the resolve methods, this uses the folder's raw FolderSourceKey rather than its
        /// normalized form.
        /// </summary>
        public ExchangeId MakeId(IExchangeUserSession user, FolderType folderType, IMessageId messageId)
        {
            MessagingApiUserSession session = (MessagingApiUserSession)user;

            MessagingApiFolder folder = session.GetFolder(folderType);

            if (folder == null || user == null || session.Store == null)
            {
                return null;
            }

            if (folder.FolderSourceKey == null)
            {
                Logger.Log(Logger.Level.Error, "ExchangeIdentifierResolver", "Unable to retrieve Folder Source Key of message!");
                return null;
            }

            // The cast requires ExtendedKey to be a byte array, or it throws before the checks
            // below.
            byte[] key = (byte[])messageId.ExtendedKey;

            // Only a 22-byte key is passed on; anything else is rejected before the store is
            // asked.
            if (key == null || key.Length != 22)
            {
                Logger.Log(Logger.Level.Error, "ExchangeIdentifierResolver", "Extended key of message is empty or invalid: " + messageId.ExtendedKey);
                return null;
            }

            EntryId evaluated = null;

            try
            {
                // Store exceptions are logged and turned into a null result, so this method
                // returns null rather than throwing for conversion failures.
                evaluated = session.Store.ConvertSourceKeyToEntryId(folder.FolderSourceKey, new EntryId((byte[])messageId.ExtendedKey));
            }
            catch (Exception ex)
            {
                Logger.Log(Logger.Level.Error, "ExchangeIdentifierResolver", "ConvertSourceKeyToEntryId() failure: " + ex.Message);
                Logger.Log(Logger.Level.Debug, "ExchangeIdentifierResolver", "Stacktrace: " + ex.StackTrace);
            }

            if (evaluated == null)
            {
                Logger.Log(Logger.Level.Error, "ExchangeIdentifierResolver", "Unable to convert extended source key of message to long-term entry id via ExchangeManageStore API: " + messageId.ExtendedKey);
                return null;
            }

            return IdConverter.ToExchangeId(evaluated);
        }

        /// <summary>
        /// Splits the source key into its first 16 bytes and the remaining bytes.
        /// </summary>
        /// <param name="sourceKey"></param>
        /// <returns></returns>
        public static byte[][] SpliceSourceKey(byte[] sourceKey)
        {
            // Example: a 22-byte key gives {16 bytes, 6 bytes}. A key shorter than 16 bytes gives
            // a single part that copies the whole key.
            return Splice(sourceKey, 16);
        }

        /// <summary>
        /// Takes the first 16 bytes of the folder key and the first 6 of the other key into a new
        /// 22-byte key, so it undoes SpliceSourceKey when the first 16 bytes match. Shorter inputs
        /// make Array.Copy throw.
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
