using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Security.Principal;

namespace LorvoNo.Connector.Agents.Exchange.Notification
{
  /// <summary>
  /// Monitors remote process notifiers on behalf of external and internal clients
  /// </summary>
  public static class NotificationServerMonitor
  {
    /// <summary>
    /// A new GUID per agent process names the IPC port, so several agents on one machine do not
    /// clash.
    /// </summary>
    static readonly Guid serverId = Guid.NewGuid();
    static bool initialized = false;
    static SortedDictionary<long, NotificationServiceInstance> instances =
      new SortedDictionary<long, NotificationServiceInstance>();

    /// <summary>
    /// Server ID 
    /// </summary>
    public static Guid ServerId
    {
      get { return NotificationServerMonitor.serverId; }
    }

    /// <summary>
    /// Initialize channel dispatcher and create remote invocation endpoint
    /// </summary>
    /// <returns>true if successful</returns>
    public static bool Initialize()
    {
      // Not locked; concurrent first calls could both try to register the channel, and the second
      // registration throws.
      if (initialized)
        return true;

      try
      {
        // The false argument turns channel security off for this local IPC port; the pipe itself
        // only admits the account this agent runs as.
        Hashtable channelProperties = new Hashtable();
        channelProperties["portName"] = NotificationServerMonitor.serverId.ToString();
        channelProperties["authorizedGroup"] = WindowsIdentity.GetCurrent().Name;
        ChannelServices.RegisterChannel(
          new IpcChannel(channelProperties, null, null), 
          false);

        // Singleton mode makes every client call reach one NotificationServer object.
        RemotingConfiguration.RegisterWellKnownServiceType(
          typeof(NotificationServer),
          "NotificationServer",
          WellKnownObjectMode.Singleton);

        NotificationServerMonitor.initialized = true;
        return true;
      }
      catch (Exception ex)
      {
        Logger.Log(Logger.Level.Warning,
          typeof(NotificationServerMonitor).Name,
          "Initialization failed: " + ex.Message);
        Logger.Log(Logger.Level.Info,
          typeof(NotificationServerMonitor).Name,
          "Stacktrace: " + ex.StackTrace);
        return false;
      }
    }

    /// <summary>
    /// Starts an external executable and initializes it to service a single notifier
    /// </summary>
    /// <param name="instance">NotificationServiceInstance to service</param>
    /// <returns>true if successful</returns>
    public static bool StartNotifier(NotificationServiceInstance instance)
    {
      NotifierStartupParameters args = new NotifierStartupParameters();
      args.ServerId = NotificationServerMonitor.serverId.ToString();
      // The notifier must report the same agent ID that the server sees for this instance.
      args.AgentId = instance.Manager.Agent.AgentId; // Important to ensure synchronized agent ID
      args.NotifierId = NotificationServerMonitor.NewNotifierId();

      // Set before the process starts so the ID is known even if startup fails.
      instance.NotifierId = args.NotifierId;

      try
      {
        // The @NTF@ prefix marks the argument as startup parameters from
        // NotifierStartupParameters.Save.
        Process.Start(new ProcessStartInfo(
          NotificationServerMonitor.GetNotifierExecutable(),
          "@NTF@" + args.Save()));

        instance.State = NotificationServiceState.Connecting;
        // Registered only after Process.Start succeeds; until this line the notifier's
        // RegisterNotifier call would fail the lookup.
        NotificationServerMonitor.instances[args.NotifierId] = instance;
        return true;
      }
      catch (Exception ex)
      {
        Logger.Log(Logger.Level.Info,
          typeof(NotificationServerMonitor).Name, "StartNotifier", 
          "Notifier startup failed: " + ex.Message);
        Logger.Log(Logger.Level.Info,
          typeof(NotificationServerMonitor).Name, "StartNotifier", 
          "Stacktrace: " + ex.StackTrace);
        instance.State = NotificationServiceState.Stopped;
        return false;
      }
    }

    /// <summary>
    /// Create a random, unused, positive notifier ID
    /// </summary>
    /// <returns>New notifier ID</returns>
    private static long NewNotifierId()
    {
      byte[] buffer = new byte[8];
      long id;
      using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
      {
        do
        {
          rng.GetBytes(buffer);
          // Clearing the sign bit keeps the ID non-negative; zero is rejected because new
          // instances start with ID 0.
          id = BitConverter.ToInt64(buffer, 0) & long.MaxValue;
        } while (id == 0 || NotificationServerMonitor.instances.ContainsKey(id));
      }
      return id;
    }

    /// <summary>
    /// Return path and filename of Notifier executable
    /// </summary>
    /// <returns>Path to notifier</returns>
    public static string GetNotifierExecutable()
    {
      // The notifier executable must sit in the same folder as the running host executable.
      return Path.Combine(
        Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName),
        "Connector.Agent.Exchange.Notifier.exe");
    }

    /// <summary>
    /// Return notifier instance that matches the request parameters, or null if it does not exist
    /// </summary>
    /// <param name="notifierId">ID of requested notifier</param>
    /// <returns>Instance with matching ID or null of no match</returns>
    public static NotificationServiceInstance LookupNotifierInstance(long notifierId)
    {
      NotificationServiceInstance instance;
      // Reads the SortedDictionary without a lock while StartNotifier may write to it from another
      // thread.
      if (!NotificationServerMonitor.instances.TryGetValue(notifierId, out instance))
        return null;
      return instance;
    }
  }
}
