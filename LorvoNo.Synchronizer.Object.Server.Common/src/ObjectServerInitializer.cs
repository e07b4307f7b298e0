using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using LorvoNo.Synchronizer.Object.Server.Interfaces;

namespace LorvoNo.Synchronizer.Object.Server.Common
{
    public static class ObjectServerInitializer
    {

        /// <summary>
        /// Shared by all calls: each out-of-process start overwrites its fields, and ServeLocal
        /// locks on it.
        /// </summary>
        private static ObjectServerStartupParameters param = new ObjectServerStartupParameters();
        
        private static IObjectServer instance;

        // Under Mono a named event is process-local, so the child's ready event is never seen: the server is served in-process there.
        private static readonly bool namedEventsProcessLocal = Type.GetType("Mono.Runtime") != null;
        /// <summary>
        /// Created once and shared by every locally served server; as a background thread it does
        /// not keep the process alive.
        /// </summary>
        private static Thread localWorker;

        public static IObjectServer CreateServer(bool serveLocal = false, string path = null)
        {
            try
            {
                IObjectServer server = null;
                // If serverLocal, create ObjectServer 
                if (serveLocal || namedEventsProcessLocal) server = ServeLocal();
                else
                {
                    // Init
                    param.ServerId = Guid.NewGuid().ToString();
                    param.ParentProcessId = Process.GetCurrentProcess().Id;

                    // Start Server
                    var startInfo = new ProcessStartInfo(Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "LorvoNo.Synchronizer.Object.Server.exe"), param.Save() + " " + Convert.ToBase64String(Encoding.UTF8.GetBytes(path ?? String.Empty)));
                    // Created before the child starts so a signal sent early is not lost; manual
                    // reset keeps it set once signalled.
                    var waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset, param.ServerId + "_ready_event");
                    startInfo.UseShellExecute = false;
                    // The child gets two arguments: the output of Save and the path as base64
                    // UTF-8, with a null path sent as an empty one.
                    Process.Start(startInfo);

                    // Wait for ready event (after signal)
                    if (!waitHandle.WaitOne(TimeSpan.FromMinutes(1))) throw new Exception("ObjectServer: Ready Event timed out!");
                    
                    // Register Channel
                    var channel = new IpcChannel();
                    try
                    {
                        // A second registration in the same process throws; that is logged and the
                        // channel already registered is used.
                        ChannelServices.RegisterChannel(channel, false);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("IPC channel already registered: " + ex.Message);
                    }

                    // Create Object Server proxy
                    server = (IObjectServer)Activator.GetObject(typeof(IObjectServer), "ipc://" + param.ServerId + "_ipc/ObjectServer");
                }

                // Check Not null
                if (server == null) throw new Exception("Unable to instantiate object server");

                return server;

            }
            catch (Exception ex)
            {
                // All failures, the timeout included, are wrapped with the inner exception kept.
                throw new Exception("Unable to start object server: " + ex.Message, ex);
            }
        }

        private static IObjectServer ServeLocal()
        {
            lock (param)
            {
                if (localWorker == null)
                {
                    localWorker = new Thread(() => Application.Run(new ObjectServerWorker())) { IsBackground = true };
                    // Windows Forms needs an STA thread, and the apartment can only be set before
                    // Start.
                    localWorker.SetApartmentState(ApartmentState.STA);
                    localWorker.Start();
                }
            }
            // Windows Forms must not be set up on two threads at once: wait until the worker window is up.
            ObjectServerWorker.ExecuteAction<object>(() => null);
            return new ObjectServer { Local = true };
        }

        public static void Initialize(bool serveLocal = false, string path = null)
        {
            // If CreateServer throws, the previous instance is kept.
            instance = CreateServer(serveLocal, path);
        }

        public static IObjectServer GetInstance()
        {
            return instance;
        }
    }
}
