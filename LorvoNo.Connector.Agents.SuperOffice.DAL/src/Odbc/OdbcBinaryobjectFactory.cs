/*
 * Serves the binaryobject table over ODBC. It adds pooled commands, reads one person image by
 * owner record and hands out new primary keys from a sequence row. Key generation first resolves
 * the table's physical id through the provider and caches it in a field. It then advances and
 * reads the sequence inside one transaction on the caller's connection.
 */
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
    /// Provides Binaryobject data source services for the ODBC provider.
    /// </summary>
    public class OdbcBinaryobjectFactory : OdbcFactory<Binaryobject>, IBinaryobjectFactory
    {
        /// <summary>
        /// Used only to map the table name to its physical id in RequestPrimaryKey.
        /// </summary>
        private IFactoryProvider provider;

        #region Command declarations

        /// <summary> SQL code to select the person image.</summary>
        protected OdbcCommandContext selectPersonImageCommand;

        /// <summary> SQL code to update the sequence storage.</summary>
        protected OdbcCommandContext updateSequenceCommand;

        /// <summary> SQL code to select the sequence table value.</summary>
        protected OdbcCommandContext selectSequenceCommand;

        /// <summary> SQL code to read the physical table id for a logical table name.</summary>
        protected OdbcCommandContext selectPhysicalTableIdCommand;

        #endregion

        /// <summary>
        /// Cached physical table id. A value of 0 means it is not resolved yet, so the lookup is
        /// retried on every call until it returns non-zero.
        /// </summary>
        protected int physicalTableId;

        /// <summary> Provides static services for regulating
        /// the Binaryobject table of the OdbcDatasource. </summary>
        public OdbcBinaryobjectFactory(IFactoryProvider provider)
        {
            // This name is also what RequestPrimaryKey passes to provider.GetTableNumber.
            table = @"binaryobject";
            autonumber = false;
            manualPrimaryKey = false;
            this.provider = provider;
        }

        /// <summary>
        /// Creates additional command objects.
        /// </summary>
        protected override void InitializeCommands()
        {
            // Base commands are registered first. The four below join the same pool, each built
            // from the command text the initializer returns for its name.
            base.InitializeCommands();

            selectPersonImageCommand = pool.RegisterCommand(delegate()
            {
                return initializer.GetCommand(@"SelectPersonImage");
            });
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

        #region Business Logic

        private Binaryobject SelectPersonImage(Int32 ownerRecord, IConnectionContext connection, Boolean releaseConnection)
        {
            using (OdbcCommandLease context = selectPersonImageCommand.Acquire(connection, releaseConnection))
            {
                // The single parameter takes the owner record and is type-converted only after its
                // value is set.
                context.Command.Parameters[0].Value = ownerRecord;
                TypeConvertParameters(context.Command);
                // ReadOneModel maps the reader's result to a single Binaryobject.
                return ReadOneModel<Binaryobject>(context.Command.ExecuteReader());
            }
        }

        public Binaryobject SelectPersonImage(Int32 ownerRecord, IConnectionContext connection)
        {
            // Passes false, so the caller keeps control of the connection it supplied.
            return SelectPersonImage(ownerRecord, connection, false);
        }

        public Binaryobject SelectPersonImage(Int32 ownerRecord)
        {
            // Uses a connection from pool.AcquireShared and passes true for releaseConnection,
            // unlike the overload above.
            return SelectPersonImage(ownerRecord, pool.AcquireShared(-1), true);
        }

        #endregion

        #region Primary Key Methods


        /// <summary>
        /// Reads the next object identification value(s).
        /// </summary>
        /// <returns>The key values of the object's primary key fields.</returns>
        public override object[] RequestPrimaryKey(IConnectionContext connection)
        {
            if (physicalTableId == 0)
            {
                physicalTableId = provider.GetTableNumber(connection, table);
            }
            // If the lookup still gives 0, null is returned and the sequence is never touched.
            if (physicalTableId == 0)
            {
                return null;
            }

            OdbcCommandLease update = null;
            OdbcCommandLease select = null;
            OdbcTransaction transaction = null;
            try
            {
                update = updateSequenceCommand.Acquire(connection, false);
                select = selectSequenceCommand.Acquire(connection, false);
                // The transaction is opened on the update lease's connection, and both commands
                // are bound to it so the increment and the read commit together.
                transaction = update.Context.Connection.BeginTransaction();
                update.Command.Transaction = transaction;
                // The placeholder becomes the literal id, so with id 42 the SQL text holds 42
                // directly.
                update.Command.CommandText = update.Command.CommandText.Replace(@"@__tableId__@", physicalTableId.ToString());
                select.Command.Transaction = transaction;
                select.Command.CommandText = select.Command.CommandText.Replace(@"@__tableId__@", physicalTableId.ToString());

                // The update must run before the select so the scalar read sees the advanced
                // value.
                update.Command.ExecuteNonQuery();
                Object id = select.Command.ExecuteScalar();
                transaction.Commit();

                return new Object[] { id };
            }
            catch
            {
                // On any failure the work is rolled back, rollback errors are swallowed and null
                // is returned. Callers get the same null as for an unresolved table id.
                if (transaction != null)
                {
                    try { transaction.Rollback(); } catch { }
                }
                return null;
            }
            finally
            {
                // Runs on both paths, disposing the transaction and then each lease that was
                // acquired.
                if (transaction != null) transaction.Dispose();
                if (update != null) update.Dispose();
                if (select != null) select.Dispose();
            }
        }

        #endregion
    }
}
