/*
 * Queries SuperOffice version and setup facts and logs in through the database object. The methods
 * with out parameters report through their bool result whether those values were obtained.
 */
using System;

namespace LorvoNo.Synchronizer.Object.Server.Interfaces.SuperOffice
{
    /// <summary>
    /// SuperOffice login and connection discovery through the SuperOffice database object.
    /// </summary>
    public interface ISuperOfficeDbService
    {
        bool IsSeven();

        bool Is81();

        bool GetApplicationUserAssociateId(bool isSeven, out Int32 systemAssociateId, out String userName, out String password);

        bool Login(String userName, String password, bool useDirectLogin, bool useAdminInterface, out Boolean userCancelled);

        bool GetConnectionInformation(bool isSeven, out String dsn, out String prefix, out String uid, out String pwd, out String dbname, out String dbserver);

        bool GetSuperOfficeConnectionString(out String connectionString);

        bool IsTravelling();

        bool IsTravelTransactionLogEnabled();

        /// <summary>
        /// Gives the registered user and site counts.
        /// </summary>
        bool GetSuperOfficeRegistration(out Int32 users, out Int32 sites);

        bool GetSuperOfficeSerial(out String serial);

        bool GetSuperOfficeOwnerContact(out Int32 contactId);

        bool GetAllowDictionarySDK();
    }
}
