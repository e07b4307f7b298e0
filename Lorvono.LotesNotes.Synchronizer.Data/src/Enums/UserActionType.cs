/*
 * AddUser is explicitly 0, so an unset field reads as AddUser.
 */
namespace Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums
{
    public enum UserActionType
    {
        AddUser = 0,
        Change = 1,
        Delete = 2
    }
}
