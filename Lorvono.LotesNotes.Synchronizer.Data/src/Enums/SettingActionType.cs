/*
 * Kinds of change to a setting: Add is 0, ModifySetting 1, Delete 2.
 */
namespace Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums
{
    public enum SettingActionType
    {
        Add,
        ModifySetting,
        Delete,
    }
}
