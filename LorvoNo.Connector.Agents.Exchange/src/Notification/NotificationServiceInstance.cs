/*
 * Tracks one notifier process for a manager: its ID, state and users. CreateNotifier makes one
 * with ID 0. NotificationServerMonitor.StartNotifier then assigns a random positive ID, sets
 * Connecting and indexes it. RegisterNotifier sets Running when the process calls back, and a
 * failed start sets Stopped.
 */
using System.Collections.Generic;
using System.Linq;
using LorvoNo.Connector.Exchange.Interface;

namespace LorvoNo.Connector.Agents.Exchange.Notification
{
  /// <summary>
  /// This class manages a single inter process connection with one or more users from a specific agent
  /// </summary>
  public class NotificationServiceInstance
  {
    private long notifierId;
    private NotificationServiceManager manager;
    private NotificationServiceState state;
    /// <summary>
    /// Created once and never replaced; GetUsers hands this same list out, so callers fill it in
    /// place.
    /// </summary>
    private List<NotificationServiceUser> users = new List<NotificationServiceUser>();

    public long NotifierId
    {
      get { return this.notifierId; }
      set { this.notifierId = value; }
    }

    public NotificationServiceManager Manager
    {
      get { return this.manager; }
      set { this.manager = value; }
    }

    public NotificationServiceState State
    {
      get { return this.state; }
      set { this.state = value; }
    }

    public List<NotificationServiceUser> Users
    {
      get { return this.users; }
    }

    public NotificationServiceInstance(long notifierId, NotificationServiceManager manager)
    {
      this.notifierId = notifierId;
      this.manager = manager;
    }
  }
}
