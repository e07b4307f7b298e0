using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using System;
using System.Collections.Generic;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
	/// <summary>
	/// ODBC implementation of <see cref="Udeffield"/> factory class.
	/// </summary>

	public class OdbcUdeffieldFactory : OdbcFactory<Udeffield>, IUdeffieldFactory
	{
		#region Initialization

		private IFactoryProvider provider;

		public OdbcUdeffieldFactory(IFactoryProvider provider)
		{
			table = "udeffield";

			autonumber = false;
			manualPrimaryKey = false;

			this.provider = provider;
		}

		protected OdbcCommandContext selectMaxVersionCommand;

		protected OdbcCommandContext selectColumnCommand;

		protected OdbcCommandContext selectLabelsCommand;

		protected OdbcCommandContext selectFieldValueCommand;
		protected string selectFieldValueCommandCommandText;

		protected OdbcCommandContext updateSequenceCommand;
		protected OdbcCommandContext selectSequenceCommand;
		protected OdbcCommandContext selectPhysicalTableIdCommand;

		protected int physicalTableId;

		protected override void InitializeCommands()
		{
			base.InitializeCommands();
			this.selectMaxVersionCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectMaxVersion"));

			this.selectColumnCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectColumn"));

			this.selectLabelsCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectLabels"));

			this.selectFieldValueCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectFieldValue"));
			this.selectFieldValueCommandCommandText = initializer.GetCommandText("SelectFieldValue");

			this.updateSequenceCommand = pool.RegisterCommand(() => initializer.GetCommand("UpdateSequence"));
			this.selectSequenceCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectSequence"));
			this.selectPhysicalTableIdCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectPhysicalTableId"));
		}

		#endregion

		#region GetSelectMaxVersion

		/// <summary>
		/// Selects one <see cref="Udeffield"/> record.
		/// </summary>
		/// <param name="ownerTableId">The value of ownerTableId index.</param>
		/// <param name="connection">Private transaction-bound connection.</param>
		/// <returns>Instance of searched <see cref="UdeffieldVersionTuple"/> or <c>NULL</c></returns>

		private UdeffieldVersionTuple SelectMaxVersion(int ownerTableId, IConnectionContext connection, bool releaseConnection)
		{
			using (var lease = selectMaxVersionCommand.Acquire(connection, releaseConnection))
			{
				lease.Command.Parameters[0].Value = ownerTableId;
				TypeConvertParameters(lease.Command);

				return ReadOneModel<UdeffieldVersionTuple>(lease.Command.ExecuteReader());
			}
		}

		/// <summary>
		/// Selects one <see cref="Udeffield"/> record.
		/// </summary>
		/// <param name="ownerTableId">The value of ownerTableId index.</param>
		/// <param name="connection">Private transaction-bound connection.</param>
		/// <returns>Instance of searched <see cref="UdeffieldVersionTuple"/> or <c>NULL</c></returns>
		public UdeffieldVersionTuple SelectMaxVersion(int ownerTableId, IConnectionContext connection)
		{
			return SelectMaxVersion(ownerTableId, connection, false);
		}

		/// <summary>
		/// Selects one <see cref="Udeffield"/> record.
		/// </summary>
		/// <param name="ownerTableId">The value of ownerTableId index.</param>
		/// <returns>Instance of searched <see cref="UdeffieldVersionTuple"/> or <c>NULL</c></returns>
		public UdeffieldVersionTuple SelectMaxVersion(int ownerTableId)
		{
			return SelectMaxVersion(ownerTableId, pool.AcquireShared(), true);
		}

		#endregion Custom select commands

		#region GetSelectColumn

		/// <summary>
		/// Selects one <see cref="Udeffield"/> record.
		/// </summary>
		/// <param name="columnId">The value of columnId index.</param>
		/// <param name="connection">Private transaction-bound connection.</param>
		/// <returns>Instance of searched <see cref="UdeffieldListTuple"/> or <c>NULL</c></returns>

		private UdeffieldListTuple SelectColumn(int columnId, IConnectionContext connection, bool releaseConnection)
		{
			using (var lease = selectColumnCommand.Acquire(connection, releaseConnection))
			{
				lease.Command.Parameters[0].Value = columnId;
				TypeConvertParameters(lease.Command);

				return ReadOneModel<UdeffieldListTuple>(lease.Command.ExecuteReader());
			}
		}

		/// <summary>
		/// Selects one <see cref="Udeffield"/> record.
		/// </summary>
		/// <param name="columnId">The value of columnId index.</param>
		/// <param name="connection">Private transaction-bound connection.</param>
		/// <returns>Instance of searched <see cref="UdeffieldListTuple"/> or <c>NULL</c></returns>
		public UdeffieldListTuple SelectColumn(int columnId, IConnectionContext connection)
		{
			return SelectColumn(columnId, connection, false);
		}

		/// <summary>
		/// Selects one <see cref="Udeffield"/> record.
		/// </summary>
		/// <param name="columnId">The value of columnId index.</param>
		/// <returns>Instance of searched <see cref="UdeffieldListTuple"/> or <c>NULL</c></returns>
		public UdeffieldListTuple SelectColumn(int columnId)
		{
			return SelectColumn(columnId, pool.AcquireShared(), true);
		}

		#endregion Custom select commands

		#region GetSelectLabels

		/// <summary>
		/// Selects <see cref="Udeffield"/> records.
		/// </summary>
		/// <param name="ownerTableId">The value of ownerTableId index.</param>
		/// <param name="version">The value of version index.</param>
		/// <returns><see cref="Udeffield"/> instances enumeration.</returns>

		public IEnumerable<UdeffieldLabelTuple> SelectLabels(int ownerTableId, int version)
		{
			using (var lease = selectLabelsCommand.Acquire(pool))
			{
				lease.Command.Parameters[0].Value = ownerTableId;
				lease.Command.Parameters[1].Value = version;
				TypeConvertParameters(lease.Command);

				foreach (UdeffieldLabelTuple item in ReadManyModel<UdeffieldLabelTuple>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Selects <see cref="Udeffield"/> records.
		/// </summary>
		/// <param name="ownerTableId">The value of ownerTableId index.</param>
		/// <param name="version">The value of version index.</param>
		/// <param name="connection">Private transaction-bound connection.</param>
		/// <returns><see cref="Udeffield"/> instances enumeration.</returns>
		public IEnumerable<UdeffieldLabelTuple> SelectLabels(int ownerTableId, int version, IConnectionContext connection)
		{
			using (var lease = selectLabelsCommand.Acquire(connection, false))
			{
				lease.Command.Parameters[0].Value = ownerTableId;
				lease.Command.Parameters[1].Value = version;
				TypeConvertParameters(lease.Command);

				foreach (UdeffieldLabelTuple item in ReadManyModel<UdeffieldLabelTuple>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		#endregion Custom select commands

		#region GetSelectFieldValue

		/// <summary>
		/// Selects one <see cref="Udeffield"/> record.
		/// </summary>
		/// <param name="queryDefinition">The value of queryDefinition index.</param>
		/// <param name="connection">Private transaction-bound connection.</param>
		/// <returns>Instance of searched <see cref="UdeffieldValueTuple"/> or <c>NULL</c></returns>

		private UdeffieldValueTuple SelectFieldValue(string queryDefinition, IConnectionContext connection, bool releaseConnection)
		{
			using (var lease = selectFieldValueCommand.Acquire(connection, releaseConnection))
			{
				lease.Command.CommandText = selectFieldValueCommandCommandText.Replace("@QUERY@", queryDefinition);
				TypeConvertParameters(lease.Command);

				return ReadOneModel<UdeffieldValueTuple>(lease.Command.ExecuteReader());
			}
		}

		/// <summary>
		/// Selects one <see cref="Udeffield"/> record.
		/// </summary>
		/// <param name="queryDefinition">The value of queryDefinition index.</param>
		/// <param name="connection">Private transaction-bound connection.</param>
		/// <returns>Instance of searched <see cref="UdeffieldValueTuple"/> or <c>NULL</c></returns>
		public UdeffieldValueTuple SelectFieldValue(string queryDefinition, IConnectionContext connection)
		{
			return SelectFieldValue(queryDefinition, connection, false);
		}

		/// <summary>
		/// Selects one <see cref="Udeffield"/> record.
		/// </summary>
		/// <param name="queryDefinition">The value of queryDefinition index.</param>
		/// <returns>Instance of searched <see cref="UdeffieldValueTuple"/> or <c>NULL</c></returns>
		public UdeffieldValueTuple SelectFieldValue(string queryDefinition)
		{
			return SelectFieldValue(queryDefinition, pool.AcquireShared(), true);
		}

		#endregion Custom select commands

		/// <inheritdoc/>
		public override object[] RequestPrimaryKey(IConnectionContext connection)
		{
			if (physicalTableId == 0)
			{
				physicalTableId = provider.GetTableNumber(connection, table);
			}

			if (physicalTableId == 0)
			{
				return null;
			}

			OdbcCommandLease updateSequence = null, selectSequence = null;
			System.Data.Odbc.OdbcTransaction transaction = null;

			try
			{
				updateSequence = updateSequenceCommand.Acquire(connection, false);
				selectSequence = selectSequenceCommand.Acquire(connection, false);

				// set one transaction to both commands
				transaction = updateSequence.Context.Connection.BeginTransaction();

				// modify ranked command texts (parameters) - unable to use parameters there

				updateSequence.Command.Transaction = transaction;
				updateSequence.Command.CommandText = updateSequence.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

				selectSequence.Command.Transaction = transaction;
				selectSequence.Command.CommandText = selectSequence.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

				// first command - increment current identifier value
				updateSequence.Command.ExecuteNonQuery();

				// second command - execute query for current
				var result = selectSequence.Command.ExecuteScalar();

				transaction.Commit();

				return new[] { result };
			}
			catch
			{
				return null;
			}
			finally
			{
				if (transaction != null)
				{
					// disposing an uncommitted transaction rolls it back
					transaction.Dispose();
				}

				if (updateSequence != null)
				{
					updateSequence.Dispose();
				}

				if (selectSequence != null)
				{
					selectSequence.Dispose();
				}
			}
		}
	}
}
