/*
 * Shared helpers that move identifiers between the proxy's EntryId and the interface's ExchangeId,
 * plus the folder record that each user session keeps.
 */
namespace LorvoNo.Connector.Exchange.MessagingApi
{
    using Connector.Exchange.Interface;
    using Connector.Exchange.Proxy;
    using Connector.Exchange.Proxy.ChangeSet;
    using Connector.Exchange.Proxy.Common;
    using Connector.Exchange.Proxy.Messages;

    /// <summary>
    /// Carries the raw identifier bytes across in either direction; a null input, or an ExchangeId
    /// whose Identifier is null, yields an empty id rather than null.
    /// </summary>
    public static class IdConverter
    {
        public static ExchangeId ToExchangeId(EntryId id)
        {
            if (id != null)
                return new ExchangeId(id.Id);
            else
                return new ExchangeId();
        }

        public static EntryId ToEntryId(ExchangeId id)
        {
            if (id != null)
            {
                if (id.Identifier != null)
                    return new EntryId(id.Identifier);
                else
                    return new EntryId();
            }

            return new EntryId();
        }
    }

    /// <summary>
    /// One recorded folder; FolderSourceKeyNormalized stays null unless the source key was exactly
    /// 22 bytes when AddFolder built the record.
    /// </summary>
    public class MessagingApiFolder
    {
        public FolderType FolderType { get; set; }
        public EntryId FolderId { get; set; }
        public EntryId FolderSourceKey { get; set; }
        public EntryId FolderSourceKeyNormalized { get; set; }
    }
}
