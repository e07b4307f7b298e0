/*
 * Deletes freetextindex rows through two pooled commands: one matches a table id and record id,
 * and the other matches an owner table id and owner record id. Each delete has a private worker
 * and two public forms, one using the caller's connection and one using a shared pooled connection
 * that the lease releases. Unlike the email and stopword factories, this one sets manualPrimaryKey
 * to true and does not override RequestPrimaryKey.
 */
using System.Data.Odbc;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
    public class OdbcFreetextindexFactory : OdbcFactory<Freetextindex>, IFreetextindexFactory
    {
        /// <summary>
        /// Stored provider; no method in this class calls it.
        /// </summary>
        private IFactoryProvider provider;
        #region Command Declaration
        protected OdbcCommandContext deleteReferencesCommand;
        protected OdbcCommandContext deleteOwnerReferencesCommand;
        #endregion
        #region CTOR
        public OdbcFreetextindexFactory(IFactoryProvider provider)
        {
            table = "freetextindex";
            autonumber = false;
            manualPrimaryKey = true;
            this.provider = provider;
        }
        #endregion
        #region  Initialization
        protected override void InitializeCommands()
        {
            base.InitializeCommands();

            deleteReferencesCommand = pool.RegisterCommand(() => { return initializer.GetCommand("DeleteReferences"); });
            deleteOwnerReferencesCommand = pool.RegisterCommand(() => { return initializer.GetCommand("DeleteOwnerReferences"); });
        }
        #endregion
        #region Delete
        /// <summary>
        /// Returns true only when ExecuteNonQuery reports more than zero affected rows. Zero rows,
        /// or the -1 that ADO.NET returns when no count is available, give false. Parameters are
        /// positional: tableId goes at index 0 and recordId at index 1.
        /// </summary>
        private bool DeleteReferences(int tableId, int recordId, IConnectionContext connection, bool releaseConnection)
        {
            using (var Rental = deleteReferencesCommand.Acquire(connection, releaseConnection))
            {
                Rental.Command.Parameters[0].Value = tableId;
                Rental.Command.Parameters[1].Value = recordId;
                TypeConvertParameters(Rental.Command);
                return Rental.Command.ExecuteNonQuery() > 0;
            }
        }
        public bool DeleteReferences(int tableId, int recordId, IConnectionContext connection)
        {
            return DeleteReferences(tableId, recordId, connection, false);
        }
        public bool DeleteReferences(int tableId, int recordId)
        {
            // Acquires a shared connection here and passes true, so the lease releases it. The
            // overload above passes false and leaves the caller's connection open.
            return DeleteReferences(tableId, recordId, pool.AcquireShared(-1), true);
        }
        /// <summary>
        /// Same pattern as DeleteReferences, except that the owner table id fills parameter 0 and
        /// the owner record id fills parameter 1 of the DeleteOwnerReferences command.
        /// </summary>
        private bool DeleteOwnerReferences(int ownerTableId, int ownerRecordId, IConnectionContext connection, bool releaseConnection)
        {
            using (var Rental = deleteOwnerReferencesCommand.Acquire(connection, releaseConnection))
            {
                Rental.Command.Parameters[0].Value = ownerTableId;
                Rental.Command.Parameters[1].Value = ownerRecordId;
                TypeConvertParameters(Rental.Command);
                return Rental.Command.ExecuteNonQuery() > 0;
            }
        }
        public bool DeleteOwnerReferences(int ownerTableId, int ownerRecordId, IConnectionContext connection)
        {
            return DeleteOwnerReferences(ownerTableId, ownerRecordId, connection, false);
        }
        public bool DeleteOwnerReferences(int ownerTableId, int ownerRecordId)
        {
            return DeleteOwnerReferences(ownerTableId, ownerRecordId, pool.AcquireShared(-1), true);
        }
        #endregion
    }
}
