/*
 * Supplies the ODBC data factory for the udlistdefinition table, with primary keys taken from a
 * sequence counter. RequestPrimaryKey first resolves and caches the table number through the
 * provider. On the caller's connection it then opens one transaction, fills the number into both
 * sequence command texts, increments and reads the counter, and commits. It returns the read value
 * as a one-element array, or null after rolling back when any step throws.
 */
using System;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
	/// <summary>
	/// ODBC implementation of <see cref="Udlistdefinition"/> factory class.
	/// </summary>

	public class OdbcUdlistdefinitionFactory : OdbcFactory<Udlistdefinition>, IUdlistdefinitionFactory
	{
		#region Initialization

		private IFactoryProvider provider;

		public OdbcUdlistdefinitionFactory(IFactoryProvider provider)
		{
			table = "udlistdefinition";

			autonumber = false;
			manualPrimaryKey = false;

			this.provider = provider;
		}

		protected OdbcCommandContext updateSequenceCommand;
		protected OdbcCommandContext selectSequenceCommand;
		protected OdbcCommandContext selectPhysicalTableIdCommand;

		protected int physicalTableId;

		protected override void InitializeCommands()
		{
			base.InitializeCommands();

			this.updateSequenceCommand = pool.RegisterCommand(() => initializer.GetCommand("UpdateSequence"));
			this.selectSequenceCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectSequence"));
			this.selectPhysicalTableIdCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectPhysicalTableId"));
		}

		#endregion

		#region Custom key request

		/// <inheritdoc/>
		public override object[] RequestPrimaryKey(IConnectionContext connection)
		{
			// The provider lookup happens only while the cached number is still zero, so a number
			// once found is reused by this factory instance from then on.
			if (physicalTableId == 0)
			{
				physicalTableId = provider.GetTableNumber(connection, table);
			}

			if (physicalTableId == 0)
			{
				return null;
			}

			// Declared outside try so the catch and finally blocks can reach whatever was obtained
			// before an exception.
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

				// Commit makes the increment permanent only after the read has succeeded.
				transaction.Commit();

				return new[] { result };
			}
			catch
			{
				// A failed rollback is ignored so that null is still returned; transaction stays
				// non-null and is disposed below.
				if (transaction != null)
				{
					try
					{
						transaction.Rollback();
					}
					catch
					{
					}
				}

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

		#endregion
	}
}
