/*
 * Generates new primary keys for the usergroup table through an ODBC factory. InitializeCommands
 * registers the sequence commands with the pool. RequestPrimaryKey looks up and caches the table's
 * number from the provider, substitutes it into the UpdateSequence and SelectSequence texts, and
 * runs both inside one transaction. The selected scalar is returned in a one-element array, and
 * null signals a missing number or any thrown exception.
 */
#region using

using System;
using System.Data.Common;
using System.Data.Odbc;

using CalbeNia.DAL.Odbc;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Exceptions;

using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;

#endregion

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
    public class OdbcUsergroupFactory : OdbcFactory<Usergroup>, IUsergroupFactory
    {
		/// <summary>
		/// Source of the table number spliced into the sequence commands; set once in the
		/// constructor.
		/// </summary>
		private IFactoryProvider provider;
    	
		public OdbcUsergroupFactory(IFactoryProvider provider)
			: base()
		{
            table = "usergroup";
			autonumber = false;
			manualPrimaryKey = false;
			
			this.provider = provider;
		}

		protected OdbcCommandContext updateSequenceCommand;
		protected OdbcCommandContext selectSequenceCommand;
		protected OdbcCommandContext selectPhysicalTableIdCommand;
	
		/// <summary>
		/// Zero until resolved. A zero lookup result is not kept, so the provider is asked again on
		/// the next request.
		/// </summary>
		protected Int32 physicalTableId;
		
		protected override void InitializeCommands()
		{
			base.InitializeCommands();

            // The pool is handed delegates and calls GetCommand through them itself.
            updateSequenceCommand = pool.RegisterCommand(delegate() { return initializer.GetCommand("UpdateSequence"); });
            selectSequenceCommand = pool.RegisterCommand(delegate() { return initializer.GetCommand("SelectSequence"); } );
            selectPhysicalTableIdCommand = pool.RegisterCommand(delegate() { return initializer.GetCommand("SelectPhysicalTableId"); } );
		}
		
        public override object[] RequestPrimaryKey(IConnectionContext connection)
        {
			if (physicalTableId == 0)
			{
				physicalTableId = provider.GetTableNumber(connection, table);
			}
			
			if (physicalTableId == 0)
			{
				// Returns null early, before any lease is taken, when the table number is unknown.
				return null;
			}

			OdbcCommandLease updateLease = null;
			OdbcCommandLease selectLease = null;
			OdbcTransaction transaction = null;
			
			try
			{
				updateLease = updateSequenceCommand.Acquire(connection, false);
				selectLease = selectSequenceCommand.Acquire(connection, false);
		
				// The transaction is begun on the update lease's connection and shared by both
				// commands.
				transaction = updateLease.Context.Connection.BeginTransaction();
				
				updateLease.Command.Transaction = transaction;
				// Substitution is textual: table number 5 makes @__tableId__@ read 5.
				updateLease.Command.CommandText = updateLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

				selectLease.Command.Transaction = transaction;
				selectLease.Command.CommandText = selectLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

				// The update runs before the select, and the one transaction makes both commit or
				// roll back together.
				updateLease.Command.ExecuteNonQuery();
				Object newKeyValue = selectLease.Command.ExecuteScalar();
				
				transaction.Commit();
				
				return new object[] { newKeyValue } ;
			}
			catch
			{
				if (transaction != null)
				{
					// A rollback error is swallowed so the result remains null. The finally block
					// disposes the transaction and both leases.
					try { transaction.Rollback(); } catch { }
				}
				return null;
			}
			finally
			{
				if (transaction != null) { transaction.Dispose(); }
				if (updateLease != null) { updateLease.Dispose(); }
				if (selectLease != null) { selectLease.Dispose(); }
			}
        }

		
    }
}
