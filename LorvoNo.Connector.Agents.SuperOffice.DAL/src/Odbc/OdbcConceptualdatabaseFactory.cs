/*
 * Issues primary keys for conceptualdatabase rows over ODBC from a sequence kept per physical
 * table. RequestPrimaryKey looks up the physical table id once and caches it in physicalTableId.
 * It then puts that id into the UpdateSequence and SelectSequence commands and runs both in one
 * transaction on the caller's connection. InitializeCommands must have registered all three
 * commands first, because RequestPrimaryKey leases them through the fields it fills.
 */
using System;
using System.Data.Odbc;
using CalbeNia;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
	public class OdbcConceptualdatabaseFactory : OdbcFactory<Conceptualdatabase>, IConceptualdatabaseFactory
	{
		private IFactoryProvider provider;
		#region Private Variables
		protected OdbcCommandContext updateSequenceCommand;

		protected OdbcCommandContext selectSequenceCommand;

		protected OdbcCommandContext selectPhysicalTableIdCommand;
		#endregion

		/// <summary>
		/// Cached physical table id, where 0 means not found yet, so the lookup runs again on each
		/// call until the query yields a non-zero id.
		/// </summary>
		protected int physicalTableId;
		public OdbcConceptualdatabaseFactory(IFactoryProvider provider) : base()
		{
			table = "conceptualdatabase";
			autonumber = false;
			manualPrimaryKey = false;
			this.provider = provider;

		}

		protected override void InitializeCommands()
		{
			base.InitializeCommands();
			updateSequenceCommand = pool.RegisterCommand(delegate()
			{
				return initializer.GetCommand("UpdateSequence");
			});
			selectSequenceCommand = pool.RegisterCommand(delegate()
			{
				return initializer.GetCommand("SelectSequence");
			});
			selectPhysicalTableIdCommand = pool.RegisterCommand(delegate()
			{
				return initializer.GetCommand("SelectPhysicalTableId");
			});

		}

		public override object[] RequestPrimaryKey(IConnectionContext connection)
		{
			if (physicalTableId == 0)
			{
				using (OdbcCommandLease phyLease = selectPhysicalTableIdCommand.Acquire(connection, false))
				{
					object val = phyLease.Command.ExecuteScalar();
					// The scalar can come back boxed as different types, so each known type is
					// unboxed as itself before widening; a decimal 42 becomes 42. Any other type
					// is unboxed as int, so a null or DBNull result throws here, outside the try
					// block, and reaches the caller.
					if (val is decimal)
						physicalTableId = (int)(decimal)val;
					else if (val is short)
						physicalTableId = (short)val;
					else if (val is short?)
						physicalTableId = ((short?)val).GetValueOrDefault();
					else
						physicalTableId = (int)val;
				}
			}
			// Without a table id there is no sequence to advance, so no key is issued.
			if (physicalTableId == 0)
			{
				return null;
			}

			OdbcCommandLease transaction = null, getTransaction = null;
			OdbcTransaction tran = null;
			try
			{
				transaction = updateSequenceCommand.Acquire(connection, false);
				getTransaction = selectSequenceCommand.Acquire(connection, false);

				// Both commands are bound to one transaction on the lease's connection, so the
				// select reads the value the update has just written.
				tran = transaction.Context.Connection.BeginTransaction();
				transaction.Command.Transaction = tran;
				// The table id goes into the SQL text in place of the @__tableId__@ marker rather
				// than being bound as a parameter.
				transaction.Command.CommandText = transaction.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());
				getTransaction.Command.Transaction = tran;
				getTransaction.Command.CommandText = getTransaction.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

				transaction.Command.ExecuteNonQuery();
				object val = getTransaction.Command.ExecuteScalar();


				tran.Commit();
				// The key is a one-element array holding the scalar exactly as returned, with no
				// conversion to int.
				return new object[] { val };
			}
			catch
			{
				// On any failure the update is rolled back, an error from the rollback itself is
				// swallowed, and null is returned instead of an exception.
				if (tran != null)
				{
					try { tran.Rollback(); }
					catch { }
				}
				return null;
			}
			finally
			{
				// Runs on success and on failure, releasing the transaction and both command
				// leases.
				if (tran != null)
					tran.Dispose();
				if (transaction != null)
					transaction.Dispose();
				if (getTransaction != null)
					getTransaction.Dispose();
			}
		}
	}
}
