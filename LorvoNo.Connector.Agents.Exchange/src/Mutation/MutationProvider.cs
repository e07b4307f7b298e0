/*
 * Binds a user store tracker, a folder EntryId and a message-state enumerator; the constructor
 * stores all three as given, without null checks.
 */
using LorvoNo.Connector.Exchange.Interface;

namespace LorvoNo.Connector.Agents.Exchange.Mutation
{
  public class MutationProvider
  {
    private UserStoreTracker user;
    private EntryId folder;
    private IMessageStateEnumerator enumerator;

    public MutationProvider(UserStoreTracker user, EntryId folderId, IMessageStateEnumerator enumerator)
    {
      this.user = user;
      this.folder = folderId;
      this.enumerator = enumerator;
    }
  }
}
