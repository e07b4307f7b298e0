/*
 * Reports how often a recurrence rule is used and allocates new recurrencerule primary keys. The
 * usage lookup binds a rule id to a pooled command and maps one result tuple. Key allocation
 * caches the provider's table number in physicalTableId, writes it into the sequence commands,
 * then increments and reads the sequence within one ODBC transaction. InitializeCommands must have
 * run before either path, because the command fields are assigned there.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
    using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
    using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
    using CalbeNia.DAL;
    using CalbeNia.DAL.Interface;
    using CalbeNia.DAL.Odbc;
    using System;

    public class OdbcRecurrenceruleFactory : OdbcFactory<Recurrencerule>, IRecurrenceruleFactory, IFactory<Recurrencerule>, IFactory
    {
        private IFactoryProvider provider;

        protected OdbcCommandContext selectRecurrenceUsageCountCommand;

        protected OdbcCommandContext updateSequenceCommand;

        protected OdbcCommandContext selectSequenceCommand;

        protected OdbcCommandContext selectPhysicalTableIdCommand;

        /// <summary>
        /// Zero means not yet looked up; the value is stored only after the provider returns
        /// nonzero.
        /// </summary>
        protected int physicalTableId;

        #region Constructors

        public OdbcRecurrenceruleFactory(IFactoryProvider provider) :
            base()
        {
            this.table = "recurrencerule";
            this.autonumber = false;
            this.manualPrimaryKey = false;

            this.provider = provider;
        }
        
        #endregion
        
        #region Methods

        protected override void InitializeCommands()
        {
            base.InitializeCommands();
            
            selectRecurrenceUsageCountCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectRecurrenceUsageCount"));
            
            updateSequenceCommand = pool.RegisterCommand(() => initializer.GetCommand("UpdateSequence"));

            selectSequenceCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectSequence"));

            selectPhysicalTableIdCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectPhysicalTableId"));
        }

        /// <summary>
        /// recurrenceRuleId binds to the first parameter of SelectRecurrenceUsageCount, and
        /// ReadOneModel maps the reader to a single RecurrenceruleUsageCountTuple.
        /// </summary>
        private RecurrenceruleUsageCountTuple SelectRecurrenceUsageCount(int recurrenceRuleId, IConnectionContext connection, bool releaseConnection)
        {
            using (OdbcCommandLease lease = selectRecurrenceUsageCountCommand.Acquire(connection, releaseConnection))
            {
                lease.Command.Parameters[0].Value = recurrenceRuleId;
                TypeConvertParameters(lease.Command);

                return ReadOneModel<RecurrenceruleUsageCountTuple>(lease.Command.ExecuteReader());
            }
        }

        public RecurrenceruleUsageCountTuple SelectRecurrenceUsageCount(int recurrenceRuleId, IConnectionContext connection)
        {
            return SelectRecurrenceUsageCount(recurrenceRuleId, connection, false);
        }

        /// <summary>
        /// Acquires a shared pool connection and passes true, whereas the overload above passes
        /// false for a caller-supplied connection.
        /// </summary>
        public RecurrenceruleUsageCountTuple SelectRecurrenceUsageCount(int recurrenceRuleId)
        {
            return SelectRecurrenceUsageCount(recurrenceRuleId, pool.AcquireShared(), true);
        }

        /// <summary>
        /// Produces { sequenceValue } on success, or null when the table number is zero or any
        /// database call throws.
        /// </summary>
        public override object[] RequestPrimaryKey(IConnectionContext connection)
        {
            if (physicalTableId == 0)
            {
                physicalTableId = provider.GetTableNumber(connection, table);
            }

            if (physicalTableId == 0)
            {
                return null;
            }

            OdbcCommandLease updateLease = null;
            OdbcCommandLease selectLease = null;
            System.Data.Odbc.OdbcTransaction transaction = null;

            try
            {
                updateLease = updateSequenceCommand.Acquire(connection);
                selectLease = selectSequenceCommand.Acquire(connection);

                // Both commands run under this single transaction, so the new sequence value is
                // committed together with the read that returns it.
                transaction
                    = updateLease.Context.Connection.BeginTransaction();

                updateLease.Command.Transaction = transaction;
                // @__tableId__@ in each command text becomes the table number as text, so table
                // number 3 yields 3 in the SQL.
                updateLease.Command.CommandText
                    = updateLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());
                selectLease.Command.Transaction = transaction;
                selectLease.Command.CommandText
                    = selectLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

                // The update runs first so that the scalar query reads the value it has just
                // advanced.
                updateLease.Command.ExecuteNonQuery();
                object result = selectLease.Command.ExecuteScalar();

                transaction.Commit();

                return new object[] { result };
            }
            catch
            {
                // Any exception gives null; the transaction, if one was opened, is disposed in the
                // finally block below.
                return null;
            }
            finally
            {
                // This runs on every path and disposes only the objects that were actually
                // created.
                if (transaction != null)
                {
                    transaction.Dispose();
                }

                if (updateLease != null)
                {
                    updateLease.Dispose();
                }

                if (selectLease != null)
                {
                    selectLease.Dispose();
                }
            }
        }
        
        #endregion
    }
}
