using System;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
	/// <summary>
	/// ODBC implementation of <see cref="Tzlocation"/> factory class.
	/// </summary>

	public class OdbcTzlocationFactory : OdbcFactory<Tzlocation>, ITzlocationFactory
	{
		#region Initialization

		private IFactoryProvider provider;

		public OdbcTzlocationFactory(IFactoryProvider provider)
		{
			table = "tzlocation";

			autonumber = false;
			manualPrimaryKey = false;

			this.provider = provider;
		}

		protected OdbcCommandContext selectLocationCodeCommand;

		protected OdbcCommandContext updateSequenceCommand;
		protected OdbcCommandContext selectSequenceCommand;
		protected OdbcCommandContext selectPhysicalTableIdCommand;

		protected int physicalTableId;

		protected override void InitializeCommands()
		{
			base.InitializeCommands();
			this.selectLocationCodeCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectLocationCode"));

			this.updateSequenceCommand = pool.RegisterCommand(() => initializer.GetCommand("UpdateSequence"));
			this.selectSequenceCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectSequence"));
			this.selectPhysicalTableIdCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectPhysicalTableId"));
		}

		#endregion

		#region GetSelectLocationCode

		/// <summary>
		/// Selects one <see cref="Tzlocation"/> record.
		/// </summary>
		/// <param name="locationCode">The value of locationCode index.</param>
		/// <param name="connection">Private transaction-bound connection.</param>
		/// <returns>Instance of searched <see cref="Tzlocation"/> or <c>NULL</c></returns>

		private Tzlocation SelectLocationCode(string locationCode, IConnectionContext connection, bool releaseConnection)
		{
			using (var lease = selectLocationCodeCommand.Acquire(connection, releaseConnection))
			{
				lease.Command.Parameters[0].Value = locationCode;
				TypeConvertParameters(lease.Command);

				return ReadOneModel<Tzlocation>(lease.Command.ExecuteReader());
			}
		}

		/// <summary>
		/// Selects one <see cref="Tzlocation"/> record.
		/// </summary>
		/// <param name="locationCode">The value of locationCode index.</param>
		/// <param name="connection">Private transaction-bound connection.</param>
		/// <returns>Instance of searched <see cref="Tzlocation"/> or <c>NULL</c></returns>
		public Tzlocation SelectLocationCode(string locationCode, IConnectionContext connection)
		{
			return SelectLocationCode(locationCode, connection, false);
		}

		/// <summary>
		/// Selects one <see cref="Tzlocation"/> record.
		/// </summary>
		/// <param name="locationCode">The value of locationCode index.</param>
		/// <returns>Instance of searched <see cref="Tzlocation"/> or <c>NULL</c></returns>
		public Tzlocation SelectLocationCode(string locationCode)
		{
			return SelectLocationCode(locationCode, pool.AcquireShared(), true);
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
