/*
 * Reads email rows through pooled ODBC commands and issues new primary keys for the email table
 * from a database sequence. InitializeCommands adds seven named commands to the base set. Each
 * select method leases one of them, fills its positional parameters, runs it and maps the rows
 * with ReadOneModel or ReadManyModel. Each lookup has two public forms: one uses the caller's
 * connection and leaves it open, and the other takes a shared pooled connection that the lease
 * releases. RequestPrimaryKey caches the table number from the provider, then increments and reads
 * the sequence inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
    public class OdbcEmailFactory : OdbcFactory<Email>, IEmailFactory
    {
        /// <summary>
        /// The owning provider, kept so that RequestPrimaryKey can ask it for the table number of
        /// the email table.
        /// </summary>
        private IFactoryProvider provider;
        #region Command Declaration
        protected OdbcCommandContext selectPersonCommand;
        protected OdbcCommandContext selectPersonListCommand;
        protected OdbcCommandContext selectAllAssociatesCommand;
        protected OdbcCommandContext selectAddressCommand;
        protected OdbcCommandContext updateSequenceCommand;
        protected OdbcCommandContext selectSequenceCommand;
        protected OdbcCommandContext selectPhysicalTableIdCommand;
        /// <summary>
        /// Table number cached by RequestPrimaryKey. A value of 0 means it is not yet known, so a
        /// lookup that returned 0 is tried again on the next call.
        /// </summary>
        protected int physicalTableId;
        #endregion
        #region CTOR
        /// <summary>
        /// The table name set here is also the name passed to provider.GetTableNumber when a key is
        /// requested.
        /// </summary>
        public OdbcEmailFactory(IFactoryProvider provider)
        {
            table = "email";
            autonumber = false;
            manualPrimaryKey = false;
            this.provider = provider;
        }
        #endregion
        #region  Initialization
        /// <summary>
        /// Each registration gives the pool a delegate that asks the initializer for a command by
        /// name, so every name here must match a command definition the initializer can supply.
        /// </summary>
        protected override void InitializeCommands()
        {
            base.InitializeCommands();

            selectPersonCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectPerson"); });
            selectPersonListCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectPersonList"); });
            selectAllAssociatesCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectAllAssociates"); });
            selectAddressCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectAddress"); });
            updateSequenceCommand = pool.RegisterCommand(() => { return initializer.GetCommand("UpdateSequence"); });
            selectSequenceCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectSequence"); });
            selectPhysicalTableIdCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectPhysicalTableId"); });
        }
        #endregion
        #region Select
        /// <summary>
        /// Parameters are set by position, so index 0 must be the person id placeholder in the
        /// SelectPerson command text. TypeConvertParameters runs after the value is set and before
        /// execution.
        /// </summary>
        private Email SelectPerson(int personId, IConnectionContext connection, bool releaseConnection)
        {
            using (var Rental = selectPersonCommand.Acquire(connection, releaseConnection))
            {
                Rental.Command.Parameters[0].Value = personId;
                TypeConvertParameters(Rental.Command);
                OdbcDataReaderEx odbcDataReader = Rental.Command.ExecuteReader();
                return ReadOneModel(odbcDataReader);
            }
        }
        public Email SelectPerson(int personId, IConnectionContext connection)
        {
            return SelectPerson(personId, connection, false);
        }
        public Email SelectPerson(int personId)
        {
            // This overload acquires the shared connection itself, so it passes releaseConnection
            // as true. The overload above passes false because the caller owns its connection.
            return SelectPerson(personId, pool.AcquireShared(-1), true);
        }

        /// <summary>
        /// Iterator: the command is leased only when enumeration starts, and it stays leased until
        /// the loop ends or the enumerator is disposed. An enumeration that is never started runs
        /// no query, and one that is abandoned holds the lease until it is disposed.
        /// </summary>
        public IEnumerable<Email> SelectPersonList(int personId)
        {
            using (var Rental = selectPersonListCommand.Acquire(pool))
            {
                Rental.Command.Parameters[0].Value = personId;
                TypeConvertParameters(Rental.Command);
                foreach (Email item in ReadManyModel(Rental.Command.ExecuteReader()))
                {
                    yield return item;
                }
            }
        }
        /// <summary>
        /// Same deferred behaviour as the pool-based overload, but the lease uses the caller's
        /// connection and passes false, so the connection stays open for the caller.
        /// </summary>
        public IEnumerable<Email> SelectPersonList(int personId, IConnectionContext connection)
        {
            using (var Rental = selectPersonListCommand.Acquire(connection, false))
            {
                Rental.Command.Parameters[0].Value = personId;
                TypeConvertParameters(Rental.Command);
                foreach (Email item in ReadManyModel(Rental.Command.ExecuteReader()))
                {
                    yield return item;
                }
            }
        }
        /// <summary>
        /// This command takes no parameters, yet TypeConvertParameters is still called before
        /// execution, as in every other method here.
        /// </summary>
        public IEnumerable<Email> SelectAllAssociates()
        {
            using (var Rental = selectAllAssociatesCommand.Acquire(pool))
            {
                TypeConvertParameters(Rental.Command);
                foreach (Email item in ReadManyModel(Rental.Command.ExecuteReader()))
                {
                    yield return item;
                }
            }
        }
        public IEnumerable<Email> SelectAllAssociates(IConnectionContext connection)
        {
            using (var Rental = selectAllAssociatesCommand.Acquire(connection, false))
            {
                TypeConvertParameters(Rental.Command);
                foreach (Email item in ReadManyModel(Rental.Command.ExecuteReader()))
                {
                    yield return item;
                }
            }
        }
        /// <summary>
        /// Looks up a single row by the address string, which is placed in parameter 0, following
        /// the same lease-and-read pattern as SelectPerson.
        /// </summary>
        private Email SelectAddress(string emailAddress, IConnectionContext connection, bool releaseConnection)
        {
            using (var Rental = selectAddressCommand.Acquire(connection, releaseConnection))
            {
                Rental.Command.Parameters[0].Value = emailAddress;
                TypeConvertParameters(Rental.Command);
                OdbcDataReaderEx odbcDataReader = Rental.Command.ExecuteReader();
                return ReadOneModel(odbcDataReader);
            }
        }
        public Email SelectAddress(string emailAddress, IConnectionContext connection)
        {
            return SelectAddress(emailAddress, connection, false);
        }
        public Email SelectAddress(string emailAddress)
        {
            return SelectAddress(emailAddress, pool.AcquireShared(-1), true);
        }
        #endregion

        public override object[] RequestPrimaryKey(IConnectionContext connection)
        {
            if (physicalTableId == 0)
                physicalTableId = provider.GetTableNumber(connection, table);
            if (physicalTableId == 0)
                return null;
            OdbcCommandLease update = null;
            OdbcCommandLease select = null;
            OdbcTransaction trans = null;
            try
            {
                update = updateSequenceCommand.Acquire(connection, false);
                select = selectSequenceCommand.Acquire(connection, false);
                // The transaction is begun on the update lease's connection and also assigned to
                // the select command. Both leases were taken from the same connection context.
                trans = update.Context.Connection.BeginTransaction();
                update.Command.Transaction = trans;
                update.Command.CommandText = update.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());
                select.Command.Transaction = trans;
                select.Command.CommandText = select.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());
                // The update runs before the select so that the read, inside the same transaction,
                // returns the value just written.
                update.Command.ExecuteNonQuery();
                object key = select.Command.ExecuteScalar();
                trans.Commit();
                return new object[] { key };
            }
            catch
            {
                // Any failure, including one from Acquire or BeginTransaction, ends here and
                // yields null. A failing rollback is swallowed so that the method still returns
                // null and does not throw.
                if (trans != null)
                {
                    try { trans.Rollback(); } catch { }
                }
                return null;
            }
            finally
            {
                // The finally block also runs after the successful return, so both leases and the
                // transaction are disposed on every path.
                if (update != null)
                    update.Dispose();
                if (select != null)
                    select.Dispose();
                if (trans != null)
                    trans.Dispose();
            }
        }
    }
}
