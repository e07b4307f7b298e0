/*
 * The two sync sources; the first member is 0, so an unset field reads as it.
 */
namespace Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums
{
    public enum SourceType
    {
        SuperOffice,
        Domino
    }
}
