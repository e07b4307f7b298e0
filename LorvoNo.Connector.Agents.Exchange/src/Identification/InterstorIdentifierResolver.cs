/*
 * Identifies a message by its whole entry id. The string form of the id becomes the extended key,
 * and its last eight characters become the second part. MakeEntryId wraps the stored extended key
 * bytes back into an entry id. IsValid accepts only keys longer than four bytes.
 */
using System.Linq;
using LorvoNo.Connector.Exchange.Interface;
using System.Threading;

namespace LorvoNo.Connector.Agents.Exchange.Identification
{
    public class InterstorIdentifierResolver : IdentifierResolver
    {
        /// <summary>
        /// Makes up to 20 attempts with a one-second sleep after each failure, blocking the caller
        /// for up to about 20 seconds before returning null.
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
                    Logger.Log(Logger.Level.Fatal, "InterstorIdentifierResolver", "RetrieveEntryId", "Unable to retrieve entry id from message! (try: " + (1 + i).ToString() + ")\n");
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
                Logger.Log(Logger.Level.Fatal, "InterstorIdentifierResolver", "Unable to retrieve EntryId of message!");
                return null;
            }

            string extended = msgEntryId.ToString();

            // Substring requires the string form to have at least eight characters; otherwise it
            // throws ArgumentOutOfRangeException.
            return new MessageId(extended, extended.Substring(extended.Length - 8));
        }

        public override IMessageId ResolveDeleted(FolderSynchronizer folder, EntryId messageKey)
        {
            // Unlike Resolve, this method does no checks: messageKey must not be null, and its
            // string form must have at least eight characters.
            string extended = messageKey.ToString();

            return new MessageId(extended, extended.Substring(extended.Length - 8));
        }

        public override EntryId MakeEntryId(FolderSynchronizer folder, IMessageId messageId)
        {
            return new EntryId((byte[])messageId.ExtendedKey);
        }

        public override bool IsValid(FolderSynchronizer folder, EntryId messageKey)
        {
            return messageKey != null && messageKey.Id.Length > 4;
        }
    }
}
