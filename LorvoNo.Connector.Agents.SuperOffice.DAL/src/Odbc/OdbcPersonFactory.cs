/*
 * Supplies new primary keys for the person table by advancing and then reading a per-table
 * sequence inside one ODBC transaction. The provider looks up the table's number, which is cached
 * in physicalTableId and written into the text of both sequence commands. InitializeCommands
 * registers those commands in the pool and must run before RequestPrimaryKey. A failure at any
 * stage comes back as null rather than as an exception.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
    using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
    using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
    using CalbeNia.DAL;
    using CalbeNia.DAL.Interface;
    using CalbeNia.DAL.Odbc;
    using System;

    public class OdbcPersonFactory : OdbcFactory<Person>, IPersonFactory, IFactory<Person>, IFactory
    {
        private IFactoryProvider provider;

        protected OdbcCommandContext updateSequenceCommand;
        
        protected OdbcCommandContext selectSequenceCommand;

        protected OdbcCommandContext selectPhysicalTableIdCommand;

        /// <summary>
        /// Zero means not yet resolved. It stays zero, and is looked up again on the next call,
        /// whenever the provider returns zero.
        /// </summary>
        protected int physicalTableId;

        #region Constructors

        public OdbcPersonFactory(IFactoryProvider provider) :
            base()
        {
            this.table = "person";
            this.autonumber = false;
            this.manualPrimaryKey = false;

            this.provider = provider;
        }
        
        #endregion
        
        #region Methods

        protected override void InitializeCommands()
        {
            base.InitializeCommands();

            updateSequenceCommand = pool.RegisterCommand(() => initializer.GetCommand("UpdateSequence"));
            
            selectSequenceCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectSequence"));

            selectPhysicalTableIdCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectPhysicalTableId"));
        }

        /// <summary>
        /// Returns a one-element array that holds the scalar read after the sequence update, or
        /// null when the table number is zero or any step throws.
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

                // The transaction is opened on the update lease's connection and given to both
                // commands, so the increment and the read commit or roll back together.
                transaction
                    = updateLease.Context.Connection.BeginTransaction();

                updateLease.Command.Transaction = transaction;
                // Each @__tableId__@ token is replaced with the table number as text; for example,
                // table number 5 becomes the literal 5 in the SQL.
                updateLease.Command.CommandText
                    = updateLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());
                selectLease.Command.Transaction = transaction;
                selectLease.Command.CommandText
                    = selectLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

                // The update must run before the select, so the scalar returns the value as
                // incremented within this transaction.
                updateLease.Command.ExecuteNonQuery();
                object result = selectLease.Command.ExecuteScalar();

                transaction.Commit();

                return new object[] { result };
            }
            catch
            {
                // A failure during rollback is swallowed so that the caller still receives null
                // and not a second exception.
                if (transaction != null)
                {
                    try
                    {
                        transaction.Rollback();
                    }
                    catch
                    {
                    }
                }

                return null;
            }
            finally
            {
                // This runs on success and on failure. A lease is disposed only if its Acquire
                // call completed and assigned it.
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
