/*
 * Reads address rows for one owner and hands out new address ids from a sequence kept in the
 * database, all through ODBC commands looked up by name. InitializeCommands must run first,
 * because every method leases one of the command contexts it fills. RequestPrimaryKey resolves the
 * table's number once through the provider and caches it. It then advances and reads the sequence
 * inside one transaction.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
    public class OdbcAddressFactory : CalbeNia.DAL.Odbc.OdbcFactory<LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Address>, LorvoNo.Connector.Agents.SuperOffice.DAL.Factories.IAddressFactory
    {
        protected CalbeNia.DAL.Odbc.OdbcCommandContext selectOwnerCommand;
        protected CalbeNia.DAL.Odbc.OdbcCommandContext goDeadLockCommand;
        protected CalbeNia.DAL.Odbc.OdbcCommandContext updateSequenceCommand;
        protected CalbeNia.DAL.Odbc.OdbcCommandContext selectSequenceCommand;
        protected CalbeNia.DAL.Odbc.OdbcCommandContext selectPhysicalTableIdCommand;
        /// <summary>
        /// Cached table number. 0 means unresolved, so if a lookup returned 0 it is tried again on
        /// the next call.
        /// </summary>
        protected int physicalTableId;
        private LorvoNo.Connector.Agents.SuperOffice.DAL.Factories.IFactoryProvider provider;

        public OdbcAddressFactory(LorvoNo.Connector.Agents.SuperOffice.DAL.Factories.IFactoryProvider provider)
        {
            base.table = "address";
            base.autonumber = false;
            base.manualPrimaryKey = false;
            this.provider = provider;
        }

        protected override void InitializeCommands()
        {
            base.InitializeCommands();
            // Each delegate fetches its command text from the initializer by name. The contexts
            // stay null until this method runs, and calling Acquire on a null context throws.
            this.selectOwnerCommand = pool.RegisterCommand(new CalbeNia.DAL.Odbc.OdbcCommandContext.CreateCommandDelegate(() => { return initializer.GetCommand("SelectOwner"); }));
            this.goDeadLockCommand = pool.RegisterCommand(new CalbeNia.DAL.Odbc.OdbcCommandContext.CreateCommandDelegate(() => { return initializer.GetCommand("GoDeadLock"); }));
            this.updateSequenceCommand = pool.RegisterCommand(new CalbeNia.DAL.Odbc.OdbcCommandContext.CreateCommandDelegate(() => { return initializer.GetCommand("UpdateSequence"); }));
            this.selectSequenceCommand = pool.RegisterCommand(new CalbeNia.DAL.Odbc.OdbcCommandContext.CreateCommandDelegate(() => { return initializer.GetCommand("SelectSequence"); }));
            this.selectPhysicalTableIdCommand = pool.RegisterCommand(new CalbeNia.DAL.Odbc.OdbcCommandContext.CreateCommandDelegate(() => { return initializer.GetCommand("SelectPhysicalTableId"); }));
        }

        /// <summary>
        /// Lazy iterator: the lease is taken only when enumeration starts and is held until the
        /// loop ends or the enumerator is disposed. Callers must finish or dispose the sequence to
        /// give the command back.
        /// </summary>
        public System.Collections.Generic.IEnumerable<LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Address> SelectOwner(int ownerId)
        {
            using (CalbeNia.DAL.Odbc.OdbcCommandLease l = this.selectOwnerCommand.Acquire(pool))
            {
                l.Command.Parameters[0].Value = ownerId;
                this.TypeConvertParameters(l.Command);
                foreach (var o in base.ReadManyModel<LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Address>(l.Command.ExecuteReader()))
                {
                    yield return o;
                }
            }
        }

        public System.Collections.Generic.IEnumerable<LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Address> SelectOwner(int ownerId, CalbeNia.DAL.Interface.IConnectionContext connection)
        {
            using (CalbeNia.DAL.Odbc.OdbcCommandLease l = this.selectOwnerCommand.Acquire(connection, false))
            {
                l.Command.Parameters[0].Value = ownerId;
                this.TypeConvertParameters(l.Command);
                foreach (var o in base.ReadManyModel<LorvoNo.Connector.Agents.SuperOffice.DAL.Business.Address>(l.Command.ExecuteReader()))
                {
                    yield return o;
                }
            }
        }

        /// <summary>
        /// Returns true only when the statement reports more than zero affected rows. A count of 0,
        /// or -1 for a statement that changes no rows, gives false.
        /// </summary>
        private bool GoDeadLock(CalbeNia.DAL.Interface.IConnectionContext connection, bool releaseConnection)
        {
            using (CalbeNia.DAL.Odbc.OdbcCommandLease l = this.goDeadLockCommand.Acquire(connection, releaseConnection))
            {
                this.TypeConvertParameters(l.Command);
                return (l.Command.ExecuteNonQuery() > 0);
            }
        }

        public bool GoDeadLock(CalbeNia.DAL.Interface.IConnectionContext connection)
        {
            return this.GoDeadLock(connection, false);
        }

        public bool GoDeadLock()
        {
            // Uses a shared pooled connection and passes true, unlike the overload that is given a
            // connection, which passes false.
            return this.GoDeadLock(this.pool.AcquireShared(-1), true);
        }

        public override object[] RequestPrimaryKey(CalbeNia.DAL.Interface.IConnectionContext connection)
        {
            // The table name set in the constructor is the key for this lookup. A result of 0
            // makes the method return null without touching the sequence.
            if (this.physicalTableId == 0)
            {
                this.physicalTableId = this.provider.GetTableNumber(connection, base.table);
            }

            if (this.physicalTableId == 0)
            {
                return null;
            }

            try
            {
                using (CalbeNia.DAL.Odbc.OdbcCommandLease cmd = this.updateSequenceCommand.Acquire(connection, false))
                {
                    using (CalbeNia.DAL.Odbc.OdbcCommandLease select = this.selectSequenceCommand.Acquire(connection, false))
                    {
                        // The transaction is opened on the update lease's connection, which is the
                        // same caller connection the select lease uses, and both commands are
                        // enlisted in it.
                        using (System.Data.Odbc.OdbcTransaction trans = cmd.Context.Connection.BeginTransaction())
                        {
                        cmd.Command.Transaction = trans;
                        // Both command texts get the table number in place of the placeholder; for
                        // example, table 5 turns @__tableId__@ into 5.
                        cmd.Command.CommandText = cmd.Command.CommandText.Replace("@__tableId__@", this.physicalTableId.ToString());
                        select.Command.Transaction = trans;
                        select.Command.CommandText = select.Command.CommandText.Replace("@__tableId__@", this.physicalTableId.ToString());
                        cmd.Command.ExecuteNonQuery();
                        // The select runs after the update in the same transaction, so it reads
                        // the sequence as the update left it.
                        System.Object last = select.Command.ExecuteScalar();
                        // Reached only when both commands succeed. If either throws, disposing the
                        // uncommitted transaction rolls it back and the catch returns null.
                        trans.Commit();

                        return new object[] { last };
                        }
                    }
                }
            }
            catch
            {
                // Every exception ends here, so callers get the same null for a failed request as
                // for an unknown table.
                return null;
            }
        }
    }
}
