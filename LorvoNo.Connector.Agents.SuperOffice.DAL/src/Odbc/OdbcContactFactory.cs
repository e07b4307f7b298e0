using System;
using System.Data.Odbc;

using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
    /// <summary>
    /// Provides Contact data source services for the ODBC provider.
    /// </summary>
    public class OdbcContactFactory : OdbcFactory<Contact>, IContactFactory
    {
        /// <summary>
        /// Used only to resolve the physical table number the first time a key is requested.
        /// </summary>
        private IFactoryProvider provider;

        #region Command declarations

        /// <summary> SQL code to update the sequence storage.</summary>
        protected OdbcCommandContext updateSequenceCommand;

        /// <summary> SQL code to select the sequence table value.</summary>
        protected OdbcCommandContext selectSequenceCommand;

        /// <summary> SQL code to read the physical table id for a logical table name.</summary>
        protected OdbcCommandContext selectPhysicalTableIdCommand;

        #endregion

        /// <summary>
        /// Zero means not yet resolved. Resolution is retried on every key request until the
        /// provider returns a non-zero number.
        /// </summary>
        protected int physicalTableId;

        /// <summary> Provides static services for regulating
        /// the Contact table of the OdbcDatasource. </summary>
        public OdbcContactFactory(IFactoryProvider provider)
        {
            table = @"contact";
            // With autonumber and manual keys both off, new keys come from RequestPrimaryKey,
            // which bumps the sequence counter.
            autonumber = false;
            manualPrimaryKey = false;
            this.provider = provider;
        }

        /// <summary>
        /// Creates additional command objects.
        /// </summary>
        protected override void InitializeCommands()
        {
            // Base commands are registered first. The sequence commands are added to the same
            // pool.
            base.InitializeCommands();

            updateSequenceCommand = pool.RegisterCommand(delegate()
               {
                   return initializer.GetCommand(@"UpdateSequence");
               });
            selectSequenceCommand = pool.RegisterCommand(delegate()
               {
                   return initializer.GetCommand(@"SelectSequence");
               });
            selectPhysicalTableIdCommand = pool.RegisterCommand(delegate()
               {
                   return initializer.GetCommand(@"SelectPhysicalTableId");
               });
        }

        #region Primary Key Methods


        /// <summary>
        /// Reads the next object identification value(s).
        /// </summary>
        /// <returns>The key values of the object's primary key fields.</returns>
        public override object[] RequestPrimaryKey(IConnectionContext connection)
        {
            // The table number is resolved once and cached for later calls.
            if (physicalTableId == 0)
            {
                physicalTableId = provider.GetTableNumber(connection, table);
            }
            // With no physical table number, no sequence row can be addressed, so no key is
            // produced.
            if (physicalTableId == 0)
            {
                return null;
            }

            OdbcCommandLease update = null;
            OdbcCommandLease select = null;
            OdbcTransaction transaction = null;
            try
            {
                // Both leases use the caller's connection without releasing it, so one transaction
                // spans both commands.
                update = updateSequenceCommand.Acquire(connection, false);
                select = selectSequenceCommand.Acquire(connection, false);
                transaction = update.Context.Connection.BeginTransaction();
                update.Command.Transaction = transaction;
                // The table number is inserted into the SQL text as an integer. For example, 12
                // replaces "@__tableId__@".
                update.Command.CommandText = update.Command.CommandText.Replace(@"@__tableId__@", physicalTableId.ToString());
                select.Command.Transaction = transaction;
                select.Command.CommandText = select.Command.CommandText.Replace(@"@__tableId__@", physicalTableId.ToString());

                // Bumping before reading within one transaction makes the value read the one this
                // call reserved.
                update.Command.ExecuteNonQuery();
                Object id = select.Command.ExecuteScalar();
                transaction.Commit();

                return new Object[] { id };
            }
            catch
            {
                // Any failure is reported as a null key instead of an exception.
                return null;
            }
            finally
            {
                // Leases are disposed on success and on failure. An uncommitted transaction is rolled back.
                if (transaction != null) transaction.Dispose();
                if (update != null) update.Dispose();
                if (select != null) select.Dispose();
            }
        }

        #endregion
    }
}
