/*
 * Reads and creates rows of the selectionmember table over ODBC through the generic base factory's
 * command pool and model mapping. Beyond that it adds only RequestPrimaryKey, which resolves the
 * table number once through the provider, then advances and reads a sequence in one transaction on
 * the caller's connection. It returns null when either step fails.
 */
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using System;
using System.Data.Odbc;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
    public class OdbcSelectionmemberFactory : OdbcFactory<Selectionmember>, ISelectionmemberFactory
    {
        private IFactoryProvider provider;

        #region Commands

        protected OdbcCommandContext updateSequenceCommand;
        protected OdbcCommandContext selectSequenceCommand;
        protected OdbcCommandContext selectPhysicalTableIdCommand;

        #endregion

        /// <summary>
        /// Cached table number for "selectionmember". A value of 0 means unresolved, and a zero
        /// answer from the provider leaves it at 0, so the next call asks again.
        /// </summary>
        protected int physicalTableId;

        public OdbcSelectionmemberFactory(IFactoryProvider provider)
            : base()
        {
            table = "selectionmember";
            autonumber = false;
            manualPrimaryKey = false;

            this.provider = provider;
        }

        #region Command initialization

        protected override void InitializeCommands()
        {
            base.InitializeCommands();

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

        public override object[] RequestPrimaryKey(IConnectionContext connection)
        {
            if (physicalTableId == 0)
                physicalTableId = provider.GetTableNumber(connection, table);
            if (physicalTableId == 0)
                return null;

            try
            {
                // Both leases use the caller's connection, which is what lets one transaction
                // cover the update and the select.
                using (var updateSequenceLease = updateSequenceCommand.Acquire(connection, false))
                using (var selectSequenceLease = selectSequenceCommand.Acquire(connection, false))
                using (var transaction = updateSequenceLease.Context.Connection.BeginTransaction())
                {
                    updateSequenceLease.Command.Transaction = transaction;
                    updateSequenceLease.Command.CommandText = updateSequenceLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

                    selectSequenceLease.Command.Transaction = transaction;
                    selectSequenceLease.Command.CommandText = selectSequenceLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

                    updateSequenceLease.Command.ExecuteNonQuery();
                    var value = selectSequenceLease.Command.ExecuteScalar();

                    transaction.Commit();

                    return new object[] { value };
                }
            }
            catch
            {
                // Failures never propagate: the caller gets null, and the uncommitted transaction
                // is rolled back when it is disposed.
                return null;
            }
        }
    }
}
