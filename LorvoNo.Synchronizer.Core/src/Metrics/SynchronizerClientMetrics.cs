using System;

namespace LorvoNo.Synchronizer.Core.Metrics
{
    /// <summary>
    /// What the metrics client reads over IPC ("SynchronizerClientMetrics", registered by 015 when
    /// LorvoNo.Synchronizer.Client.Metrics.dll is beside the program): the running manager's state.
    /// </summary>
    public class SynchronizerClientMetrics : MarshalByRefObject
    {
        public string Version { get { return SynchronizerManager.VersionString; } }

        public string Status { get { return SynchronizerManager.Instance.Status; } }

        public int UserCount { get { return SynchronizerManager.Instance.Users.Length; } }

        public int QueuedItems
        {
            get { return SynchronizerManager.Instance.Engine == null ? 0 : SynchronizerManager.Instance.Engine.Queue.Count; }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
