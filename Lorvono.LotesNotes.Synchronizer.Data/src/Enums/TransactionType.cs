/*
 * Transaction kinds valued 0 to 9 in declaration order; Action is 0, so an unset value reads as
 * Action.
 */
namespace Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums
{
    public enum TransactionType
    {
        Action,
        Calendar,
        Recurring,
        Return,
        ServerConfig,
        UserConfig,
        UserSearch,
        ReSyncUser,
        ExcludeDbConfig,
        FindUserResult,
    }
}
