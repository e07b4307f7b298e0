namespace Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums
{
    /// <summary>
    /// Explicit values keep the numbers fixed if members are reordered.
    /// </summary>
    public enum UpdateType
    {
        Add = 0,
        Change = 1,
        Delete = 2
    }
}
