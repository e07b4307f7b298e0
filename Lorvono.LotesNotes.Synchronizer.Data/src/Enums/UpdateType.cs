/*
 * Explicit values 0 to 2 keep Create as the default and keep each number fixed if members are
 * reordered.
 */
namespace Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums
{
    public enum UpdateType
    {
        Create = 0,
        Update = 1,
        Delete = 2
    }
}
