/*
 * Remotable wrapper that runs every SuperOfficeDbSupport call on the ObjectServerWorker thread and
 * returns the results to the caller. Out values are captured in locals inside each lambda, because
 * a lambda cannot assign out parameters, and are copied out once ExecuteAction returns. Login
 * stores the support object in a field. The connection, registration, serial, owner contact,
 * travel and dictionary calls read that field, so without a successful Login they throw through
 * ExecuteAction.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using LorvoNo.Connector.Agents.SuperOffice.DatabaseSupport;
using LorvoNo.Synchronizer.Object.Server.Interfaces.SuperOffice;

namespace LorvoNo.Synchronizer.Object.Server.Common.SuperOffice
{
    public class SuperOfficeDbService : MarshalByRefObject, ISuperOfficeDbService
    {
        protected class LoginResult
        {
            public bool LoginSuccess;
            public bool UserCancelled;
        }

        /// <summary>
        /// Replaced on every Login, null after a failed one, and touched only inside lambdas run on
        /// the worker thread.
        /// </summary>
        private SuperOfficeDbSupport support;

        public bool IsSeven()
        {
            return ObjectServerWorker.ExecuteAction<bool>(() => SuperOfficeDbSupport.IsSeven());
        }

        public bool Is81()
        {
            return ObjectServerWorker.ExecuteAction<bool>(() => SuperOfficeDbSupport.Is81());
        }

        public bool GetApplicationUserAssociateId(bool isSeven, out Int32 systemAssociateId, out String userName, out String password)
        {
            Int32 _systemAssociateId = 0;
            String _userName = null;
            String _password = null;

            bool success = ObjectServerWorker.ExecuteAction<bool>(() =>
            {
                return SuperOfficeDbSupport.GetApplicationUserAssociateId(isSeven,
                        out _systemAssociateId, out _userName, out _password);
            });

            // The password is left out of the trace line.
            Trace.WriteLine(MethodInfo.GetCurrentMethod().Name + "(): " + success.ToString() + " (" + _systemAssociateId + ", " + _userName + ")");

            systemAssociateId = _systemAssociateId;
            userName = _userName;
            password = _password;
            return success;
        }
        
        public bool Login(String userName, String password, bool useDirectLogin, bool useAdminInterface, out Boolean userCancelled)
        {
            userCancelled = false;
            bool cancelled = false;

            bool success = ObjectServerWorker.ExecuteAction<bool>(() =>
            {
                // useAdminInterface picks the Admin or User SuperOfficeDbGui value, and this
                // service is passed in as the last argument.
                support = SuperOfficeDbSupport.CreateSupport(userName, password, useDirectLogin, useAdminInterface ? SuperOfficeDbGui.Admin : SuperOfficeDbGui.User, this);

                // Read right after CreateSupport within the same action, so no other action queued
                // through the worker can change it in between.
                cancelled = SuperOfficeDbSupport.UserCancelled;
                return support != null;
            });
            // Copied out after the worker finishes, as with every out value here.
            userCancelled = cancelled;
            return success;
        }

        public bool GetConnectionInformation(bool isSeven, out String dsn, out String prefix, out String uid, out String pwd, out String dbname, out String dbserver)
        {
            String _dsn = null;
            String _prefix = null;
            String _uid = null;
            String _pwd = null;
            String _dbn = null;
            String _dbs = null;

            bool success = ObjectServerWorker.ExecuteAction<bool>(() =>
            {
                // The Lazy itself is passed, not its Value, so the runtime compilation happens
                // only if the callee reads it.
                return support.GetConnectionInformation(SuperOfficeComponentAccessor.Instance, isSeven,
                    out _dsn, out _prefix, out _uid, out _pwd, out _dbn, out _dbs);
            });

            // Only dsn and prefix are traced; user, password and database names are not.
            Trace.WriteLine(MethodInfo.GetCurrentMethod().Name + "(): " + success.ToString() + " (" + _dsn + ", " + _prefix + ")");

            dsn = _dsn;
            prefix = _prefix;
            uid = _uid;
            pwd = _pwd;
            dbname = _dbn;
            dbserver = _dbs;
            return success;
        }

        public bool GetSuperOfficeConnectionString(out String connectionString)
        {
            String _connectionString = null;
            bool success = ObjectServerWorker.ExecuteAction<bool>(() =>
            {
                return support.GetSuperOfficeConnectionString(out _connectionString);
            });
            connectionString = _connectionString;
            return success;
        }

        public bool IsTravelling()
        {
            // Each call is a separate queued action; the worker runs them one at a time in posting
            // order.
            return ObjectServerWorker.ExecuteAction<bool>(() => support.IsTravelling());
        }

        public bool IsTravelTransactionLogEnabled()
        {
            return ObjectServerWorker.ExecuteAction<bool>(() => support.IsTravelTransactionLogEnabled());
        }

        public bool GetSuperOfficeRegistration(out Int32 users, out Int32 sites)
        {
            Int32 _users = 0;
            Int32 _sites = 0;
            // Counts start at 0 and take whatever the support call assigns to its out parameters.
            bool success = ObjectServerWorker.ExecuteAction<bool>(() => support.GetSuperOfficeRegistration(out _users, out _sites));
            users = _users;
            sites = _sites;
            return success;
        }

        public bool GetSuperOfficeSerial(out String serial)
        {
            String _serial = null;
            bool success = ObjectServerWorker.ExecuteAction<bool>(() => support.GetSuperOfficeSerial(out _serial));
            serial = _serial;
            return success;
        }

        public bool GetSuperOfficeOwnerContact(out Int32 contactId)
        {
            Int32 _contactId = 0;
            bool success = ObjectServerWorker.ExecuteAction<bool>(() => support.GetSuperOfficeOwnerContact(out _contactId));
            contactId = _contactId;
            return success;
        }

        public bool GetAllowDictionarySDK()
        {
            // The answer comes from the support object created by the most recent Login.
            return ObjectServerWorker.ExecuteAction<bool>(() => support.GetAllowDictionarySDK());
        }

    }


}
