namespace Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums
{
    /// <summary>
    /// Members have implicit values 0 to 19, so inserting one in the middle renumbers the rest.
    /// Append new members at the end.
    /// </summary>
    public enum ActionType
    {
        StatusCheck,
        SOToDomStartup,
        QueueCheck,
        ProcessWorkQueue,
        GetConfig,
        AssignDominoUNID,
        AssignDominoUNIDRecurring,
        RequestQueueProcessSOTODom,
        ProcessSOToDom,
        ProcessDomToSO,
        ProcessQueueCapture,
        RequestQueueProcessDomTOSO,
        Housekeeping,
        HousekeepingStatus,
        ReSyncUser,
        AgentStart,
        Startup,
        Heartbeat,
        Shutdown,
        DomTOSOStartup
    }
}
