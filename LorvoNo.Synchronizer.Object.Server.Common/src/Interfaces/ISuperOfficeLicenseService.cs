/*
 * Checks the synchronizer's product registration and opens the key manager. The connection and
 * edition flags choose the product that is checked.
 */
namespace LorvoNo.Synchronizer.Object.Server.Interfaces.SuperOffice
{
    /// <summary>
    /// The licence check of the synchronizer's products and the key manager.
    /// </summary>
    public interface ISuperOfficeLicenseService
    {
        void ShowKeyManager(string dsn, string uid, string pwd, string prefix, string adoString, string serial, string ownerId, bool isLotusNotes, bool isPersonal, bool isGoogle);

        bool CheckRegistration(string dsn, string uid, string pwd, string prefix, string adoString, string serial, string ownerId,
                               bool isLotusNotes, bool isPersonal, bool isGoogle, ref short users, ref short sites);

        /// <summary>
        /// Used by the service start, which reads from its cache; the ref values return the
        /// revalidation flag and the licensed counts.
        /// </summary>
        bool CheckRegistrationService(string customerName, string serialNo, string[] cache, bool isLotusNotes, bool isPersonal, bool isGoogle, ref bool needsRevalidation, ref short users, ref short sites);
    }
}
