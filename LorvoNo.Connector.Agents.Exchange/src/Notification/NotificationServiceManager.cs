using System.Collections.Generic;

namespace LorvoNo.Connector.Agents.Exchange.Notification
{
  /// <summary>
  /// Links one DataAgent to its notifier instances; this class only creates and starts them.
  /// </summary>
  public class NotificationServiceManager
  {
    private DataAgent agent;
    private List<NotificationServiceInstance> instances = 
      new List<NotificationServiceInstance>();

    public DataAgent Agent
    {
      get { return this.agent; }
    }

    public IList<NotificationServiceInstance> Instances
    {
      // The internal list is returned as is; CreateNotifier and StartNotifier never add to it.
      get { return instances; }
    }

    public NotificationServiceManager(DataAgent agent)
    {
      this.agent = agent;
    }



    public bool Initialize()
    {
      return NotificationServerMonitor.Initialize();
    }

    public NotificationServiceInstance CreateNotifier()
    {
      // ID 0 marks an instance not yet started.
      return new NotificationServiceInstance(0, this);
    }


    /// <summary>
    /// Attempt to start notifier background thread/process.  The startup will be abortable, and
    /// the caller will be notified (via method or event trigger) when the startup completes (either
    /// successfully, with a timeout, or due to an abort request)
    /// </summary>
    /// <returns>true if started successfully, or false if abort requested before notifier could be started</returns>
    public bool StartNotifier(NotificationServiceInstance instance)
    {
      // Returns as soon as the process is launched; it does not wait for the notifier to register.
      bool retVal = NotificationServerMonitor.StartNotifier(instance);

      return retVal;
    }


  }
}
