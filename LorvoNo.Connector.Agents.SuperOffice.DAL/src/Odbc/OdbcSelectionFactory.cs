/*
 * Reads and creates rows of the selection table over ODBC, on top of a generic base factory that
 * supplies the command pool, the named command initializer and model mapping. InitializeCommands
 * registers the factory's named commands with the pool. The query methods then lease one of them,
 * fill its parameters by position and stream mapped rows back. RequestPrimaryKey builds a new key
 * in two stages: it resolves the table's number once through the provider, then advances and reads
 * a sequence inside one transaction on the caller's connection.
 */
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using System;
using System.Collections.Generic;
using System.Data.Odbc;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
    public class OdbcSelectionFactory : OdbcFactory<Selection>, ISelectionFactory
    {
        /// <summary>
        /// Used only in RequestPrimaryKey, to turn the table name into the table number that the
        /// sequence commands need.
        /// </summary>
        private IFactoryProvider provider;

        #region Commands

        protected OdbcCommandContext selectNewMembersCommand;

        protected OdbcCommandContext selectSoftDeleteNewMembersCommand;

        protected OdbcCommandContext updateSequenceCommand;
        protected OdbcCommandContext selectSequenceCommand;
        protected OdbcCommandContext selectPhysicalTableIdCommand;

        #endregion

        /// <summary>
        /// Cached table number, where 0 means not yet resolved, so the lookup repeats on each key
        /// request until the provider returns a non-zero value.
        /// </summary>
        protected int physicalTableId;

        public OdbcSelectionFactory(IFactoryProvider provider)
            : base()
        {
            // The table name is also the lookup key passed to provider.GetTableNumber in
            // RequestPrimaryKey.
            table = "selection";
            autonumber = false;
            manualPrimaryKey = false;

            this.provider = provider;
        }

        #region Command initialization

        /// <summary>
        /// Runs the base registration first, then adds this factory's own commands. Each lambda
        /// fetches its command by name from the initializer when the pool calls it, so every name
        /// here must exist in the command definitions.
        /// </summary>
        protected override void InitializeCommands()
        {
            base.InitializeCommands();

            selectNewMembersCommand = pool.RegisterCommand(
                () => { return initializer.GetCommand("SelectNewMembers"); }
            );
            selectSoftDeleteNewMembersCommand = pool.RegisterCommand(
                () => { return initializer.GetCommand("SelectSoftDeleteNewMembers"); }
            );

            updateSequenceCommand = pool.RegisterCommand(
                () => { return initializer.GetCommand("UpdateSequence"); }
            );
            selectSequenceCommand = pool.RegisterCommand(
                () => { return initializer.GetCommand("SelectSequence"); }
            );
            selectPhysicalTableIdCommand = pool.RegisterCommand(
                () => { return initializer.GetCommand("SelectPhysicalTableId"); }
            );
        }

        #endregion

        #region SelectNewMembers

        /// <summary>
        /// This is an iterator, so nothing runs until enumeration starts. The pooled lease stays
        /// held until the sequence is fully read or the enumerator is disposed, so a caller that
        /// stops early should dispose the enumerator.
        /// </summary>
        public IEnumerable<SelectionNewMembersTuple> SelectNewMembers(int associateId, int searchCategoryId)
        {
            using (var lease = selectNewMembersCommand.Acquire(pool))
            {
                // Parameters are set by position, so their order must match the order of the
                // placeholders in the command text.
                lease.Command.Parameters[0].Value = associateId; // @AssociateId
                lease.Command.Parameters[1].Value = searchCategoryId; // @SearchCategoryId
                // Conversion runs after both values are set and before execution, so it applies to
                // the final values.
                TypeConvertParameters(lease.Command);

                foreach (var x in ReadManyModel<SelectionNewMembersTuple>(lease.Command.ExecuteReader()))
                    yield return x;
            }
        }

        /// <summary>
        /// Runs the same query on a caller-supplied connection and passes false, the flag that
        /// DeleteAll in the syncexternalapp factory names releaseConnection, so the lease leaves
        /// that connection to the caller.
        /// </summary>
        public IEnumerable<SelectionNewMembersTuple> SelectNewMembers(int associateId, int searchCategoryId, IConnectionContext connection)
        {
            using (var lease = selectNewMembersCommand.Acquire(connection, false))
            {
                lease.Command.Parameters[0].Value = associateId; // @AssociateId
                lease.Command.Parameters[1].Value = searchCategoryId;  // @SearchCategoryId
                TypeConvertParameters(lease.Command);

                foreach (var x in ReadManyModel<SelectionNewMembersTuple>(lease.Command.ExecuteReader()))
                    yield return x;
            }
        }

        #endregion

        #region SelectSoftDeleteNewMembers

        /// <summary>
        /// Same shape as SelectNewMembers, including the lazily held lease, but it runs the
        /// soft-delete query and maps to the same tuple type.
        /// </summary>
        public IEnumerable<SelectionNewMembersTuple> SelectSoftDeleteNewMembers(int associateId, int searchCategoryId)
        {
            using (var lease = selectSoftDeleteNewMembersCommand.Acquire(pool))
            {
                lease.Command.Parameters[0].Value = associateId; // @AssociateId
                lease.Command.Parameters[1].Value = searchCategoryId; // @SearchCategoryId
                TypeConvertParameters(lease.Command);

                foreach (var x in ReadManyModel<SelectionNewMembersTuple>(lease.Command.ExecuteReader()))
                    yield return x;
            }
        }

        public IEnumerable<SelectionNewMembersTuple> SelectSoftDeleteNewMembers(int associateId, int searchCategoryId, IConnectionContext connection)
        {
            using (var lease = selectSoftDeleteNewMembersCommand.Acquire(connection, false))
            {
                lease.Command.Parameters[0].Value = associateId; // @AssociateId
                lease.Command.Parameters[1].Value = searchCategoryId; // @SearchCategoryId
                TypeConvertParameters(lease.Command);

                foreach (var x in ReadManyModel<SelectionNewMembersTuple>(lease.Command.ExecuteReader()))
                    yield return x;
            }
        }

        #endregion

        /// <summary>
        /// Returns a one-element key array holding the next sequence value, or null when the table
        /// number can't be resolved or any step fails.
        /// </summary>
        public override object[] RequestPrimaryKey(IConnectionContext connection)
        {
            // Example: on the first call physicalTableId is 0, so the provider is asked for the
            // number of "selection". If it answers 42, that value is cached and later calls skip
            // the lookup.
            if (physicalTableId == 0)
                physicalTableId = provider.GetTableNumber(connection, table);
            if (physicalTableId == 0)
                return null;

            try
            {
                // Both leases are taken on the same caller connection, so the transaction begun on
                // the update lease's connection also covers the select.
                using (var updateSequenceLease = updateSequenceCommand.Acquire(connection, false))
                using (var selectSequenceLease = selectSequenceCommand.Acquire(connection, false))
                using (var transaction = updateSequenceLease.Context.Connection.BeginTransaction())
                {

                    updateSequenceLease.Command.Transaction = transaction;
                    // The table number is spliced into the SQL text instead of being bound as a
                    // parameter; with 42, every @__tableId__@ becomes 42.
                    updateSequenceLease.Command.CommandText = updateSequenceLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

                    selectSequenceLease.Command.Transaction = transaction;
                    selectSequenceLease.Command.CommandText = selectSequenceLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

                    // The update must run before the read, so the scalar returns the value already
                    // advanced within the same transaction.
                    updateSequenceLease.Command.ExecuteNonQuery();
                    var value = selectSequenceLease.Command.ExecuteScalar();

                    transaction.Commit();

                    return new object[] { value };
                }
            }
            catch
            {
                // Any exception, including a failed commit, yields null, and disposing the
                // uncommitted transaction rolls back the sequence update.
                return null;
            }
        }
    }
}
