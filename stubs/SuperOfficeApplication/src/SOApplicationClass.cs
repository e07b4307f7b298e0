// Stand-in for the SuperOffice Windows client's COM application object: the members that 010's PlatformClient and
// 028's SuperOfficeDbSupport call. No SuperOffice Windows client runs here and there is no COM, so creating
// it fails as COM does on a machine without the client ("class not registered").
using System.Runtime.InteropServices;

namespace SuperOffice.COM.Application
{
    public class SOApplicationClass
    {
        public SOApplicationClass()
        {
            throw new COMException("Class not registered: no SuperOffice Windows client is installed.", unchecked((int)0x80040154));
        }

        public SODatabase Database { get; private set; }
    }

    public class SODatabase
    {
        public SODatabaseSettings Settings { get; private set; }
        public int OwnerContactId { get; private set; }
        public int UserAssociateId { get; private set; }
        public string Username { get; private set; }
        public string Password { get; private set; }
        public string GetADOConnectionString() { return null; }
    }

    public class SODatabaseSettings
    {
        public string SerialNumber { get; private set; }
    }
}
