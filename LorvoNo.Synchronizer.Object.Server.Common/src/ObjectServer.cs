/*
 * Remotable entry point of the object server: each getter hands out a new service object, and
 * Shutdown ends the hosting process unless the server runs in the caller's process. As a
 * MarshalByRefObject it reaches clients in another process as a proxy.
 */
using System;
using System.Threading;
using LorvoNo.Synchronizer.Object.Server.Common.SuperOffice;
using LorvoNo.Synchronizer.Object.Server.Interfaces;
using LorvoNo.Synchronizer.Object.Server.Interfaces.SuperOffice;

namespace LorvoNo.Synchronizer.Object.Server.Common
{
    public class ObjectServer : MarshalByRefObject, IObjectServer
    {
        /// <summary>Served in the caller's process: Shutdown leaves that process running.</summary>
        internal bool Local;

        /// <summary>
        /// A null lease means remoting never expires this object while it is idle.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public ISuperOfficeDbService GetDbService()
        {
            return new SuperOfficeDbService();
        }

        public ISuperOfficeLicenseService GetLicenseService()
        {
            return new SuperOfficeLicenseService2();
        }

        public ISuperOfficeDictionaryService GetDictionaryService()
        {
            return new SuperOfficeDictionaryService();
        }

        public void Shutdown() {
            // Exiting here would end the caller's own process when served locally.
            if (Local) return;
            ThreadPool.QueueUserWorkItem(_ => {
                Thread.Sleep(TimeSpan.FromSeconds(3)); // allow time for this call to return
                Environment.Exit(0);
            });
        }
    }
}
