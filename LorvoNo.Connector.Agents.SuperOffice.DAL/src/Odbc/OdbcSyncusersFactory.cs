/*
 * Reads and clears rows of the syncusers table through named ODBC commands, and hands out new
 * primary keys from a per-table sequence. InitializeCommands registers each named command with the
 * pool. Every query then leases its command, fills positional parameters, converts their types and
 * maps the reader into models. Each query has one overload that runs on a connection the caller
 * supplies and another that gets its connection from the pool. RequestPrimaryKey fetches the table
 * number from the provider and caches it, then bumps and reads the sequence inside one
 * transaction.
 */
using System;
using System.Data.Common;
using System.Data.Odbc;
using System.Collections.Generic;
using CalbeNia.DAL.Odbc;
using CalbeNia.DAL.Interface;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
	public class OdbcSyncusersFactory : OdbcFactory<Syncusers>, ISyncusersFactory
	{
		/// <summary>
		/// Supplies the table number that RequestPrimaryKey needs; only the constructor sets it.
		/// </summary>
		private IFactoryProvider provider;
		protected OdbcCommandContext selectUserCountCommand;
		protected OdbcCommandContext selectRankCommand;
		protected OdbcCommandContext selectAssociateCommand;
		protected OdbcCommandContext selectPersonsCommand;
		protected OdbcCommandContext selectOldPersonsCommand;
		protected OdbcCommandContext deleteAllCommand;
		protected OdbcCommandContext updateSequenceCommand;
		protected OdbcCommandContext selectSequenceCommand;
		protected OdbcCommandContext selectPhysicalTableIdCommand;
		/// <summary>
		/// Cached table number used by the sequence commands. A value of 0 means unknown, so
		/// RequestPrimaryKey asks the provider again on each call until it gets a non-zero number.
		/// </summary>
		protected int physicalTableId;

		public OdbcSyncusersFactory(IFactoryProvider provider)
		{
			// The same table name is the key passed to provider.GetTableNumber in
			// RequestPrimaryKey.
			this.table = "syncusers";
			this.autonumber = false;
			this.manualPrimaryKey = false;
			this.provider = provider;
		}

		protected override void InitializeCommands()
		{
			// Base registrations run first. Each delegate below only fetches the command stored
			// under its name, so these names must match what the initializer holds.
			base.InitializeCommands();
			selectUserCountCommand = pool.RegisterCommand(delegate
			{
				return initializer.GetCommand("SelectUserCount");
			});
			selectRankCommand = pool.RegisterCommand(delegate
			{
				return initializer.GetCommand("SelectRank");
			});
			selectAssociateCommand = pool.RegisterCommand(delegate
			{
				return initializer.GetCommand("SelectAssociate");
			});
			selectPersonsCommand = pool.RegisterCommand(delegate
			{
				return initializer.GetCommand("SelectPersons");
			});
			selectOldPersonsCommand = pool.RegisterCommand(delegate
			{
				return initializer.GetCommand("SelectOldPersons");
			});
			deleteAllCommand = pool.RegisterCommand(delegate
			{
				return initializer.GetCommand("DeleteAll");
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
		/// Shared worker for both public overloads. releaseConnection is true only when the
		/// parameterless overload acquired the connection itself, and false when the caller owns
		/// it.
		/// </summary>
		private SyncusersUserCountTuple SelectUserCount(IConnectionContext connection, bool releaseConnection)
		{
			using (OdbcCommandLease lease = selectUserCountCommand.Acquire(connection, releaseConnection))
			{
				TypeConvertParameters(lease.Command);
				return ReadOneModel<SyncusersUserCountTuple>(lease.Command.ExecuteReader());
			}
		}

		public SyncusersUserCountTuple SelectUserCount(IConnectionContext connection)
		{
			return SelectUserCount(connection, false);
		}

		public SyncusersUserCountTuple SelectUserCount()
		{
			// Acquires a shared connection for this one call and passes true. The overload above
			// passes false for a caller's connection.
			return SelectUserCount(pool.AcquireShared(-1), true);
		}

		/// <summary>
		/// Iterator method: nothing runs until the result is enumerated, and the lease stays held
		/// until enumeration ends or the enumerator is disposed. Callers should therefore finish or
		/// dispose the sequence.
		/// </summary>
		public IEnumerable<Syncusers> SelectRank(int rank)
		{
			using (OdbcCommandLease lease = selectRankCommand.Acquire(pool))
			{
				// Parameters are filled by position, so this order must match the placeholders of
				// the SelectRank command.
				lease.Command.Parameters[0].Value = rank;
				TypeConvertParameters(lease.Command);
				// Walking the enumerator by hand yields each row while the reader is still open.
				// The finally block disposes it even if the caller stops early.
				IEnumerator<Syncusers> _enumerator = ReadManyModel<Syncusers>(lease.Command.ExecuteReader()).GetEnumerator();
				try
				{
					while (_enumerator.MoveNext())
					{
						yield return _enumerator.Current;
					}
				}
				finally
				{
					if (_enumerator != null)
					{
						_enumerator.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Same query on the caller's connection. It passes false, so the lease is not told to
		/// release that connection.
		/// </summary>
		public IEnumerable<Syncusers> SelectRank(int rank, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectRankCommand.Acquire(connection, false))
			{
				lease.Command.Parameters[0].Value = rank;
				TypeConvertParameters(lease.Command);
				IEnumerator<Syncusers> _enumerator = ReadManyModel<Syncusers>(lease.Command.ExecuteReader()).GetEnumerator();
				try
				{
					while (_enumerator.MoveNext())
					{
						yield return _enumerator.Current;
					}
				}
				finally
				{
					if (_enumerator != null)
					{
						_enumerator.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Same lease pattern as SelectUserCount, with associateId as the only positional
		/// parameter.
		/// </summary>
		private Syncusers SelectAssociate(int associateId, IConnectionContext connection, bool releaseConnection)
		{
			using (OdbcCommandLease lease = selectAssociateCommand.Acquire(connection, releaseConnection))
			{
				lease.Command.Parameters[0].Value = associateId;
				TypeConvertParameters(lease.Command);
				return ReadOneModel<Syncusers>(lease.Command.ExecuteReader());
			}
		}

		public Syncusers SelectAssociate(int associateId, IConnectionContext connection)
		{
			return SelectAssociate(associateId, connection, false);
		}

		public Syncusers SelectAssociate(int associateId)
		{
			return SelectAssociate(associateId, pool.AcquireShared(-1), true);
		}

		/// <summary>
		/// Parameter 0 is the selectAssociate flag and parameter 1 is the associate id, set in that
		/// order. Rows stream lazily as in SelectRank.
		/// </summary>
		public IEnumerable<SyncusersPersonTuple> SelectPersons(bool selectAssociate, int associateId)
		{
			using (OdbcCommandLease lease = selectPersonsCommand.Acquire(pool))
			{
				lease.Command.Parameters[0].Value = selectAssociate;
				lease.Command.Parameters[1].Value = associateId;
				TypeConvertParameters(lease.Command);
				IEnumerator<SyncusersPersonTuple> _enumerator = ReadManyModel<SyncusersPersonTuple>(lease.Command.ExecuteReader()).GetEnumerator();
				try
				{
					while (_enumerator.MoveNext())
					{
						yield return _enumerator.Current;
					}
				}
				finally
				{
					if (_enumerator != null)
					{
						_enumerator.Dispose();
					}
				}
			}
		}

		public IEnumerable<SyncusersPersonTuple> SelectPersons(bool selectAssociate, int associateId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectPersonsCommand.Acquire(connection, false))
			{
				lease.Command.Parameters[0].Value = selectAssociate;
				lease.Command.Parameters[1].Value = associateId;
				TypeConvertParameters(lease.Command);
				IEnumerator<SyncusersPersonTuple> _enumerator = ReadManyModel<SyncusersPersonTuple>(lease.Command.ExecuteReader()).GetEnumerator();
				try
				{
					while (_enumerator.MoveNext())
					{
						yield return _enumerator.Current;
					}
				}
				finally
				{
					if (_enumerator != null)
					{
						_enumerator.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Takes the same two parameters as SelectPersons but maps the rows into
		/// SyncusersAssociateTuple.
		/// </summary>
		public IEnumerable<SyncusersAssociateTuple> SelectOldPersons(bool selectAssociate, int associateId)
		{
			using (OdbcCommandLease lease = selectOldPersonsCommand.Acquire(pool))
			{
				lease.Command.Parameters[0].Value = selectAssociate;
				lease.Command.Parameters[1].Value = associateId;
				TypeConvertParameters(lease.Command);
				IEnumerator<SyncusersAssociateTuple> _enumerator = ReadManyModel<SyncusersAssociateTuple>(lease.Command.ExecuteReader()).GetEnumerator();
				try
				{
					while (_enumerator.MoveNext())
					{
						yield return _enumerator.Current;
					}
				}
				finally
				{
					if (_enumerator != null)
					{
						_enumerator.Dispose();
					}
				}
			}
		}

		public IEnumerable<SyncusersAssociateTuple> SelectOldPersons(bool selectAssociate, int associateId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectOldPersonsCommand.Acquire(connection, false))
			{
				lease.Command.Parameters[0].Value = selectAssociate;
				lease.Command.Parameters[1].Value = associateId;
				TypeConvertParameters(lease.Command);
				IEnumerator<SyncusersAssociateTuple> _enumerator = ReadManyModel<SyncusersAssociateTuple>(lease.Command.ExecuteReader()).GetEnumerator();
				try
				{
					while (_enumerator.MoveNext())
					{
						yield return _enumerator.Current;
					}
				}
				finally
				{
					if (_enumerator != null)
					{
						_enumerator.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Returns true only when ExecuteNonQuery reports at least one affected row. Deleting 3
		/// rows gives true, and an already empty table gives false.
		/// </summary>
		private bool DeleteAll(IConnectionContext connection, bool releaseConnection)
		{
			using (OdbcCommandLease lease = deleteAllCommand.Acquire(connection, releaseConnection))
			{
				TypeConvertParameters(lease.Command);
				return lease.Command.ExecuteNonQuery() > 0;
			}
		}

		public bool DeleteAll(IConnectionContext connection)
		{
			return DeleteAll(connection, false);
		}

		public bool DeleteAll()
		{
			return DeleteAll(pool.AcquireShared(-1), true);
		}

		/// <summary>
		/// Finds and caches the table number on first use, then bumps and reads its sequence.
		/// Returns null if the number is still 0 or if any step throws.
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
				// Both leases are acquired on the caller's connection with release off, and the
				// transaction below is begun on the update lease's connection.
				using (OdbcCommandLease updateLease = updateSequenceCommand.Acquire(connection, false))
				using (OdbcCommandLease selectLease = selectSequenceCommand.Acquire(connection, false))
				{
					using (OdbcTransaction tran = updateLease.Context.Connection.BeginTransaction())
					{
						updateLease.Command.Transaction = tran;
						// Puts the cached table number into the command text. For example, a table
						// number of 42 turns each @__tableId__@ into 42.
						updateLease.Command.CommandText = updateLease.Command.CommandText.Replace("@__tableId__@", this.physicalTableId.ToString());
						selectLease.Command.Transaction = tran;
						selectLease.Command.CommandText = selectLease.Command.CommandText.Replace("@__tableId__@", this.physicalTableId.ToString());
						// The update runs before the select inside the same transaction, so the
						// value read is the one just written. Commit runs only after both succeed.
						updateLease.Command.ExecuteNonQuery();
						object result = selectLease.Command.ExecuteScalar();
						tran.Commit();
						return new object[] { result };
					}
				}
			}
			catch
			{
				// On any exception the caller gets null. Leaving the transaction's using block
				// without Commit disposes it uncommitted.
				return null;
			}
		}
	}
}
