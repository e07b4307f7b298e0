namespace Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums
{
    /// <summary>
    /// Success is 0, so an unset value reads as Success.
    /// </summary>
    public enum StatusType
    {
        Success,
        Failure,
        ErrorTooMany
    }
}
