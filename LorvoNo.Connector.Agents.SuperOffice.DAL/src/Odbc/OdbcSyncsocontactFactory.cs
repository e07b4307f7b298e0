/*
 * Reads and deletes rows of the syncsocontact table over ODBC and hands out new primary key values
 * for it. Each query uses a named command registered with the pool. It binds its values by
 * position, calls TypeConvertParameters, executes, and maps the rows through ReadOneModel or
 * ReadManyModel. Overloads without a connection take one from the pool and release it afterwards,
 * while overloads given a connection leave it open. Methods that return many rows are iterators,
 * so the query runs only when enumeration starts, and the lease is held until enumeration ends or
 * the enumerator is disposed. RequestPrimaryKey resolves and caches the table's number through the
 * provider, then bumps and reads a sequence inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Odbc;
using System.Runtime.CompilerServices;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Obj;
using CalbeNia.DAL.Odbc;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
    /// <summary>
    /// Individual database factory for table: syncsocontact
    /// </summary>
    public class OdbcSyncsocontactFactory : OdbcFactory<Syncsocontact>, ISyncsocontactFactory
    {
        #region Attributes
		/// <summary>
		/// Used only by RequestPrimaryKey, to turn the table name into the number that is
		/// substituted into the sequence commands.
		/// </summary>
		private IFactoryProvider provider;
		#endregion

        #region Commands
        /// <summary>
        /// Each context below is filled by InitializeCommands and is later asked for a lease that
        /// carries a ready command for one call.
        /// </summary>
        protected OdbcCommandContext selectContactCommand;
        protected OdbcCommandContext selectAssociateCommand;
        protected OdbcCommandContext selectDeletedContactsCommand;
        protected OdbcCommandContext selectSoftDeletedContactsCommand;
        protected OdbcCommandContext selectStaleContactsCommand;
        protected OdbcCommandContext selectExternalGlobalCommand;
        protected OdbcCommandContext selectExternalOneCommand;
        protected OdbcCommandContext selectExternalInstanceKeyCommand;
        protected OdbcCommandContext deleteAllCommand;

        protected OdbcCommandContext updateSequenceCommand;
        protected OdbcCommandContext selectSequenceCommand;
        protected OdbcCommandContext selectPhysicalTableIdCommand;
        /// <summary>
        /// Zero means the table number is not known yet. RequestPrimaryKey retries the lookup on
        /// every call while it stays zero and keeps the first non-zero result.
        /// </summary>
        protected int physicalTableId;

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="provider">Factory provider</param>
        public OdbcSyncsocontactFactory(IFactoryProvider provider)
        {
            // The same name is passed to provider.GetTableNumber when a primary key is requested.
            this.table = "syncsocontact";
            this.autonumber = false;
            this.manualPrimaryKey = false;
            this.provider = provider;
        }
        #endregion

        #region Logical methods
        /// <summary>
        /// Initialize commands
        /// </summary>
        protected override void InitializeCommands()
        {
            // Inherited commands are registered first, and the table-specific ones follow on the
            // same pool.
            base.InitializeCommands();

            // Each name passed to initializer.GetCommand must match a command definition known to
            // the initializer. The lambda is handed to the pool instead of a built command.
            selectContactCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectContact"));
            selectAssociateCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectAssociate"));
            selectDeletedContactsCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectDeletedContacts"));
            selectSoftDeletedContactsCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectSoftDeletedContacts"));
            selectStaleContactsCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectStaleContacts"));
            selectExternalGlobalCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectExternalGlobal"));
            selectExternalOneCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectExternalOne"));
            selectExternalInstanceKeyCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectExternalInstanceKey"));
            deleteAllCommand = pool.RegisterCommand(() => initializer.GetCommand("DeleteAll"));

            updateSequenceCommand = pool.RegisterCommand(() => initializer.GetCommand("UpdateSequence"));
            selectSequenceCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectSequence"));
            selectPhysicalTableIdCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectPhysicalTableId"));
        }
        /// <summary>
        /// Read a Syncsocontact by associate, contact and person
        /// </summary>
        private Syncsocontact SelectContact(Int32 associateId, Int32 contactId, Int32 personId, IConnectionContext connection, bool releaseConnection)
        {
            // Starts as null so the finally block can tell whether Acquire got as far as returning
            // a lease.
            OdbcCommandLease lease = null;
            try
            {
                // The public overloads pass true only for a connection they took from
                // pool.AcquireShared(), so a connection supplied by the caller is never flagged
                // for release.
                lease = selectContactCommand.Acquire(connection, releaseConnection);

                ((OdbcParameter)lease.Command.Parameters[0]).Value = associateId;
                ((OdbcParameter)lease.Command.Parameters[1]).Value = contactId;
                ((OdbcParameter)lease.Command.Parameters[2]).Value = personId;

                // Runs after all values are set and before execution, so the conversion sees the
                // final parameter values.
                TypeConvertParameters(lease.Command);
                // Execute command
                OdbcDataReaderEx reader = lease.Command.ExecuteReader();
                // Read result
                return ReadOneModel<Syncsocontact>(reader);
            }
            finally
            {
                // Disposes the lease even when ExecuteReader or ReadOneModel throws, so the
                // command and connection are handed back on every path.
                if (lease != null)
                {
                    lease.Dispose();
                    lease = null;
                }
            }
        }
        /// <summary>
        /// Read a Syncsocontact by associate, contact and person
        /// </summary>
        public Syncsocontact SelectContact(Int32 associateId, Int32 contactId, Int32 personId, IConnectionContext connection)
        {
            // Uses the caller's connection and leaves it open, which lets this read take part in
            // whatever the caller is doing on that connection.
            return SelectContact(associateId, contactId, personId, connection, false);
        }
        /// <summary>
        /// Read a Syncsocontact by associate, contact and person
        /// </summary>
        public Syncsocontact SelectContact(Int32 associateId, Int32 contactId, Int32 personId)
        {
            // Takes a shared pooled connection and sets releaseConnection to true, so disposing
            // the lease also hands the connection back.
            return SelectContact(associateId, contactId, personId, pool.AcquireShared(), true);
        }
        /// <summary>
        /// Read all objects mapped to a Syncsocontact by Associate_Associate_Id
        /// </summary>
        public IEnumerable<Syncsocontact> SelectAssociate(Int32 associateId)
        {
            // Because this method is an iterator, nothing here runs until the first MoveNext. The
            // lease and reader stay open while the caller enumerates and are disposed when the
            // loop ends or the enumerator is disposed early.
            using (OdbcCommandLease lease = selectAssociateCommand.Acquire(pool))
            {
                ((OdbcParameter)lease.Command.Parameters[0]).Value = associateId;

                TypeConvertParameters(lease.Command);
                // Execute command
                OdbcDataReaderEx reader = lease.Command.ExecuteReader();
                // Read result
                IEnumerable<Syncsocontact> result = ReadManyModel<Syncsocontact>(reader);
                // Rows are passed on one at a time as ReadManyModel yields them, not gathered into
                // a list first.
                foreach (Syncsocontact model in result) yield return model;
            }
            yield break;
        }
        /// <summary>
        /// Read all objects mapped to a Syncsocontact by Associate_Associate_Id
        /// </summary>
        public IEnumerable<Syncsocontact> SelectAssociate(Int32 associateId, IConnectionContext connection)
        {
            // The same as the pooled overload, except that the lease is taken on the caller's
            // connection with release set to false, so the connection stays open after
            // enumeration.
            using (OdbcCommandLease lease = selectAssociateCommand.Acquire(connection, false))
            {
                ((OdbcParameter)lease.Command.Parameters[0]).Value = associateId;

                TypeConvertParameters(lease.Command);
                // Execute command
                OdbcDataReaderEx reader = lease.Command.ExecuteReader();
                // Read result
                IEnumerable<Syncsocontact> result = ReadManyModel<Syncsocontact>(reader);
                // If the caller stops enumerating early and disposes the enumerator, the using
                // block still disposes the lease.
                foreach (Syncsocontact model in result) yield return model;
            }
            yield break;
        }
        /// <summary>
        /// SelectDeletedContacts.
        /// </summary>
        public IEnumerable<SyncsocontactDeleted> SelectDeletedContacts(Int32 associateId0, Int32 associateId1, Int32 associateId2, Int32 associateId3)
        {
            // The four associate ids are bound to parameters 0 to 3 in argument order, so swapping
            // arguments changes which placeholder each value fills. Rows are mapped to
            // SyncsocontactDeleted instead of Syncsocontact.
            using (OdbcCommandLease lease = selectDeletedContactsCommand.Acquire(pool))
            {
                ((OdbcParameter)lease.Command.Parameters[0]).Value = associateId0;
                ((OdbcParameter)lease.Command.Parameters[1]).Value = associateId1;
                ((OdbcParameter)lease.Command.Parameters[2]).Value = associateId2;
                ((OdbcParameter)lease.Command.Parameters[3]).Value = associateId3;

                TypeConvertParameters(lease.Command);
                // Execute command
                OdbcDataReaderEx reader = lease.Command.ExecuteReader();
                // Read result
                IEnumerable<SyncsocontactDeleted> result = ReadManyModel<SyncsocontactDeleted>(reader);
                foreach (SyncsocontactDeleted model in result) yield return model;
            }
            yield break;
        }
        /// <summary>
        /// SelectDeletedContacts.
        /// </summary>
        public IEnumerable<SyncsocontactDeleted> SelectDeletedContacts(Int32 associateId0, Int32 associateId1, Int32 associateId2, Int32 associateId3, IConnectionContext connection)
        {
            // The caller's connection is used and not released. Like every iterator here, the
            // query waits until enumeration begins, so the connection must still be open at that
            // point.
            using (OdbcCommandLease lease = selectDeletedContactsCommand.Acquire(connection, false))
            {
                ((OdbcParameter)lease.Command.Parameters[0]).Value = associateId0;
                ((OdbcParameter)lease.Command.Parameters[1]).Value = associateId1;
                ((OdbcParameter)lease.Command.Parameters[2]).Value = associateId2;
                ((OdbcParameter)lease.Command.Parameters[3]).Value = associateId3;

                TypeConvertParameters(lease.Command);
                // Execute command
                OdbcDataReaderEx reader = lease.Command.ExecuteReader();
                // Read result
                IEnumerable<SyncsocontactDeleted> result = ReadManyModel<SyncsocontactDeleted>(reader);
                foreach (SyncsocontactDeleted model in result) yield return model;
            }
            yield break;
        }
        /// <summary>
        /// SelectSoftDeletedContacts.
        /// </summary>
        public IEnumerable<SyncsocontactDeleted> SelectSoftDeletedContacts(Int32 associateId)
        {
            // Takes a single associate id, bound to parameter 0, and maps the result to
            // SyncsocontactDeleted like SelectDeletedContacts.
            using (OdbcCommandLease lease = selectSoftDeletedContactsCommand.Acquire(pool))
            {
                ((OdbcParameter)lease.Command.Parameters[0]).Value = associateId;

                TypeConvertParameters(lease.Command);
                // Execute command
                OdbcDataReaderEx reader = lease.Command.ExecuteReader();
                // Read result
                IEnumerable<SyncsocontactDeleted> result = ReadManyModel<SyncsocontactDeleted>(reader);
                foreach (SyncsocontactDeleted model in result) yield return model;
            }
            yield break;
        }
        /// <summary>
        /// SelectSoftDeletedContacts.
        /// </summary>
        public IEnumerable<SyncsocontactDeleted> SelectSoftDeletedContacts(Int32 associateId, IConnectionContext connection)
        {
            // The connection-bound variant of the soft-deleted query. The lease is tied to the
            // caller's connection and is not released to the pool.
            using (OdbcCommandLease lease = selectSoftDeletedContactsCommand.Acquire(connection, false))
            {
                ((OdbcParameter)lease.Command.Parameters[0]).Value = associateId;

                TypeConvertParameters(lease.Command);
                // Execute command
                OdbcDataReaderEx reader = lease.Command.ExecuteReader();
                // Read result
                IEnumerable<SyncsocontactDeleted> result = ReadManyModel<SyncsocontactDeleted>(reader);
                foreach (SyncsocontactDeleted model in result) yield return model;
            }
            yield break;
        }
        /// <summary>
        /// SelectStaleContacts.
        /// </summary>
        public IEnumerable<SyncsocontactDeleted> SelectStaleContacts(Int32 associateId0, Int32 associateId1, Int32 associateId2, Int32 associateId3)
        {
            // Has the same four-id parameter layout and SyncsocontactDeleted result type as
            // SelectDeletedContacts, but runs the SelectStaleContacts command.
            using (OdbcCommandLease lease = selectStaleContactsCommand.Acquire(pool))
            {
                ((OdbcParameter)lease.Command.Parameters[0]).Value = associateId0;
                ((OdbcParameter)lease.Command.Parameters[1]).Value = associateId1;
                ((OdbcParameter)lease.Command.Parameters[2]).Value = associateId2;
                ((OdbcParameter)lease.Command.Parameters[3]).Value = associateId3;

                TypeConvertParameters(lease.Command);
                // Execute command
                OdbcDataReaderEx reader = lease.Command.ExecuteReader();
                // Read result
                IEnumerable<SyncsocontactDeleted> result = ReadManyModel<SyncsocontactDeleted>(reader);
                foreach (SyncsocontactDeleted model in result) yield return model;
            }
            yield break;
        }
        /// <summary>
        /// SelectStaleContacts.
        /// </summary>
        public IEnumerable<SyncsocontactDeleted> SelectStaleContacts(Int32 associateId0, Int32 associateId1, Int32 associateId2, Int32 associateId3, IConnectionContext connection)
        {
            // Binds the ids in the same positional order as the pooled overload, on the caller's
            // connection.
            using (OdbcCommandLease lease = selectStaleContactsCommand.Acquire(connection, false))
            {
                ((OdbcParameter)lease.Command.Parameters[0]).Value = associateId0;
                ((OdbcParameter)lease.Command.Parameters[1]).Value = associateId1;
                ((OdbcParameter)lease.Command.Parameters[2]).Value = associateId2;
                ((OdbcParameter)lease.Command.Parameters[3]).Value = associateId3;

                TypeConvertParameters(lease.Command);
                // Execute command
                OdbcDataReaderEx reader = lease.Command.ExecuteReader();
                // Read result
                IEnumerable<SyncsocontactDeleted> result = ReadManyModel<SyncsocontactDeleted>(reader);
                foreach (SyncsocontactDeleted model in result) yield return model;
            }
            yield break;
        }
        /// <summary>
        /// Read all objects mapped to a Syncsocontact by External_Id
        /// </summary>
        public IEnumerable<Syncsocontact> SelectExternalGlobal(String externalId)
        {
            // Filters on the external id alone, with no associate, so several rows may come back
            // for one external id.
            using (OdbcCommandLease lease = selectExternalGlobalCommand.Acquire(pool))
            {
                ((OdbcParameter)lease.Command.Parameters[0]).Value = externalId;

                TypeConvertParameters(lease.Command);
                // Execute command
                OdbcDataReaderEx reader = lease.Command.ExecuteReader();
                // Read result
                IEnumerable<Syncsocontact> result = ReadManyModel<Syncsocontact>(reader);
                foreach (Syncsocontact model in result) yield return model;
            }
            yield break;
        }
        /// <summary>
        /// Read all objects mapped to a Syncsocontact by External_Id
        /// </summary>
        public IEnumerable<Syncsocontact> SelectExternalGlobal(String externalId, IConnectionContext connection)
        {
            // Binds the external id as parameter 0 on the caller's connection, which stays open
            // afterwards.
            using (OdbcCommandLease lease = selectExternalGlobalCommand.Acquire(connection, false))
            {
                ((OdbcParameter)lease.Command.Parameters[0]).Value = externalId;

                TypeConvertParameters(lease.Command);
                // Execute command
                OdbcDataReaderEx reader = lease.Command.ExecuteReader();
                // Read result
                IEnumerable<Syncsocontact> result = ReadManyModel<Syncsocontact>(reader);
                foreach (Syncsocontact model in result) yield return model;
            }
            yield break;
        }
        /// <summary>
        /// Read a Syncsocontact by associate and external id
        /// </summary>
        private Syncsocontact SelectExternalOne(Int32 associateId, String externalId, IConnectionContext connection, bool releaseConnection)
        {
            // Uses the same lease handling as the private SelectContact: a null start and disposal
            // in finally.
            OdbcCommandLease lease = null;
            try
            {
                // Associate id goes to parameter 0 and external id to parameter 1, narrowing the
                // lookup that SelectExternalGlobal does on the external id alone.
                lease = selectExternalOneCommand.Acquire(connection, releaseConnection);

                ((OdbcParameter)lease.Command.Parameters[0]).Value = associateId;
                ((OdbcParameter)lease.Command.Parameters[1]).Value = externalId;

                // This runs before ExecuteReader so the string and integer values are converted
                // before the driver sees them.
                TypeConvertParameters(lease.Command);
                // Execute command
                OdbcDataReaderEx reader = lease.Command.ExecuteReader();
                // Read result
                return ReadOneModel<Syncsocontact>(reader);
            }
            finally
            {
                // The lease is released whether the read succeeds or throws. With
                // releaseConnection set, this also frees the shared pooled connection.
                if (lease != null)
                {
                    lease.Dispose();
                    lease = null;
                }
            }
        }
        /// <summary>
        /// Read a Syncsocontact by associate and external id
        /// </summary>
        public Syncsocontact SelectExternalOne(Int32 associateId, String externalId, IConnectionContext connection)
        {
            // Does not release the connection, so several lookups can share one caller-managed
            // connection.
            return SelectExternalOne(associateId, externalId, connection, false);
        }
        /// <summary>
        /// Read a Syncsocontact by associate and external id
        /// </summary>
        public Syncsocontact SelectExternalOne(Int32 associateId, String externalId)
        {
            // A shared connection is taken for this single read and released when the lease is
            // disposed.
            return SelectExternalOne(associateId, externalId, pool.AcquireShared(), true);
        }
        /// <summary>
        /// Read a Syncsocontact by associate and external instance id
        /// </summary>
        private Syncsocontact SelectExternalInstanceKey(Int32 associateId, String externalInstanceId, IConnectionContext connection, bool releaseConnection)
        {
            // Same shape as SelectExternalOne, but the second parameter is an external instance id
            // run through the SelectExternalInstanceKey command.
            OdbcCommandLease lease = null;
            try
            {
                // Parameter 0 is the associate id and parameter 1 the external instance id.
                lease = selectExternalInstanceKeyCommand.Acquire(connection, releaseConnection);

                ((OdbcParameter)lease.Command.Parameters[0]).Value = associateId;
                ((OdbcParameter)lease.Command.Parameters[1]).Value = externalInstanceId;

                // Conversion is applied to both bound values before the single-row read.
                TypeConvertParameters(lease.Command);
                // Execute command
                OdbcDataReaderEx reader = lease.Command.ExecuteReader();
                // Read result
                return ReadOneModel<Syncsocontact>(reader);
            }
            finally
            {
                // Cleanup mirrors the other single-row readers, so the lease is never left checked
                // out.
                if (lease != null)
                {
                    lease.Dispose();
                    lease = null;
                }
            }
        }
        /// <summary>
        /// Read a Syncsocontact by associate and external instance id
        /// </summary>
        public Syncsocontact SelectExternalInstanceKey(Int32 associateId, String externalInstanceId, IConnectionContext connection)
        {
            // The caller keeps ownership of the connection.
            return SelectExternalInstanceKey(associateId, externalInstanceId, connection, false);
        }
        /// <summary>
        /// Read a Syncsocontact by associate and external instance id
        /// </summary>
        public Syncsocontact SelectExternalInstanceKey(Int32 associateId, String externalInstanceId)
        {
            // Uses a pooled connection that is released once the row is read.
            return SelectExternalInstanceKey(associateId, externalInstanceId, pool.AcquireShared(), true);
        }
        /// <summary>
        /// Delete all objects in a Syncsocontact
        /// </summary>
        /// <returns>True if the operation was successful</returns>
        private Boolean DeleteAll(IConnectionContext connection, bool releaseConnection)
        {
            // The using block hands the lease back even when ExecuteNonQuery throws. No parameters
            // are bound, but conversion still runs for uniformity.
            using (OdbcCommandLease lease = deleteAllCommand.Acquire(connection, releaseConnection))
            {
                TypeConvertParameters(lease.Command);

                // Execute command
                if(lease.Command.ExecuteNonQuery() > 0) return true;
            }
            // Reached when no rows were affected. An already empty table therefore yields false
            // even though the statement succeeded, while deleting 3 rows yields true.
            return false;
        }
        /// <summary>
        /// Delete all objects in a Syncsocontact
        /// </summary>
        /// <returns>True if the operation was successful</returns>
        public Boolean DeleteAll(IConnectionContext connection)
        {
            // Lets the delete run on a connection the caller controls, for example alongside other
            // statements on it.
            return DeleteAll(connection, false);
        }
        /// <summary>
        /// Delete all objects in a Syncsocontact
        /// </summary>
        /// <returns>True if the operation was successful</returns>
        public Boolean DeleteAll()
        {
            // Runs the delete on a shared pooled connection and releases it afterwards.
            return DeleteAll(pool.AcquireShared(), true);
        }
        /// <summary>
        /// Returns a one-element key array holding whatever the sequence query yields, or null when
        /// the table number resolves to zero or any step fails, so callers cannot tell those two
        /// null cases apart.
        /// </summary>
        public override object[] RequestPrimaryKey(IConnectionContext connection)
        {
            // The lookup is cached only once it is non-zero. A zero result is not stored as known
            // and is looked up again on the next call.
            if (physicalTableId == 0) physicalTableId = provider.GetTableNumber(connection, table);

            // Without a table number the sequence commands cannot be targeted, so no key is
            // produced.
            if (physicalTableId == 0) return null;

            OdbcCommandLease updater = null;
            OdbcCommandLease reader = null;
            OdbcTransaction transaction = null;
            try
            {
                // Both leases are taken on the same caller connection with release set to false,
                // so the connection is not returned to the pool by this method.
                updater = updateSequenceCommand.Acquire(connection, false);
                reader = selectSequenceCommand.Acquire(connection, false);

                // The transaction is begun on the updater's connection and assigned to both
                // commands, so the increment and the read happen as one unit.
                transaction = updater.Context.Connection.BeginTransaction();
                updater.Command.Transaction = transaction;
                // The token is replaced with the decimal table number; for example, a
                // physicalTableId of 42 turns @__tableId__@ into 42 in the SQL text.
                updater.Command.CommandText = updater.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

                reader.Command.Transaction = transaction;
                reader.Command.CommandText = reader.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

                // The update must run before the read so that the scalar query, inside the same
                // transaction, returns the value just written.
                updater.Command.ExecuteNonQuery();
                // ExecuteScalar gives the first column of the first row, and that object is
                // returned unconverted as the single key element.
                object newKeyValue = reader.Command.ExecuteScalar();

                // Committing makes the new sequence value permanent before it is handed out.
                transaction.Commit();

                return (new[] { newKeyValue });
            }
            catch
            {
                // Any exception from acquiring, executing or committing lands here. A rollback is
                // attempted and its own failure is swallowed, so the method reports failure only
                // through its null return.
                if (transaction != null)
                {
                    try { transaction.Rollback(); } catch { }
                }
                return null;
            }
            finally
            {
                // The transaction is disposed before the two leases, on every path, including when
                // it was never started.
                if (transaction != null) transaction.Dispose();
                if (updater != null) updater.Dispose();
                if (reader != null) reader.Dispose();
            }
        }
        #endregion
    }
}
