/*
 * Reads conceptualtable rows by name and issues their primary keys over ODBC from a sequence kept
 * per physical table. SelectName sets the name as the first parameter of the SelectName command
 * and maps the reader into one Conceptualtable. RequestPrimaryKey caches the physical table id,
 * then advances and reads that table's sequence inside one transaction. All four commands are
 * registered in InitializeCommands, which must run before either method uses its field.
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
	public class OdbcConceptualtableFactory : OdbcFactory<Conceptualtable>, IConceptualtableFactory
	{
		private IFactoryProvider provider;
		#region Private Variables
		protected OdbcCommandContext selectNameCommand;

		protected OdbcCommandContext updateSequenceCommand;

		protected OdbcCommandContext selectSequenceCommand;

		protected OdbcCommandContext selectPhysicalTableIdCommand;
		#endregion

		/// <summary>
		/// Cached physical table id, where 0 means not found yet; a zero result leaves it at 0, so
		/// the query is retried on the next call.
		/// </summary>
		protected int physicalTableId;
		public OdbcConceptualtableFactory(IFactoryProvider provider) : base()
		{
			table = "conceptualtable";
			autonumber = false;
			manualPrimaryKey = false;
			this.provider = provider;

		}

		protected override void InitializeCommands()
		{
			base.InitializeCommands();
			selectNameCommand = pool.RegisterCommand(delegate()
			{
				return initializer.GetCommand("SelectName");
			});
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

		#region SelectName Method
		/// <summary>
		/// The worker that both public overloads call. It passes releaseConnection straight through
		/// to Acquire and runs TypeConvertParameters after the name is set, so the conversion
		/// applies to that value.
		/// </summary>
		private Conceptualtable SelectName(String name, IConnectionContext connection, bool releaseConnection)
		{
			using (OdbcCommandLease lease = selectNameCommand.Acquire(connection, releaseConnection))
			{
				lease.Command.Parameters[0].Value = name;
				TypeConvertParameters(lease.Command);
				return ReadOneModel<Conceptualtable>(lease.Command.ExecuteReader());
			}
		}

		/// <summary>
		/// The caller supplies the connection and keeps it, so false is passed.
		/// </summary>
		public Conceptualtable SelectName(String name, IConnectionContext connection)
		{
			return this.SelectName(name, connection, false);
		}

		public Conceptualtable SelectName(String name)
		{
			// A shared connection is taken from the pool here, so true is passed, unlike the
			// overload above.
			return this.SelectName(name, pool.AcquireShared(-1), true);
		}
		#endregion

		public override object[] RequestPrimaryKey(IConnectionContext connection)
		{
			if (physicalTableId == 0)
			{
				using (OdbcCommandLease phyLease = selectPhysicalTableIdCommand.Acquire(connection, false))
				{
					object val = phyLease.Command.ExecuteScalar();
					// Each known boxed type is unboxed as itself before widening; a short 7
					// becomes 7. Any other type is unboxed as int, so a null or DBNull result
					// throws here, outside the try block.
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

				// Update and select share one transaction on the lease's connection, so the value
				// read is the one just written.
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
				// The key is a one-element array holding the raw scalar.
				return new object[] { val };
			}
			catch
			{
				// Any failure in leasing, updating or reading yields null rather than an
				// exception.
				return null;
			}
			finally
			{
				// Disposing an uncommitted transaction rolls it back.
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
