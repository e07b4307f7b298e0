namespace Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums
{
    /// <summary>
    /// Members have implicit values 0 to 14, so inserting one in the middle renumbers the rest.
    /// Append new members at the end.
    /// </summary>
    public enum ActionType
    {
        StatusCheck,
        SOToDomStartup,
        QueueCheck,
        ProcessQueue,
        GetConfig,
        AssignDominoUNID,
        AssignDominoUNIDRecurring,
        RequestQueueProcessSOToDom,
        ProcessQueueSOToDom,
        ProcessQueueDomToSO,
        ProcessQueueCapture,
        RequestQueueProcessDomToSO,
        Housekeeping,
        HousekeepingStatus,
        ReSyncUser
    }
}
