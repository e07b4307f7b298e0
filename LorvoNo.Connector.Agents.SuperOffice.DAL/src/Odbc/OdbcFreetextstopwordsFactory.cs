/*
 * Looks up stopword rows by their word text and issues new primary keys for the freetextstopwords
 * table from a database sequence. InitializeCommands adds four named commands to the base set.
 * SelectWord leases one, puts the word in parameter 0 and reads at most one model, either on the
 * caller's connection or on a shared pooled one. RequestPrimaryKey caches the table number from
 * the provider, then increments and reads the sequence in one transaction, returning null on any
 * failure.
 */
using System;
using System.Data.Odbc;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
    public class OdbcFreetextstopwordsFactory : OdbcFactory<Freetextstopwords>, IFreetextstopwordsFactory
    {
        private IFactoryProvider provider;
        #region Command Declaration
        protected OdbcCommandContext selectWordCommand;
        protected OdbcCommandContext updateSequenceCommand;
        protected OdbcCommandContext selectSequenceCommand;
        protected OdbcCommandContext selectPhysicalTableIdCommand;
        /// <summary>
        /// Table number cached after the first successful lookup. A value of 0 means unknown, so a
        /// failed lookup is retried on the next key request.
        /// </summary>
        protected int physicalTableId;
        #endregion
        #region CTOR
        public OdbcFreetextstopwordsFactory(IFactoryProvider provider)
        {
            table = "freetextstopwords";
            autonumber = false;
            manualPrimaryKey = false;
            this.provider = provider;
        }
        #endregion
        #region  Initialization
        protected override void InitializeCommands()
        {
            base.InitializeCommands();

            selectWordCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectWord"); });
            updateSequenceCommand = pool.RegisterCommand(() => { return initializer.GetCommand("UpdateSequence"); });
            selectSequenceCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectSequence"); });
            selectPhysicalTableIdCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectPhysicalTableId"); });
        }
        #endregion
        #region Select
        /// <summary>
        /// The word is placed in parameter 0. The lease is disposed when the method returns, so the
        /// model is read before the using block ends.
        /// </summary>
        private Freetextstopwords SelectWord(string word, IConnectionContext connection, bool releaseConnection)
        {
            using (var Rental = selectWordCommand.Acquire(connection, releaseConnection))
            {
                Rental.Command.Parameters[0].Value = word;
                TypeConvertParameters(Rental.Command);
                OdbcDataReaderEx odbcDataReader = Rental.Command.ExecuteReader();
                return ReadOneModel(odbcDataReader);
            }
        }
        public Freetextstopwords SelectWord(string word, IConnectionContext connection)
        {
            return SelectWord(word, connection, false);
        }
        public Freetextstopwords SelectWord(string word)
        {
            // Acquires a shared connection itself and passes true, so the lease releases it. The
            // caller-connection overload passes false.
            return SelectWord(word, pool.AcquireShared(-1), true);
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
                // The transaction belongs to the update lease's connection and is also assigned to
                // the select command. Both leases come from the same connection context.
                trans = update.Context.Connection.BeginTransaction();
                update.Command.Transaction = trans;
                update.Command.CommandText = update.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());
                select.Command.Transaction = trans;
                select.Command.CommandText = select.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());
                // The update runs before the select so that the value read inside the transaction
                // is the one just written.
                update.Command.ExecuteNonQuery();
                object key = select.Command.ExecuteScalar();
                trans.Commit();
                return new object[] { key };
            }
            catch
            {
                // Any exception, including one from Acquire or BeginTransaction, leads here.
                // Rollback errors are swallowed so the method returns null and does not throw.
                if (trans != null)
                {
                    try
                    {
                        trans.Rollback();
                    }
                    catch
                    {
                    }
                }
                return null;
            }
            finally
            {
                // The finally block runs on success and on failure, so each lease that was
                // acquired is disposed either way.
                if (update != null)
                    update.Dispose();
                if (select != null)
                    select.Dispose();
            }
        }
    }
}
