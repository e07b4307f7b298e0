/*
 * Checks the program's registration against a license database reached over ODBC. Each public call
 * builds a fresh LicensesDB from the DSN, user and password. It then looks up a module license for
 * a product id picked from the Lotus Notes and personal flags, and either reports user and site
 * counts or opens the key manager on that license. The class derives from MarshalByRefObject, so
 * callers in another application domain reach it through a proxy, and it keeps no state between
 * calls.
 */
using LorvoNo.ModReg;
using LorvoNo.Synchronizer.Object.Server.Interfaces;
using System;
using System.Data.Odbc;

namespace LorvoNo.Synchronizer.Object.Server.Common.SuperOffice
{
    public class SuperOfficeLicenseService : MarshalByRefObject, LorvoNo.Synchronizer.Object.Server.Interfaces.SuperOffice.ISuperOfficeLicenseService
    {
        /// <summary>
        /// Puts the DSN and credentials into an ODBC connection string through the builder, which
        /// quotes values as needed, and hands it to LicensesDB with the table prefix.
        /// </summary>
        private LicensesDB GetLicensesDB(string dsn, string uid, string pwd, string prefix)
        {
            LicensesDB ldb = null;

            OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
            builder.Dsn = dsn;
            builder.Add("Uid", uid);
            builder.Add("Pwd", pwd);
            string adoString = builder.ToString();

            ldb = new LicensesDB(LicensesDB.EConnectionStringType.ODBC, adoString, prefix);

            return ldb;
        }

        /// <summary>
        /// Overload for callers that do not need the database object; the out value is discarded.
        /// </summary>
        private ModuleLicense CheckRegistrationLicense(string dsn, string uid, string pwd, string prefix, string adoString, string serial, string ownerId, bool isLotusNotes, bool isPersonal)
        {
            LicensesDB ldb = null;
            return CheckRegistrationLicense(dsn, uid, pwd, prefix, adoString, serial, ownerId, isLotusNotes, isPersonal, out ldb);
        }

        private ModuleLicense CheckRegistrationLicense(string dsn, string uid, string pwd, string prefix, string adoString, string serial, string ownerId, bool isLotusNotes, bool isPersonal, out LicensesDB licensesDB)
        {
            LicensesDB ldb = null;
            ldb = GetLicensesDB(dsn, uid, pwd, prefix);
            licensesDB = ldb;

            if (ldb == null)
            {
                return null;
            }

            // Lotus Notes is tested first, so when both flags are true the Lotus Notes id wins;
            // with neither flag set the first id stays.
            int productId = 446;
            if (isLotusNotes)
            {
                productId = 490;
            }
            else if (isPersonal)
            {
                productId = 448;
            }

            return ldb.LoadModuleLicenseByDB(productId, "LorvoNo Synchronizer", ModuleLicense.ERegistrationType.Lookup);
        }

        public void ShowKeyManager(string dsn, string uid, string pwd, string prefix, string adoString, string serial, string ownerId, bool isLotusNotes, bool isPersonal)
        {
            LicensesDB ldb = null;
            ModuleLicense license = CheckRegistrationLicense(dsn, uid, pwd, prefix, adoString, serial, ownerId, isLotusNotes, isPersonal, out ldb);
            // The license is passed by ref, so the key manager may replace it.
            ldb.StartKeyManager(ref license);
        }

        public bool CheckRegistration(string dsn, string uid, string pwd, string prefix, string adoString, string serial, string ownerId, bool isLotusNotes, bool isPersonal, out short users, out short sites)
        {
            users = 0;
            sites = 0;

            ModuleLicense license = CheckRegistrationLicense(dsn, uid, pwd, prefix, adoString, serial, ownerId, isLotusNotes, isPersonal);
         
            // Success rests on the enum order: any result at or before LevelNotLicensed counts as
            // registered, while a null license counts as failure.
            if (license != null && license.RegistrationResult <= ModuleLicense.ERegistrationResult.LevelNotLicensed)
            {
                // Users1 is reported as the user count and Users2 as the site count.
                users = (short)license.Users1;
                sites = (short)license.Users2;
                
                return true;
            }

            return false;
        }

        public bool CheckRegistrationService(string customerName, string serialNo, string[] cache, bool isLotusNotes, bool isPersonal, out bool needsRevalidation, out short users, out short sites)
        {
            // Out parameters must be assigned before returning; this method zeroes them and
            // returns false for any input.
            users = 0;
            sites = 0;
            needsRevalidation = false;

            return false;
        }
    }
}
