/*
 * Hands out primary keys for physicaltable rows from a sequence kept in the database, not by
 * autonumbering. RequestPrimaryKey first finds the table's id with a scalar query and caches it
 * once it is non-zero. Inside one ODBC transaction it then runs an update and a select, with the
 * id written into their SQL, and returns the selected value as a one-element key.
 * InitializeCommands registers the three commands with the pool that RequestPrimaryKey leases them
 * from.
 */
using System;
using System.Data.Odbc;
using CalbeNia.DAL.Odbc;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
using LorvoNo.Connector.Agents.SuperOffice.DAL;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
    public class OdbcPhysicaltableFactory : OdbcFactory<Physicaltable>, IPhysicaltableFactory
    {
        protected OdbcCommandContext updateSequenceCommand;
        protected OdbcCommandContext selectSequenceCommand;
        protected OdbcCommandContext selectPhysicalTableIdCommand;

        private IFactoryProvider provider;
        /// <summary>
        /// Zero means the id has not been found yet, so any non-zero value is cached for later
        /// calls on this instance.
        /// </summary>
        protected int physicalTableId = 0;

        public OdbcPhysicaltableFactory(IFactoryProvider provider)
        {
            table = "physicaltable";
            autonumber = false;
            manualPrimaryKey = false;
            this.provider = provider;
        }

        protected override void InitializeCommands()
        {
            base.InitializeCommands();

            updateSequenceCommand = pool.RegisterCommand(()=>initializer.GetCommand("UpdateSequence"));
            selectSequenceCommand = pool.RegisterCommand(()=>initializer.GetCommand("SelectSequence"));
            selectPhysicalTableIdCommand = pool.RegisterCommand(()=>initializer.GetCommand("SelectPhysicalTableId"));
        }

        public override object[] RequestPrimaryKey(IConnectionContext connection)
        {
            // The lookup repeats on every call while the id stays zero, for example when the query
            // keeps returning 0.
            if (physicalTableId == 0)
            {
                using (OdbcCommandLease cmdSelectPhyTable = selectPhysicalTableIdCommand.Acquire(connection, false))
                {
                    object tableIdObj = cmdSelectPhyTable.Command.ExecuteScalar();
                    // The scalar's boxed type depends on the driver and column type, so a decimal
                    // 12 and a short 12 both end as 12. This lookup sits outside the try below, so
                    // a failed cast or query throws instead of returning null.
                    if (tableIdObj is decimal)
                        physicalTableId = (int)(decimal)tableIdObj;
                    else if (tableIdObj is short)
                        physicalTableId = (short)tableIdObj;
                    else if (tableIdObj is short?)
                        physicalTableId = ((short?) tableIdObj).GetValueOrDefault ();
                    else
                        physicalTableId = (int)tableIdObj;
                }
            }
            
            // With no table id the sequence is left untouched and the caller gets no key.
            if (physicalTableId == 0)
                return null;
            
            try
            {
                using (OdbcCommandLease updateSequenceCommandLease = updateSequenceCommand.Acquire(connection, false))
                using (OdbcCommandLease selectSequenceCommandLease = selectSequenceCommand.Acquire(connection, false))
                {
                    // The transaction is opened on the update lease's connection and given to both
                    // commands, so the increment and the read commit or roll back together.
                    OdbcTransaction odbcTransaction = updateSequenceCommandLease.Context.Connection.BeginTransaction();
                    try
                    {

                    // replace placeholders
                    updateSequenceCommandLease.Command.Transaction = odbcTransaction;
                    // The id is spliced into the command text as literal digits in place of the
                    // placeholder, not bound as a parameter.
                    updateSequenceCommandLease.Command.CommandText = updateSequenceCommandLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());
                    selectSequenceCommandLease.Command.Transaction = odbcTransaction;
                    selectSequenceCommandLease.Command.CommandText = selectSequenceCommandLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

                    // update
                    updateSequenceCommandLease.Command.ExecuteNonQuery();

                    // select
                    object nextPrimaryKey = selectSequenceCommandLease.Command.ExecuteScalar();
                    // If the update or select throws, the transaction is rolled back and the catch
                    // below turns the failure into null.
                    odbcTransaction.Commit();
                    // The key is returned as the raw scalar, without the type conversion applied
                    // to the table id.
                    return new object[] { nextPrimaryKey };
                    }
                    catch
                    {
                        odbcTransaction.Rollback();
                        // Rethrowing after the rollback sends control to the outer catch.
                        throw;
                    }
                }
            }
            catch
            {
                // Any failure in the sequence step, including leasing or rollback, gives a null
                // key, so callers must handle null.
                return null;
            }
        }
    }
}
