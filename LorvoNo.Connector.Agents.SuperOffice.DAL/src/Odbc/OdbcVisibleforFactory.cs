using CalbeNia.DAL.Odbc;
using System;
using System.Collections.Generic;
using System.Linq;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using System.Data.Odbc;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
using CalbeNia.DAL;
using CalbeNia.DAL.Interface;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
	/// <summary>
	/// Data access for visiblefor entries, selected by table id and record id, with primary keys
	/// drawn from the sequence table.
	/// </summary>
	public class OdbcVisibleforFactory : OdbcFactory<Visiblefor>, IVisibleforFactory
	{
		IFactoryProvider provider;
		public OdbcVisibleforFactory(IFactoryProvider provider)
		{
			// Telling the base class what table and settings to use when applying default behavior
			this.table = "visiblefor";
			// Keys come from RequestPrimaryKey, not from the database or the caller.
			this.autonumber = false;
			this.manualPrimaryKey = false;
			this.provider = provider;

		}

		protected OdbcCommandContext selectRecordCommand;
		protected OdbcCommandContext updateSequenceCommand;
		protected OdbcCommandContext selectSequenceCommand;
		protected OdbcCommandContext selectPhysicalTableIdCommand;
		/// <summary>
		/// Cached table number; 0 means not yet found.
		/// </summary>
		protected int physicalTableId;


		protected override void InitializeCommands()
		{
			// Allow base class to register its commands
			base.InitializeCommands();

			// Register the custom commands in the pool using a delegate
			selectRecordCommand = pool.RegisterCommand(() => { return this.initializer.GetCommand("SelectRecord"); });
			updateSequenceCommand = pool.RegisterCommand(() => { return this.initializer.GetCommand("UpdateSequence"); });
			selectSequenceCommand = pool.RegisterCommand(() => { return this.initializer.GetCommand("SelectSequence"); });
			selectPhysicalTableIdCommand = pool.RegisterCommand(() => { return this.initializer.GetCommand("SelectPhysicalTableId"); });
		}

		/// <summary>
		/// This method selects from the presentation layer for a given table and record id.
		/// This will spawn two instances, one containing visibleforassociateId, the second containing associateId without a value.
		/// This method uses a new connection, and releases it when finished.
		/// </summary>
		/// <param name="tableId">The id of the table</param>
		/// <param name="recordId">The id of the record</param>
		/// <returns>A collection of Visiblefor instances with property values retreived from the table.</returns>
		public IEnumerable<Visiblefor> SelectRecord(int tableId, int recordId)
		{
			// A deferred iterator: the pooled connection is held from the first MoveNext until
			// enumeration is disposed.
			using (OdbcCommandLease lease = selectRecordCommand.Acquire(this.pool))
			{
				lease.Command.Parameters[0].Value = tableId;
				lease.Command.Parameters[1].Value = recordId;
				this.TypeConvertParameters(lease.Command);

				foreach (Visiblefor m in ReadManyModel<Visiblefor>(lease.Command.ExecuteReader()))
				{
					yield return m;
				}
			}
		}

		/// <summary>
		/// This method selects from the presentation layer for a given table and record id.
		/// This will spawn two instances, one containing visibleforassociateId, the second containing associateId without a value.
		/// This method uses an existing connection.
		/// </summary>
		/// <param name="tableId">The id of the table</param>
		/// <param name="recordId">The id of the record</param>
		/// <returns>A collection of Visiblefor instances with property values retreived from the table.</returns>
		public IEnumerable<Visiblefor> SelectRecord(int tableId, int recordId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectRecordCommand.Acquire(connection, false))
			{
				lease.Command.Parameters[0].Value = tableId;
				lease.Command.Parameters[1].Value = recordId;
				this.TypeConvertParameters(lease.Command);

				foreach (Visiblefor m in ReadManyModel<Visiblefor>(lease.Command.ExecuteReader()))
				{
					yield return m;
				}
			}
		}

		/// <summary>
		/// Same sequence scheme as the other factories: increment and read in one transaction, or
		/// null on any failure.
		/// </summary>
		public override object[] RequestPrimaryKey(IConnectionContext connection)
		{
			if (this.physicalTableId == 0)
			{
				// Get the id from the database, internally
				this.physicalTableId = provider.GetTableNumber(connection, this.table);
			}
			// A table number of 0 means the sequence row cannot be addressed.
			if (this.physicalTableId == 0) return null;

			OdbcCommandLease leaseUpdateSeq = null;
			OdbcCommandLease leaseSelectSeq = null;
			OdbcTransaction transaction = null;

			try
			{
				leaseUpdateSeq = this.updateSequenceCommand.Acquire(connection, false);
				leaseSelectSeq = this.selectSequenceCommand.Acquire(connection, false);

				transaction = leaseUpdateSeq.Context.Connection.BeginTransaction();

				leaseUpdateSeq.Command.Transaction = transaction;
				// Replaces the table-number placeholder in the command text before execution.
				leaseUpdateSeq.Command.CommandText = leaseUpdateSeq.Command.CommandText.Replace("@__tableId__@", this.physicalTableId.ToString());

				leaseSelectSeq.Command.Transaction = transaction;
				leaseSelectSeq.Command.CommandText = leaseSelectSeq.Command.CommandText.Replace("@__tableId__@", this.physicalTableId.ToString());

				// The update must run before the select so the value read back is the newly
				// reserved one.
				leaseUpdateSeq.Command.ExecuteNonQuery();
				object result = leaseSelectSeq.Command.ExecuteScalar();
				transaction.Commit();
				return new object[] { result };
			}
			catch
			{
				// Any exception, including in BeginTransaction or Commit, yields null.
				return null;
			}
			finally
			{
				// Disposing an uncommitted transaction rolls it back.
				if (transaction != null) transaction.Dispose();
				if (leaseUpdateSeq != null) leaseUpdateSeq.Dispose();
				if (leaseSelectSeq != null) leaseSelectSeq.Dispose();
			}
		}
	}
}
