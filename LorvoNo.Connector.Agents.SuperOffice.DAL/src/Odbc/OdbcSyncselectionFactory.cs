/*
 * Reads and maintains rows of the syncselection table over ODBC and hands out new primary keys for
 * it from a sequence row keyed by the table's number. InitializeCommands registers each named
 * command with the pool, so it must have run before any query method; otherwise the command fields
 * are still null. Most queries come in two forms. One runs on a connection context the caller
 * supplies. The other runs on a pooled or shared connection obtained by the factory itself.
 * Single-row lookups return one model from ReadOneModel, and multi-row lookups stream models from
 * ReadManyModel.
 */
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using IPBusiness = LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using IPModelHandler = LorvoNo.Connector.Agents.SuperOffice.DAL.Utilities.ModelHandler;
using IPFactory = LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
    /// <summary>
    /// Besides the ISyncselectionFactory queries, it overrides RequestPrimaryKey so keys come from
    /// a database sequence rather than from autonumbering.
    /// </summary>
    public class OdbcSyncselectionFactory : OdbcFactory<IPBusiness.Syncselection>, IPFactory.ISyncselectionFactory
    {
        #region Fields

        /// <summary>
        /// Supplies the table number that RequestPrimaryKey needs for its sequence commands.
        /// </summary>
        private IPFactory.IFactoryProvider provider;

        /// <summary>
        /// Each field holds a pool registration for one named command, assigned in
        /// InitializeCommands and leased fresh for every call.
        /// </summary>
        protected OdbcCommandContext
            selectContactCommand,
            selectAssociateCommand,
            selectExternalGlobalCommand,
            selectExternalOneCommand,
            selectExternalInstanceKeyCommand,
            selectDeletedMembersCommand,
            selectSoftDeletedMembersCommand,
            deleteAllCommand,
            updateSequenceCommand,
            selectSequenceCommand,
            selectPhysicalTableIdCommand;

        /// <summary>
        /// Caches the table number after the first successful lookup. A value of 0 means not yet
        /// found, so the lookup is repeated on later calls.
        /// </summary>
        protected int physicalTableId;

        #endregion Fields

        #region Constructors

        public OdbcSyncselectionFactory(IPFactory.IFactoryProvider provider)
            : base()
        {
            // This table name is also the value passed to provider.GetTableNumber when a primary
            // key is requested.
            this.table = "syncselection";
            this.autonumber = false;
            this.manualPrimaryKey = false;
            this.provider = provider;
        }

        #endregion Constructors

        #region Methods

        protected override void  InitializeCommands()
        {
            // The base registrations run first, then this class adds its own commands to the same
            // pool.
            base.InitializeCommands();
            // Registers a delegate rather than a built command, so initializer.GetCommand is
            // called only when the pool needs to create the command.
            selectContactCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectContact"));
            selectAssociateCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectAssociate"));
            selectExternalGlobalCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectExternalGlobal"));
            selectExternalOneCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectExternalOne"));
            selectExternalInstanceKeyCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectExternalInstanceKey"));
            selectDeletedMembersCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectDeletedMembers"));
            selectSoftDeletedMembersCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectSoftDeletedMembers"));
            deleteAllCommand = pool.RegisterCommand(() => initializer.GetCommand("DeleteAll"));
            updateSequenceCommand = pool.RegisterCommand(() => initializer.GetCommand("UpdateSequence"));
            selectSequenceCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectSequence"));
            selectPhysicalTableIdCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectPhysicalTableId"));
        }

        /// <summary>
        /// Passes releaseConnection through to Acquire. The public overloads set it to true for a
        /// shared connection fetched here and to false for a connection the caller supplied.
        /// </summary>
        private IPBusiness.Syncselection SelectContact(int associateId, int contactId, int personId, IConnectionContext connection, bool releaseConnection)
        {
            using (OdbcCommandLease lease = selectContactCommand.Acquire(connection, releaseConnection))
            
            {
                // Parameters are filled by position, so this order (associate, contact, person)
                // must match the placeholder order in the SelectContact command text.
                lease.Command.Parameters[0].Value = associateId;
                lease.Command.Parameters[1].Value = contactId;
                lease.Command.Parameters[2].Value = personId;
                // Runs after all values are set, so every parameter is converted before execution.
                this.TypeConvertParameters(lease.Command);
                return ReadOneModel<IPBusiness.Syncselection>(lease.Command.ExecuteReader());
            }
        }

        public IPBusiness.Syncselection SelectContact(int associateId, int contactId, int personId, IConnectionContext connection)
        {
            return SelectContact(associateId, contactId, personId, connection, false);
        }

        public IPBusiness.Syncselection SelectContact(int associateId, int contactId, int personId)
        {
            // Uses pool.AcquireShared() and passes true, so the lease is told it may release a
            // connection this method obtained for itself.
            return SelectContact(associateId, contactId, personId, pool.AcquireShared(), true);
        }

        /// <summary>
        /// This is an iterator, so no command runs until the result is enumerated. The lease stays
        /// held until enumeration finishes or the enumerator is disposed, so callers should consume
        /// or dispose the sequence promptly.
        /// </summary>
        public IEnumerable<IPBusiness.Syncselection> SelectAssociate(int associateId)
        {
            // Acquires from the pool directly, unlike the single-row methods, which use
            // AcquireShared.
            using (OdbcCommandLease lease = selectAssociateCommand.Acquire(pool))
            
            {
                lease.Command.Parameters[0].Value = associateId;
                this.TypeConvertParameters(lease.Command);
                foreach (var item in ReadManyModel<IPBusiness.Syncselection>(lease.Command.ExecuteReader()))
                {
                    yield return item;
                }
            }
        }

        public IEnumerable<IPBusiness.Syncselection> SelectAssociate(int associateId, IConnectionContext connection)
        {
            // Passes false so the caller's connection context is not released when the lease ends.
            using (OdbcCommandLease lease = selectAssociateCommand.Acquire(connection, false))
            
            {
                lease.Command.Parameters[0].Value = associateId;
                this.TypeConvertParameters(lease.Command);
                foreach (var item in ReadManyModel<IPBusiness.Syncselection>(lease.Command.ExecuteReader()))
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Looks up by external id alone, with no associate filter, so the sequence may hold rows
        /// for several associates.
        /// </summary>
        public IEnumerable<IPBusiness.Syncselection> SelectExternalGlobal(string externalId)
        {
            using (OdbcCommandLease lease = selectExternalGlobalCommand.Acquire(pool))
            
            {
                lease.Command.Parameters[0].Value = externalId;
                this.TypeConvertParameters(lease.Command);
                foreach (var item in ReadManyModel<IPBusiness.Syncselection>(lease.Command.ExecuteReader()))
                {
                    yield return item;
                }
            }
        }

        public IEnumerable<IPBusiness.Syncselection> SelectExternalGlobal(string externalId, IConnectionContext connection)
        {
            using (OdbcCommandLease lease = selectExternalGlobalCommand.Acquire(connection, false))
            
            {
                lease.Command.Parameters[0].Value = externalId;
                this.TypeConvertParameters(lease.Command);
                foreach (var item in ReadManyModel<IPBusiness.Syncselection>(lease.Command.ExecuteReader()))
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Narrows the external id lookup to one associate and reads a single model.
        /// </summary>
        private IPBusiness.Syncselection SelectExternalOne(int associateId, string externalId, IConnectionContext connection, bool releaseConnection)
        {
            using (OdbcCommandLease lease = selectExternalOneCommand.Acquire(connection, releaseConnection))
            
            {
                lease.Command.Parameters[0].Value = associateId;
                lease.Command.Parameters[1].Value = externalId;
                this.TypeConvertParameters(lease.Command);
                return ReadOneModel<IPBusiness.Syncselection>(lease.Command.ExecuteReader());
            }
        }

        public IPBusiness.Syncselection SelectExternalOne(int associateId, string externalId, IConnectionContext connection)
        {
            return SelectExternalOne(associateId, externalId, connection, false);
        }

        public IPBusiness.Syncselection SelectExternalOne(int associateId, string externalId)
        {
            return SelectExternalOne(associateId, externalId, pool.AcquireShared(), true);
        }

        /// <summary>
        /// Same shape as SelectExternalOne, but the string is bound as an external instance id
        /// against its own command.
        /// </summary>
        private IPBusiness.Syncselection SelectExternalInstanceKey(int associateId, string externalInstanceId, IConnectionContext connection, bool releaseConnection)
        {
            using (OdbcCommandLease lease = selectExternalInstanceKeyCommand.Acquire(connection, releaseConnection))
            
            {
                lease.Command.Parameters[0].Value = associateId;
                lease.Command.Parameters[1].Value = externalInstanceId;
                this.TypeConvertParameters(lease.Command);
                return ReadOneModel<IPBusiness.Syncselection>(lease.Command.ExecuteReader());
            }
        }

        public IPBusiness.Syncselection SelectExternalInstanceKey(int associateId, string externalInstanceId, IConnectionContext connection)
        {
            return SelectExternalInstanceKey(associateId, externalInstanceId, connection, false);
        }

        public IPBusiness.Syncselection SelectExternalInstanceKey(int associateId, string externalInstanceId)
        {
            return SelectExternalInstanceKey(associateId, externalInstanceId, pool.AcquireShared(), true);
        }

        /// <summary>
        /// Binds associate first and search category second. Like the other iterators, it executes
        /// only when enumerated.
        /// </summary>
        public IEnumerable<IPBusiness.Syncselection> SelectDeletedMembers(int associateId, int searchCatId)
        {
            using (OdbcCommandLease lease = selectDeletedMembersCommand.Acquire(pool))
            
            {
                lease.Command.Parameters[0].Value = associateId;
                lease.Command.Parameters[1].Value = searchCatId;
                this.TypeConvertParameters(lease.Command);
                foreach (var item in ReadManyModel<IPBusiness.Syncselection>(lease.Command.ExecuteReader()))
                {
                    yield return item;
                }
            }
        }

        public IEnumerable<IPBusiness.Syncselection> SelectDeletedMembers(int associateId, int searchCatId, IConnectionContext connection)
        {
            using (OdbcCommandLease lease = selectDeletedMembersCommand.Acquire(connection, false))
            
            {
                lease.Command.Parameters[0].Value = associateId;
                lease.Command.Parameters[1].Value = searchCatId;
                this.TypeConvertParameters(lease.Command);
                foreach (var item in ReadManyModel<IPBusiness.Syncselection>(lease.Command.ExecuteReader()))
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Same parameters and order as SelectDeletedMembers, run against the separate
        /// SelectSoftDeletedMembers command.
        /// </summary>
        public IEnumerable<IPBusiness.Syncselection> SelectSoftDeletedMembers(int associateId, int searchCatId)
        {
            using (OdbcCommandLease lease = selectSoftDeletedMembersCommand.Acquire(pool))
            
            {
                lease.Command.Parameters[0].Value = associateId;
                lease.Command.Parameters[1].Value = searchCatId;
                this.TypeConvertParameters(lease.Command);
                foreach (var item in ReadManyModel<IPBusiness.Syncselection>(lease.Command.ExecuteReader()))
                {
                    yield return item;
                }
            }
        }

        public IEnumerable<IPBusiness.Syncselection> SelectSoftDeletedMembers(int associateId, int searchCatId, IConnectionContext connection)
        {
            using (OdbcCommandLease lease = selectSoftDeletedMembersCommand.Acquire(connection, false))
            
            {
                lease.Command.Parameters[0].Value = associateId;
                lease.Command.Parameters[1].Value = searchCatId;
                this.TypeConvertParameters(lease.Command);
                foreach (var item in ReadManyModel<IPBusiness.Syncselection>(lease.Command.ExecuteReader()))
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Has no parameters to set but still calls TypeConvertParameters, matching the other
        /// commands.
        /// </summary>
        private bool DeleteAll(IConnectionContext connection, bool releaseConnection)
        {
            using (OdbcCommandLease lease = deleteAllCommand.Acquire(connection, releaseConnection))
            
            {
                this.TypeConvertParameters(lease.Command);
                // Returns true only if at least one row was affected, so running it on an already
                // empty table returns false.
                return lease.Command.ExecuteNonQuery() > 0;
            }
        }

        public bool DeleteAll(IConnectionContext connection)
        {
            return DeleteAll(connection, false);
        }

        public bool DeleteAll()
        {
            return DeleteAll(pool.AcquireShared(), true);
        }

        /// <summary>
        /// Produces the next key as a one-element array. It returns null when the table number
        /// cannot be found or when any step throws.
        /// </summary>
        public override object[] RequestPrimaryKey(IConnectionContext connection)
        {
            // Looks up the table number once and caches it. A 0 result is not cached as found, so
            // the next call tries again.
            if (physicalTableId == 0)
            {
                physicalTableId = provider.GetTableNumber(connection, this.table);
            }
            // Without a table number the sequence commands have nothing to substitute, so no key
            // can be produced.
            if (physicalTableId == 0)
                return null;
            
            OdbcCommandLease updateLease = null;
            OdbcCommandLease selectLease = null;
            OdbcTransaction transaction = null;
            try
            {
                updateLease = updateSequenceCommand.Acquire(connection, false);
                // Both leases use the same connection context, so the select can join the
                // transaction started on the update lease's connection.
                selectLease = selectSequenceCommand.Acquire(connection, false);
                // The update and the select run in one transaction, so the value read back is the
                // one this update wrote before anything is committed.
                transaction = updateLease.Context.Connection.BeginTransaction();
                updateLease.Command.Transaction = transaction;
                // Replaces the placeholder with the cached number in the command text. For
                // example, a table number of 42 turns "@__tableId__@" into "42".
                updateLease.Command.CommandText = updateLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());
                selectLease.Command.Transaction = transaction;
                selectLease.Command.CommandText = selectLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());
                // The sequence row is updated first. The scalar read after it is the new value,
                // which is returned as the key.
                updateLease.Command.ExecuteNonQuery();
                var nextVal = selectLease.Command.ExecuteScalar();
                // The key is committed before it is returned, so a key handed out is never rolled
                // back.
                transaction.Commit();
                return new object[] { nextVal };
            }
            catch
            {
                // Any exception, whether from acquiring a lease, starting the transaction or
                // running a command, is swallowed, and the caller sees null.
                return null;
            }
            finally
            {
                // Both leases are disposed even after a failure. The null checks cover the case
                // where acquiring the first lease threw.
                // Disposing a transaction that was not committed rolls it back.
                transaction?.Dispose();
                updateLease?.Dispose();
                selectLease?.Dispose();
            }
        }

        #endregion Methods
    }
}
