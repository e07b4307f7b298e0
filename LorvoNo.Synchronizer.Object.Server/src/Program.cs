/*
 * Hosts the object server in its own process. It reads the startup parameters from the first
 * argument and an optional base64 UTF-8 configuration name from the second. It then publishes one
 * ObjectServer instance over an IPC channel named after the server id and runs the worker form's
 * message loop on the main STA thread. A background thread polls the parent process and exits this
 * process once the parent is gone.
 */
using System;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using LorvoNo.Connector;
using LorvoNo.Synchronizer.Object.Server.Common;
using LorvoNo.Synchronizer.Object.Server.Interfaces;

namespace LorvoNo.Synchronizer.Object.Server
{
    /// <summary>
    /// Started by ObjectServerInitializer.CreateServer with "&lt;ObjectServerStartupParameters.Save()&gt; &lt;base64 configuration name&gt;":
    /// serves the ObjectServer singleton at ipc://&lt;id&gt;_ipc/ObjectServer, runs the worker on this STA thread, signals
    /// "&lt;id&gt;_ready_event" once the worker is up and ends with its parent process.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            ObjectServerStartupParameters param = ObjectServerStartupParameters.Load(args.Length > 0 ? args[0] : null);
            // A null result from Load ends the process with exit code 1.
            if (param == null)
            {
                Console.Error.WriteLine("Usage: LorvoNo.Synchronizer.Object.Server <startup parameters> [<base64 configuration name>]");
                return 1;
            }
            if (args.Length > 1)
            {
                ConfigurationPathHelper.ConfigurationName = Encoding.UTF8.GetString(Convert.FromBase64String(args[1]));
            }

            ChannelServices.RegisterChannel(new IpcChannel(param.ServerId + "_ipc"), false);
            // Marshal publishes this single instance, so every client call lands on the same
            // ObjectServer.
            RemotingServices.Marshal(new ObjectServer(), "ObjectServer", typeof(IObjectServer));

            new Thread(() => WatchParent(param.ParentProcessId)) { IsBackground = true }.Start();

            ObjectServerWorker worker = new ObjectServerWorker();
            // The event is opened or created by name, so a parent holding the same name sees it
            // set. It is set only after the form has loaded.
            worker.Load += (sender, e) => new EventWaitHandle(false, EventResetMode.ManualReset, param.ServerId + "_ready_event").Set();
            Application.Run(worker);
            return 0;
        }

        private static void WatchParent(int parentProcessId)
        {
            while (true)
            {
                try
                {
                    // GetProcessById throws ArgumentException once no process has that id, which
                    // also counts as the parent having gone.
                    if (Process.GetProcessById(parentProcessId).HasExited) break;
                }
                catch (ArgumentException)
                {
                    break;
                }
                Thread.Sleep(1000);
            }
            // Environment.Exit ends the process even while the message loop on the main thread is
            // still running.
            Environment.Exit(0);
        }
    }
}
