/*
 * Reads task rows through named ODBC commands and allocates new task keys from a per-table
 * sequence. InitializeCommands registers the commands with the pool, and each query leases one,
 * sets positional parameters, converts them and maps the reader into tuples. Each query runs
 * either on a connection the caller passes or on one obtained from the pool. RequestPrimaryKey
 * caches the table number from the provider and increments then reads the sequence in one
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
	public class OdbcTaskFactory : OdbcFactory<Task>, ITaskFactory
	{
		private IFactoryProvider provider;
		protected OdbcCommandContext selectTasksCommand;
		protected OdbcCommandContext selectTaskCommand;
		protected OdbcCommandContext selectOneIdCommand;
		protected OdbcCommandContext updateSequenceCommand;
		protected OdbcCommandContext selectSequenceCommand;
		protected OdbcCommandContext selectPhysicalTableIdCommand;
		/// <summary>
		/// Table number for the sequence commands, where 0 means not yet found. While it stays 0,
		/// every RequestPrimaryKey call asks the provider again.
		/// </summary>
		protected int physicalTableId;

		public OdbcTaskFactory(IFactoryProvider provider)
		{
			this.table = "task";
			this.autonumber = false;
			this.manualPrimaryKey = false;
			this.provider = provider;
		}

		protected override void InitializeCommands()
		{
			// Base commands are registered before these named ones, whose names must exist in the
			// initializer.
			base.InitializeCommands();
			selectTasksCommand = pool.RegisterCommand(delegate
			{
				return initializer.GetCommand("SelectTasks");
			});
			selectTaskCommand = pool.RegisterCommand(delegate
			{
				return initializer.GetCommand("SelectTask");
			});
			selectOneIdCommand = pool.RegisterCommand(delegate
			{
				return initializer.GetCommand("SelectOneId");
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
		/// Deferred iterator with no parameters. The pool lease is held from the first MoveNext
		/// until enumeration finishes or is disposed.
		/// </summary>
		public IEnumerable<TaskNameTuple> SelectTasks()
		{
			using (OdbcCommandLease lease = selectTasksCommand.Acquire(pool))
			{
				TypeConvertParameters(lease.Command);
				IEnumerator<TaskNameTuple> _enumerator = ReadManyModel<TaskNameTuple>(lease.Command.ExecuteReader()).GetEnumerator();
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
		/// Uses the caller's connection and passes false, so this class does not hand that
		/// connection back.
		/// </summary>
		public IEnumerable<TaskNameTuple> SelectTasks(IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectTasksCommand.Acquire(connection, false))
			{
				TypeConvertParameters(lease.Command);
				IEnumerator<TaskNameTuple> _enumerator = ReadManyModel<TaskNameTuple>(lease.Command.ExecuteReader()).GetEnumerator();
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
		/// The private worker takes taskId as positional parameter 0. Its releaseConnection
		/// argument is true only from the parameterless overload, which acquired a shared
		/// connection itself.
		/// </summary>
		private TaskNameTuple SelectTask(int taskId, IConnectionContext connection, bool releaseConnection)
		{
			using (OdbcCommandLease lease = selectTaskCommand.Acquire(connection, releaseConnection))
			{
				lease.Command.Parameters[0].Value = taskId;
				TypeConvertParameters(lease.Command);
				return ReadOneModel<TaskNameTuple>(lease.Command.ExecuteReader());
			}
		}

		public TaskNameTuple SelectTask(int taskId, IConnectionContext connection)
		{
			return SelectTask(taskId, connection, false);
		}

		public TaskNameTuple SelectTask(int taskId)
		{
			return SelectTask(taskId, pool.AcquireShared(-1), true);
		}

		/// <summary>
		/// Follows the same pattern as SelectTask but maps the row into a TaskIdTuple.
		/// </summary>
		private TaskIdTuple SelectOneId(int taskId, IConnectionContext connection, bool releaseConnection)
		{
			using (OdbcCommandLease lease = selectOneIdCommand.Acquire(connection, releaseConnection))
			{
				lease.Command.Parameters[0].Value = taskId;
				TypeConvertParameters(lease.Command);
				return ReadOneModel<TaskIdTuple>(lease.Command.ExecuteReader());
			}
		}

		public TaskIdTuple SelectOneId(int taskId, IConnectionContext connection)
		{
			return SelectOneId(taskId, connection, false);
		}

		public TaskIdTuple SelectOneId(int taskId)
		{
			return SelectOneId(taskId, pool.AcquireShared(-1), true);
		}

		/// <summary>
		/// Returns null when no table number can be found or when the sequence step throws.
		/// Otherwise it returns a one-element array holding the scalar that the select returned.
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
						// Replaces the placeholder with the cached number; for a table number of 7
						// the text gets 7 in place of @__tableId__@.
						updateLease.Command.CommandText = updateLease.Command.CommandText.Replace("@__tableId__@", this.physicalTableId.ToString());
						selectLease.Command.Transaction = tran;
						selectLease.Command.CommandText = selectLease.Command.CommandText.Replace("@__tableId__@", this.physicalTableId.ToString());
						// Increments first, then reads under the same transaction, so the key
						// returned is the value just written.
						updateLease.Command.ExecuteNonQuery();
						object result = selectLease.Command.ExecuteScalar();
						tran.Commit();
						return new object[] { result };
					}
				}
			}
			catch
			{
				// An exception here means Commit never ran, so the transaction is disposed
				// uncommitted and null is returned.
				return null;
			}
		}
	}
}
