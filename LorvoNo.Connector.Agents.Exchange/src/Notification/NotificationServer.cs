using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Diagnostics;

namespace LorvoNo.Connector.Agents.Exchange.Notification
{
  /// <summary>
  /// Server component that handles the notifier requests from clients
  /// </summary>
  public class NotificationServer : MarshalByRefObject
  {
    #region Remote methods
    /// <summary>
    /// Service instance registration request
    /// </summary>
    /// <param name="agentId">Unique agent ID</param>
    /// <param name="notifierId">Unique ID of service instance.. Can be used as index into server</param>
    /// <param name="processId">Process ID of service instance client</param>
    /// <param name="serverProcessId">Process ID of server</param>
    public bool RegisterNotifier(long agentId, long notifierId, int processId, out int serverProcessId)
    {
      // Runs on the remoting server when a started notifier process calls back.
      this.Log("RegisterNotifier", "Registering notifier: agent = " +
        agentId + " notifierId = " + notifierId +
        " processId = " + processId);

      // Filled before the lookup so the out parameter is set even when registration fails.
      serverProcessId = Process.GetCurrentProcess().Id;

      NotificationServiceInstance instance = this.LookupNotifier(notifierId);
      // Unknown IDs are rejected; only IDs stored by StartNotifier are found.
      if (instance == null)
        return false;

      // Update state
      instance.State = NotificationServiceState.Running;

      return true;
    }

    /// <summary>
    /// Service instance, request IUserHelper instances
    /// Used during initialization of instance to open necessary exchange users
    /// </summary>
    /// <returns>Array of users stores to open/load in service instance</returns>
    public List<NotificationServiceUser> GetUsers(long notifierId)
    {
      // The live list is returned; remoting serializes it for the caller, so changes by the
      // notifier are not seen here.
      NotificationServiceInstance instance = this.LookupNotifier(notifierId);
      if (instance == null)
        return null;

      return instance.Users;
    }

    /// <summary>
    /// Service instance, request login parameters 
    /// </summary>
    /// <returns>NotificationServiceLoginParameters instance with logon params</returns>
    public NotificationServiceLoginParameters GetLoginParameters(long notifierId)
    {
      NotificationServiceInstance instance = this.LookupNotifier(notifierId);
      if (instance == null)
        return null;

      // UserName is left null; the notifier logs on with the profile name and password only.
      return new NotificationServiceLoginParameters()
      {
        ProfileName = instance.Manager.Agent.ProfileName,
        Password = instance.Manager.Agent.ProfilePassword
      };
    }

    /// <summary>
    /// Service instance, forward log information
    /// </summary>
    /// <param name="notifierId">ID of service instance</param>
    /// <param name="minorModule">Minor module that is logging</param>
    /// <param name="message">Message that was logged</param>
    public void RemoteLog(long notifierId, string minorModule, string message)
    {
      this.Log("NotificationInstance(" + notifierId + ")=" + minorModule, message);
    }
    #endregion

    #region MarshalByRefObject Members
    /// <summary>
    /// Ensure that lease expires and communication link remains valid
    /// </summary>
    public override object InitializeLifetimeService()
    {
      // A null lease never expires, so the singleton is not collected between notifier calls.
      return null;
    }
    /// <summary>
    /// Lookup notifier, write to log if it fails
    /// </summary>
    /// <param name="notifierId">Unique ID of notifier instance to lookup</param>
    /// <returns>NotificationServiceInstance instance, or null if no match</returns>
    protected NotificationServiceInstance LookupNotifier(long notifierId)
    {
      // Lookup notifier
      NotificationServiceInstance instance =
        NotificationServerMonitor.LookupNotifierInstance(notifierId);

      if (instance == null)
      {
        this.Log("LookupNotifier", "Unable to lookup notifier instance: " + 
          notifierId);
        return null;
      }

      return instance;
    }

    /// <summary>
    /// Convenience method to log a message
    /// </summary>
    /// <param name="minor">Minor module to include in the logger output</param>
    /// <param name="message">Message to write to log</param>
    protected void Log(string minor, string message)
    {
      Logger.Log(Logger.Level.Warning, "NotificationServer", minor, message);
    }
    #endregion
  }
}
