/*
 * Reads phone rows for an owner and hands out new phone primary keys. Keys come from a per-table
 * sequence that is incremented and read inside one ODBC transaction. The table's number comes from
 * the provider once and is cached in physicalTableId, then written into both sequence commands'
 * text. InitializeCommands must run first, because every command field is set there. The owner
 * queries are lazy iterators, so no database work happens until the caller enumerates them.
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

    public class OdbcPhoneFactory : OdbcFactory<Phone>, IPhoneFactory, IFactory<Phone>, IFactory
    {
        private IFactoryProvider provider;

        protected OdbcCommandContext selectOwnerCommand;

        protected OdbcCommandContext updateSequenceCommand;

        protected OdbcCommandContext selectSequenceCommand;

        protected OdbcCommandContext selectPhysicalTableIdCommand;

        /// <summary>
        /// Zero marks the number as unresolved; any later call retries the lookup until a nonzero
        /// value is cached.
        /// </summary>
        protected int physicalTableId;

        #region Constructors

        public OdbcPhoneFactory(IFactoryProvider provider)
            : base()
        {
            this.table = "phone";
            this.autonumber = false;
            this.manualPrimaryKey = false;

            this.provider = provider;
        }
        
        #endregion

        #region Methods

        protected override void InitializeCommands()
        {
            base.InitializeCommands();

            selectOwnerCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectOwner"));

            updateSequenceCommand = pool.RegisterCommand(() => initializer.GetCommand("UpdateSequence"));

            selectSequenceCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectSequence"));

            selectPhysicalTableIdCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectPhysicalTableId"));
        }

        /// <summary>
        /// Because this is an iterator, the pool lease is taken only when enumeration starts and is
        /// held until the loop ends or the enumerator is disposed. Callers should finish or dispose
        /// the sequence. ownerId binds to the first parameter of SelectOwner.
        /// </summary>
        public IEnumerable<Phone> SelectOwner(int ownerId)
        {
            using (OdbcCommandLease lease = selectOwnerCommand.Acquire(pool))
            {
                lease.Command.Parameters[0].Value = ownerId;
                TypeConvertParameters(lease.Command);

                foreach (Phone entry in ReadManyModel<Phone>(lease.Command.ExecuteReader()))
                {
                    yield return entry;
                }
            }
        }

        /// <summary>
        /// The work is deferred here as in the overload above, so the caller's connection must stay
        /// usable until enumeration completes.
        /// </summary>
        public IEnumerable<Phone> SelectOwner(int ownerId, IConnectionContext connection)
        {
            using (OdbcCommandLease lease = selectOwnerCommand.Acquire(connection))
            {
                lease.Command.Parameters[0].Value = ownerId;
                TypeConvertParameters(lease.Command);

                foreach (Phone entry in ReadManyModel<Phone>(lease.Command.ExecuteReader()))
                {
                    yield return entry;
                }
            }
        }

        /// <summary>
        /// Returns { nextValue } on success, or null if the table number resolves to zero or any
        /// database step throws.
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

                // Both leases are tied to this one transaction, so the sequence increment is never
                // committed without the read that follows it.
                transaction
                    = updateLease.Context.Connection.BeginTransaction();

                updateLease.Command.Transaction = transaction;
                // The @__tableId__@ placeholder becomes the table number's decimal text, for
                // example 12 becomes "12".
                updateLease.Command.CommandText
                    = updateLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());
                selectLease.Command.Transaction = transaction;
                selectLease.Command.CommandText
                    = selectLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

                // The order matters: the select has to observe the row that this update has just
                // changed.
                updateLease.Command.ExecuteNonQuery();
                object result = selectLease.Command.ExecuteScalar();

                transaction.Commit();

                return new object[] { result };
            }
            catch
            {
                // Rollback errors are ignored so that the method's contract of returning null on
                // failure still holds.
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
                // The transaction and both leases are released whether or not the key request
                // succeeded.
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
