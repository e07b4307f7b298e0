using System.Threading;

namespace CalbeNia.Http
{
    /// <summary>
    /// Base for HTTP server listener
    /// </summary>
    public abstract class HttpServerListener
    {
        protected Thread listenerThread;
        protected bool running;
        protected HttpServer server;

        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="server">Server Pointer</param>
        public HttpServerListener(HttpServer server)
        {
            this.server = server;
        }

        /// <summary>
        /// Starting listener thread
        /// </summary>
        public virtual void Start()
        {
            running = true;
            // A thread that ran once can't start again, so a restart after Stop gets a new one.
            if (listenerThread.ThreadState != ThreadState.Unstarted)
                listenerThread = new Thread(ListenerHandler) { IsBackground = true };
            listenerThread.Start();
        }

        /// <summary>
        /// Stopping listener thread
        /// </summary>
        public virtual void Stop()
        {
            running = false;
        }

        /// <summary>
        /// Listener other initialization
        /// </summary>
        protected virtual void Initialize()
        {
            listenerThread = new Thread(ListenerHandler);
            listenerThread.IsBackground = true;
        }

        /// <summary>
        /// Listener thread handler
        /// </summary>
        protected abstract void ListenerHandler();
    }
}
