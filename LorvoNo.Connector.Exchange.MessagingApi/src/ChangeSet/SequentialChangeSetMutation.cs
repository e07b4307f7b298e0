using LorvoNo.Connector.Exchange.Proxy.ChangeSet;
using LorvoNo.Connector.Exchange.Proxy.Common;

namespace LorvoNo.Connector.Exchange.MessagingApi.ChangeSet
{
    /// <summary>
    /// A change-set entry for one folder. The folder-only constructor leaves the id null and the
    /// action at its default value.
    /// </summary>
    public class SequentialChangeSetMutation : ChangeSetItem
    {
        /// <summary>
        /// Adds empty mutation. Use only for invalid mutations that we want to ignore.
        /// </summary>
        public SequentialChangeSetMutation(FolderType folder) : base(folder, null, default(ChangeSetType))
        {
        }

        public SequentialChangeSetMutation(FolderType folder, ExchangeId id, ChangeSetType action) : base(folder, id, action)
        {
        }
    }
}
