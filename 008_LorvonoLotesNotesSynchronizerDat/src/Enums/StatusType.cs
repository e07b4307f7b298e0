namespace Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums
{
    /// <summary>
    /// Ok is 0, so an unset value reads as Ok.
    /// </summary>
    public enum StatusType
    {
        Ok,
        Error,
        ErrorTooMany
    }
}
