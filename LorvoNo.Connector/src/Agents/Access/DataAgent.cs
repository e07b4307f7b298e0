/*
 * Writes task messages into the Tasks table of an Access database through OLE DB. Initialize calls
 * StartWriter, which opens one connection and prepares four parameterized commands for StoreTask
 * to reuse, so Initialize must run before the first PostMessage. StoreTask deletes the row on
 * Removed. For any other action it counts rows with the same ID and then inserts or updates.
 * Message types other than ITaskMessage are ignored.
 */
using LorvoNo.Connector.Messages;
using System;
using System.Collections.Generic;
using System.Data.OleDb;

namespace LorvoNo.Connector.Agents.Access
{
	public class DataAgent : IDataAgent, IMessageCatalog
	{
		/// <summary>
		/// Opened once by StartWriter and shared by all four commands below.
		/// </summary>
		private OleDbConnection connection;

		private OleDbCommand existsCommand;
		private OleDbCommand insertCommand;
		private OleDbCommand updateCommand;
		private OleDbCommand deleteCommand;
		/// <summary>
		/// Always reports 0, and any assigned id is discarded.
		/// </summary>
		public long AgentId
		{
			get { return 0; }
			set { }
		}

		public string Name
		{
			get { return "Access 2007 Data Agent"; }
		}

		public string Description
		{
			get { return "Access 2007 Data Agent (write-only)"; }
		}

		public IMessageCatalog Catalog
		{
			get { return this; }
		}

		public CalbeNia.Journalling.IJournalSource JournalSource
		{
			get { return null; }
		}

		/// <summary>
		/// Handlers are neither stored nor raised.
		/// </summary>
		public event MessageInitializeDelegate MessageInitialize
		{
			add { }
			remove { }
		}

		public void RegisterEngine(Engine engine)
		{
		}

		public void PumpSingle()
		{
		}

		IEnumerable<MessageCatalogDescriptor> IMessageCatalog.Descriptors
		{
			get
			{
				yield return new MessageCatalogDescriptor(typeof(ITaskMessage), false, true);
			}
		}

		private void StoreTask(ITaskMessage message, MessageAction action)
		{
			string id = message.Id.Value.String;

			// Removal deletes by ID without checking that the row exists; an absent ID simply
			// affects no rows.
			if (action == MessageAction.Removed)
			{
				deleteCommand.Parameters["ID"].Value = id;
				deleteCommand.ExecuteNonQuery();
				return;
			}

			existsCommand.Parameters["ID"].Value = id;
			object value = existsCommand.ExecuteScalar();

			OleDbCommand command = null;

			// A null result or a count of 0 selects the insert, and a count of 1 or more selects
			// the update, so Added, Modified and None all take this path. The cast assumes the
			// provider returns the count as an Int32.
			if (value == null || ((int)value) < 1)
			{
				command = insertCommand;
			}
			else
			{
				command = updateCommand;
			}

			// Parameters are filled by name, but OLE DB binds the ? markers by position. The order
			// in which StartWriter added them therefore decides where each value lands: ID first
			// for the insert, last for the update.
			command.Parameters["ID"].Value = id;
			command.Parameters["Subject"].Value = message.Subject.Value.String;
			// Start and End integers are read as Windows file times in UTC.
			command.Parameters["StartDate"].Value = DateTime.FromFileTimeUtc(message.Start.Value.Integer);
			command.Parameters["DueDate"].Value = DateTime.FromFileTimeUtc(message.End.Value.Integer);
			command.Parameters["Recurring"].Value = message.IsRecurring.Value.Bool;
			command.Parameters["PercentComplete"].Value = DBNull.Value;
			command.ExecuteNonQuery();
		}

		private void StartWriter()
		{
			connection = new OleDbConnection(@"Provider=Microsoft.ACE.OLEDB.12.0;Data Source=""c:\datastore.accdb""");
			connection.Open();

			existsCommand = new OleDbCommand("SELECT Count(*) FROM Tasks WHERE ID = ?", connection);
			existsCommand.Parameters.Add("ID", OleDbType.VarChar);

			deleteCommand = new OleDbCommand("DELETE FROM Tasks WHERE ID = ?", connection);
			deleteCommand.Parameters.Add("ID", OleDbType.VarChar);

			// The statement has no column list, so its six values must match the Tasks column
			// order: ID, Subject, StartDate, DueDate, Recurring, PercentComplete.
			insertCommand = new OleDbCommand("INSERT INTO Tasks VALUES (?, ?, ?, ?, ?, ?)", connection);
			insertCommand.Parameters.Add("ID", OleDbType.VarChar);
			insertCommand.Parameters.Add("Subject", OleDbType.VarChar);
			insertCommand.Parameters.Add("StartDate", OleDbType.Date);
			insertCommand.Parameters.Add("DueDate", OleDbType.Date);
			insertCommand.Parameters.Add("Recurring", OleDbType.Boolean);
			insertCommand.Parameters.Add("PercentComplete", OleDbType.Double);

			updateCommand = new OleDbCommand("UPDATE Tasks SET Subject = ?, StartDate = ?, " +
					"DueDate = ?, Recurring = ?, PercentComplete = ? WHERE ID = ?", connection);
			updateCommand.Parameters.Add("Subject", OleDbType.VarChar);
			updateCommand.Parameters.Add("StartDate", OleDbType.Date);
			updateCommand.Parameters.Add("DueDate", OleDbType.Date);
			updateCommand.Parameters.Add("Recurring", OleDbType.Boolean);
			updateCommand.Parameters.Add("PercentComplete", OleDbType.Double);
			updateCommand.Parameters.Add("ID", OleDbType.VarChar);
		}

		public MessageProcessingResult PostMessage(IMessage message, MessageAction action)
		{
			if (message is ITaskMessage)
				StoreTask(message as ITaskMessage, action);

			// Success is returned for every message, ignored ones included; an exception thrown by
			// StoreTask propagates instead.
			return MessageProcessingResult.Success;
		}

		public void RegisterConnection(Connection connection)
		{
		}

		public void Initialize()
		{
			StartWriter();
		}

		public void Start()
		{
		}

		public void Stop()
		{
		}

		public void Synchronize()
		{
		}

		public DataAgent() : base()
		{
		}

		public void StartHousekeeping(DateTime utcLastRun)
		{
			throw new NotImplementedException();
		}
	}
}
