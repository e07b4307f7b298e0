/*
 * Looks up one text row by owner type and id, and allocates text keys from a per-table sequence.
 * After InitializeCommands registers the named commands with the pool, SelectOwner leases its
 * command, sets two positional parameters and maps one row. RequestPrimaryKey caches the table
 * number from the provider, then increments and reads the sequence within one transaction.
 */
using System;
using System.Data.Common;
using System.Data.Odbc;
using CalbeNia.DAL.Odbc;
using CalbeNia.DAL.Interface;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
	public class OdbcTextFactory : OdbcFactory<Text>, ITextFactory
	{
		private IFactoryProvider provider;
		protected OdbcCommandContext selectOwnerCommand;
		protected OdbcCommandContext updateSequenceCommand;
		protected OdbcCommandContext selectSequenceCommand;
		protected OdbcCommandContext selectPhysicalTableIdCommand;
		/// <summary>
		/// A value of 0 means the table number is not yet known, so RequestPrimaryKey looks it up
		/// again.
		/// </summary>
		protected int physicalTableId;

		public OdbcTextFactory(IFactoryProvider provider)
		{
			this.table = "text";
			this.autonumber = false;
			this.manualPrimaryKey = false;
			this.provider = provider;
		}

		protected override void InitializeCommands()
		{
			base.InitializeCommands();
			selectOwnerCommand = pool.RegisterCommand(delegate
			{
				return initializer.GetCommand("SelectOwner");
			});
			updateSequenceCommand = pool.RegisterCommand(delegate
			{
				return initializer.GetCommand("UpdateSequence");
			});
			selectSequenceCommand = pool.RegisterCommand(delegate
			{
				return initializer.GetCommand("SelectSequence");
			});
			selectPhysicalTableIdCommand = pool.RegisterCommand(delegate
			{
				return initializer.GetCommand("SelectPhysicalTableId");
			});
		}

		/// <summary>
		/// releaseConnection is true only when the two-argument overload took a shared connection
		/// from the pool itself.
		/// </summary>
		private Text SelectOwner(int type, int ownerId, IConnectionContext connection, bool releaseConnection)
		{
			using (OdbcCommandLease lease = selectOwnerCommand.Acquire(connection, releaseConnection))
			{
				// Type goes into parameter 0 and ownerId into parameter 1, matching the
				// placeholder order of SelectOwner.
				lease.Command.Parameters[0].Value = type;
				lease.Command.Parameters[1].Value = ownerId;
				TypeConvertParameters(lease.Command);
				return ReadOneModel<Text>(lease.Command.ExecuteReader());
			}
		}

		public Text SelectOwner(int type, int ownerId, IConnectionContext connection)
		{
			return SelectOwner(type, ownerId, connection, false);
		}

		public Text SelectOwner(int type, int ownerId)
		{
			return SelectOwner(type, ownerId, pool.AcquireShared(-1), true);
		}

		/// <summary>
		/// Returns null if the table number stays 0 or any step fails, and otherwise returns the
		/// new sequence value as a one-element array.
		/// </summary>
		public override object[] RequestPrimaryKey(IConnectionContext connection)
		{
			if (this.physicalTableId == 0)
			{
				this.physicalTableId = provider.GetTableNumber(connection, this.table);
			}
			if (this.physicalTableId == 0)
			{
				return null;
			}
			try
			{
				using (OdbcCommandLease updateLease = updateSequenceCommand.Acquire(connection, false))
				using (OdbcCommandLease selectLease = selectSequenceCommand.Acquire(connection, false))
				{
					using (OdbcTransaction tran = updateLease.Context.Connection.BeginTransaction())
					{
						updateLease.Command.Transaction = tran;
						// Each @__tableId__@ becomes the cached number, for example 12, before
						// either command runs.
						updateLease.Command.CommandText = updateLease.Command.CommandText.Replace("@__tableId__@", this.physicalTableId.ToString());
						selectLease.Command.Transaction = tran;
						selectLease.Command.CommandText = selectLease.Command.CommandText.Replace("@__tableId__@", this.physicalTableId.ToString());
						// The update runs before the read and both share one transaction, so the
						// read returns the value just incremented.
						updateLease.Command.ExecuteNonQuery();
						object result = selectLease.Command.ExecuteScalar();
						tran.Commit();
						return new object[] { result };
					}
				}
			}
			catch
			{
				// Commit did not run, so the transaction is disposed uncommitted and no key is
				// returned.
				return null;
			}
		}
	}
}
