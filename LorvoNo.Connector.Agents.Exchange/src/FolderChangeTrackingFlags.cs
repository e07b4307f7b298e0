using System;

namespace LorvoNo.Connector.Agents.Exchange
{
    /// <summary>
    /// Flags type, so values may be combined; None means neither flag is set.
    /// </summary>
    [Flags]
    public enum FolderChangeTrackingFlags
    {
        None = 0,
        TrackingDisabled = 1,
        TrackingIcsOnly = 2,
        /// <summary>
        /// Tracked by change notifications as well as by the timed ICS runs: no flag set.
        /// </summary>
        NotificationsTimeBased = None,
    }
}
