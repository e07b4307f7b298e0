using LorvoNo.Synchronizer.Object.Server.Interfaces.SuperOffice;

namespace LorvoNo.Synchronizer.Object.Server.Interfaces
{
    /// <summary>
    /// The object server as its clients see it, in-process or over IPC: the SuperOffice services it hands out, and its end.
    /// </summary>
    public interface IObjectServer
    {
        ISuperOfficeDbService GetDbService();

        ISuperOfficeLicenseService GetLicenseService();

        ISuperOfficeDictionaryService GetDictionaryService();

        void Shutdown();
    }
}
