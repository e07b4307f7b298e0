/*
 * Lists search category name tuples and allocates new searchcat primary keys. The category list is
 * a lazy iterator that runs either on a pooled connection or on one the caller supplies. Key
 * allocation resolves the table's number once through the provider and caches it in
 * physicalTableId. It then increments and reads the sequence in one ODBC transaction, with that
 * number written into the command text. InitializeCommands must run first, because it assigns
 * every command field.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
    using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
    using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
    using CalbeNia.DAL;
    using CalbeNia.DAL.Interface;
    using CalbeNia.DAL.Odbc;
    using System;
    using System.Collections.Generic;

    public class OdbcSearchcatFactory : OdbcFactory<Searchcat>, ISearchcatFactory, IFactory<Searchcat>, IFactory
    {
        private IFactoryProvider provider;

        protected OdbcCommandContext selectCategoriesCommand;

        protected OdbcCommandContext updateSequenceCommand;

        protected OdbcCommandContext selectSequenceCommand;

        protected OdbcCommandContext selectPhysicalTableIdCommand;

        /// <summary>
        /// Zero signals an unresolved table number, and a zero result from the provider causes a
        /// retry on the next call.
        /// </summary>
        protected int physicalTableId;

        #region Constructors

        public OdbcSearchcatFactory(IFactoryProvider provider) :
            base()
        {
            this.table = "searchcat";
            this.autonumber = false;
            this.manualPrimaryKey = false;

            this.provider = provider;
        }
        
        #endregion

        #region Methods

        protected override void InitializeCommands()
        {
            base.InitializeCommands();

            selectCategoriesCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectCategories"));

            updateSequenceCommand = pool.RegisterCommand(() => initializer.GetCommand("UpdateSequence"));

            selectSequenceCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectSequence"));

            selectPhysicalTableIdCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectPhysicalTableId"));
        }

        /// <summary>
        /// Nothing runs until enumeration starts; the pool lease is held until enumeration
        /// completes or the enumerator is disposed. The query binds no parameter values.
        /// </summary>
        public IEnumerable<SearchcatNameTuple> SelectCategories()
        {
            using (OdbcCommandLease lease = selectCategoriesCommand.Acquire(pool))
            {
                TypeConvertParameters(lease.Command);

                foreach (SearchcatNameTuple entry in ReadManyModel<SearchcatNameTuple>(lease.Command.ExecuteReader()))
                {
                    yield return entry;
                }
            }
        }

        /// <summary>
        /// The query is deferred here as well, so the supplied connection must remain open while
        /// the caller enumerates.
        /// </summary>
        public IEnumerable<SearchcatNameTuple> SelectCategories(IConnectionContext connection)
        {
            using (OdbcCommandLease lease = selectCategoriesCommand.Acquire(connection))
            {
                TypeConvertParameters(lease.Command);

                foreach (SearchcatNameTuple entry in ReadManyModel<SearchcatNameTuple>(lease.Command.ExecuteReader()))
                {
                    yield return entry;
                }
            }
        }

        /// <summary>
        /// Returns a one-element array with the next sequence value, or null if the table number is
        /// zero or any step throws.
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

                // A single transaction covers both commands so that the increment and the read
                // cannot commit separately.
                transaction
                    = updateLease.Context.Connection.BeginTransaction();

                updateLease.Command.Transaction = transaction;
                // Each @__tableId__@ placeholder becomes the table number's text, for example 9
                // becomes "9".
                updateLease.Command.CommandText
                    = updateLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());
                selectLease.Command.Transaction = transaction;
                selectLease.Command.CommandText
                    = selectLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

                // The update precedes the select, so the scalar returned is the value just
                // reserved for this caller.
                updateLease.Command.ExecuteNonQuery();
                object result = selectLease.Command.ExecuteScalar();

                transaction.Commit();

                return new object[] { result };
            }
            catch
            {
                // Rollback failures are suppressed, so the caller only ever sees null on error.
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
                // Both leases are disposed on every path, including when Acquire threw before one
                // of them was assigned.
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
