/*
 * Reads url rows by contact and generates new primary keys for the url table through an ODBC
 * factory. InitializeCommands registers the SelectContact and sequence commands with the pool.
 * SelectContact leases its command, sets the contact id as the first parameter and reads one Url
 * from the reader. RequestPrimaryKey caches the table number from the provider, writes it into the
 * UpdateSequence and SelectSequence texts, and runs both commands in one transaction. It returns
 * the selected value in a one-element array, or null on failure.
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
    public class OdbcUrlFactory : OdbcFactory<Url>, IUrlFactory
    {
		/// <summary>
		/// Supplies the table number for the sequence commands; set once by the constructor.
		/// </summary>
		private IFactoryProvider provider;
    	
		public OdbcUrlFactory(IFactoryProvider provider)
			: base()
		{
            table = "url";
			autonumber = false;
			manualPrimaryKey = false;
			
			this.provider = provider;
		}

		protected OdbcCommandContext selectContactCommand;
		protected OdbcCommandContext updateSequenceCommand;
		protected OdbcCommandContext selectSequenceCommand;
		protected OdbcCommandContext selectPhysicalTableIdCommand;
	
		/// <summary>
		/// Stays zero until the provider returns a non-zero number, so a failed lookup repeats on
		/// later calls.
		/// </summary>
		protected Int32 physicalTableId;
		
		protected override void InitializeCommands()
		{
			base.InitializeCommands();
			
            // The pool keeps these delegates and calls GetCommand through them, not at this point.
            selectContactCommand = pool.RegisterCommand(delegate() { return initializer.GetCommand("SelectContact"); } );
            updateSequenceCommand = pool.RegisterCommand(delegate() { return initializer.GetCommand("UpdateSequence"); });
            selectSequenceCommand = pool.RegisterCommand(delegate() { return initializer.GetCommand("SelectSequence"); } );
            selectPhysicalTableIdCommand = pool.RegisterCommand(delegate() { return initializer.GetCommand("SelectPhysicalTableId"); } );
		}

		/// <summary>
		/// The using block disposes the lease when the read finishes. releaseConnection is passed
		/// on to Acquire with the lease.
		/// </summary>
		private Url SelectContact(Int32 contactId, IConnectionContext connection, Boolean releaseConnection)
		{
			using ( var _l = selectContactCommand.Acquire(connection, releaseConnection) )
			{
				// The command's first parameter receives the contact id; TypeConvertParameters
				// runs after it is set and before execution.
				_l.Command.Parameters[0].Value = contactId;
				TypeConvertParameters(_l.Command);
				return base.ReadOneModel<Url>(_l.Command.ExecuteReader());
			}				
		}
		
		/// <summary>
		/// The caller owns this connection, so false is passed when the lease is taken.
		/// </summary>
		public Url SelectContact(Int32 contactId, IConnectionContext connection) { return SelectContact(contactId, connection, false); }
		/// <summary>
		/// A shared pool connection is taken instead, and true is passed with it for the lease.
		/// </summary>
		public Url SelectContact(Int32 contactId) { return SelectContact(contactId, pool.AcquireShared(-1), true); }
		
        public override object[] RequestPrimaryKey(IConnectionContext connection)
        {
			if (physicalTableId == 0)
			{
				physicalTableId = provider.GetTableNumber(connection, table);
			}
			
			if (physicalTableId == 0)
			{
				// No table number, so no key can be generated and null is returned.
				return null;
			}

			OdbcCommandLease updateLease = null;
			OdbcCommandLease selectLease = null;
			OdbcTransaction transaction = null;
			
			try
			{
				updateLease = updateSequenceCommand.Acquire(connection, false);
				selectLease = selectSequenceCommand.Acquire(connection, false);
		
				// Opened on the update lease's connection; the select is bound to it as well.
				transaction = updateLease.Context.Connection.BeginTransaction();
				
				updateLease.Command.Transaction = transaction;
				// For example, table number 21 turns @__tableId__@ into 21.
				updateLease.Command.CommandText = updateLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

				selectLease.Command.Transaction = transaction;
				selectLease.Command.CommandText = selectLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

				// The update is executed first, then the select; the shared transaction makes them
				// commit or roll back as one.
				updateLease.Command.ExecuteNonQuery();
				Object newKeyValue = selectLease.Command.ExecuteScalar();
				
				transaction.Commit();
				
				return new object[] { newKeyValue } ;
			}
			catch
			{
				if (transaction != null)
				{
					// A failing rollback is ignored so the caller still gets null. The finally
					// block disposes the transaction and both leases.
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
