/*
 * Reads, bulk-deletes and creates rows of the syncexternalapp table over ODBC through the generic
 * base factory's command pool and model mapping. Each lookup has two forms: one leases a pooled
 * connection and the other runs on a caller-supplied connection, and both stream mapped rows
 * lazily. Both public DeleteAll forms go through one private method that decides whether the lease
 * releases its connection. RequestPrimaryKey advances and reads a sequence in one transaction,
 * with no table-number lookup or substitution.
 */
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using System.Collections.Generic;
using System.Data.Odbc;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
    public class OdbcSyncexternalappFactory : OdbcFactory<Syncexternalapp>, ISyncexternalappFactory
    {
        private IFactoryProvider provider;

        #region Commands

        /// <summary>
        /// These two are used together by RequestPrimaryKey and must be leased on the same
        /// connection for the shared transaction to cover both.
        /// </summary>
        protected OdbcCommandContext updateSequenceCommand;
        protected OdbcCommandContext selectSequenceCommand;
        protected OdbcCommandContext selectExternalCommand;

        protected OdbcCommandContext selectAssociateCommand;

        protected OdbcCommandContext deleteAllCommand;

        #endregion

        public OdbcSyncexternalappFactory(IFactoryProvider provider)
            : base()
        {
            table = "syncexternalapp";
            autonumber = false;

            this.provider = provider;
        }

        #region Command initialization

        /// <summary>
        /// Registers the extra named commands after the base ones; each name must be known to the
        /// initializer.
        /// </summary>
        protected override void InitializeCommands()
        {
            base.InitializeCommands();

            updateSequenceCommand = pool.RegisterCommand(
                () => { return initializer.GetCommand("UpdateSequence"); }
            );
            selectSequenceCommand = pool.RegisterCommand(
                () => { return initializer.GetCommand("SelectSequence"); }
            );
            selectExternalCommand = pool.RegisterCommand(
                () => { return initializer.GetCommand("SelectExternal"); }
            );
            selectAssociateCommand = pool.RegisterCommand(
                () => { return initializer.GetCommand("SelectAssociate"); }
            );
            deleteAllCommand = pool.RegisterCommand(
                () => { return initializer.GetCommand("DeleteAll"); }
            );
        }

        #endregion

        #region SelectExternal

        /// <summary>
        /// This is an iterator, so the query runs only when enumeration starts, and the pooled
        /// lease is held until the sequence is finished or the enumerator is disposed.
        /// </summary>
        public IEnumerable<Syncexternalapp> SelectExternal(string externalId)
        {
            using (var lease = selectExternalCommand.Acquire(pool))
            {
                lease.Command.Parameters[0].Value = externalId; // @Externalid

                foreach (var x in ReadManyModel<Syncexternalapp>(lease.Command.ExecuteReader()))
                    yield return x;
            }
        }

        public IEnumerable<Syncexternalapp> SelectExternal(string externalId, IConnectionContext connection)
        {
            using (var lease = selectExternalCommand.Acquire(connection, false))
            {
                lease.Command.Parameters[0].Value = externalId; // @Externalid

                foreach (var x in ReadManyModel<Syncexternalapp>(lease.Command.ExecuteReader()))
                    yield return x;
            }
        }

        #endregion

        #region SelectAssociate

        /// <summary>
        /// Same lazy, lease-held pattern as SelectExternal, filtered by an integer associate id
        /// bound to the single positional parameter.
        /// </summary>
        public IEnumerable<Syncexternalapp> SelectAssociate(int associateId)
        {
            using (var lease = selectAssociateCommand.Acquire(pool))
            {
                lease.Command.Parameters[0].Value = associateId; // @AssociateId

                foreach (var x in ReadManyModel<Syncexternalapp>(lease.Command.ExecuteReader()))
                    yield return x;
            }
        }

        public IEnumerable<Syncexternalapp> SelectAssociate(int associateId, IConnectionContext connection)
        {
            using (var lease = selectAssociateCommand.Acquire(connection, false))
            {
                lease.Command.Parameters[0].Value = associateId; // @AssociateId

                foreach (var x in ReadManyModel<Syncexternalapp>(lease.Command.ExecuteReader()))
                    yield return x;
            }
        }

        #endregion

        #region Delete all

        /// <summary>
        /// Returns true when at least one row was deleted, so an already empty table gives false.
        /// releaseConnection is handed to Acquire to say whether the lease should release the
        /// connection when it is disposed.
        /// </summary>
        private bool DeleteAll(IConnectionContext connection, bool releaseConnection)
        {
            using (var lease = deleteAllCommand.Acquire(connection, releaseConnection))
            {
                return lease.Command.ExecuteNonQuery() > 0;
            }
        }

        /// <summary>
        /// A connection owned by the caller is not released here.
        /// </summary>
        public bool DeleteAll(IConnectionContext connection)
        {
            return DeleteAll(connection, false);
        }

        /// <summary>
        /// Takes a shared connection from the pool itself and passes true, so the lease releases it
        /// after the delete.
        /// </summary>
        public bool DeleteAll()
        {
            return DeleteAll(pool.AcquireShared(-1), true);
        }

        #endregion

        /// <summary>
        /// Unlike the selection factories, this looks up and substitutes no table number, so both
        /// commands run as registered. The update runs first so that the scalar read in the same
        /// transaction returns the advanced value.
        /// </summary>
        public override object[] RequestPrimaryKey(IConnectionContext connection)
        {
            try
            {
                using (var updateSequenceLease = updateSequenceCommand.Acquire(connection, false))
                using (var selectSequenceLease = selectSequenceCommand.Acquire(connection, false))
                {
                    // The transaction is started on the update lease's connection and attached to
                    // both commands, which works only because both leases were acquired on the
                    // same caller connection.
                    using (var transaction = updateSequenceLease.Context.Connection.BeginTransaction())
                    {
                        updateSequenceLease.Command.Transaction = transaction;
                        selectSequenceLease.Command.Transaction = transaction;

                        updateSequenceLease.Command.ExecuteNonQuery();
                        var value = selectSequenceLease.Command.ExecuteScalar();

                        transaction.Commit();

                        return new object[] { value };
                    }
                }
            }
            catch
            {
                // Any failure yields null instead of an exception, and the uncommitted transaction
                // is rolled back when it is disposed.
                return null;
            }
        }
    }
}
