/*
 * Reads and writes rows of the syncsotask table over ODBC, for the Syncsotask model and two tuple
 * shapes. Each query is a named command that InitializeCommands registers with the pool. Each
 * public method leases that command, fills its positional parameters, converts their types and
 * maps the reader into models. Most queries come in pairs: one overload takes its connection from
 * the pool, and the other runs on a connection the caller supplies and leaves it with the caller.
 * RequestPrimaryKey hands out new keys by bumping and then reading a sequence inside one
 * transaction, keyed by a table number it gets from the provider and caches.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
	using System;
	using System.Collections.Generic;
	using System.Data.Common;
	using System.Data.Odbc;
	using CalbeNia.DAL;
	using CalbeNia.DAL.Interface;
	using CalbeNia.DAL.Odbc;
	using CalbeNia.DAL.Query;
	using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
	using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;

	//
	// This file is generated using CalbeNia.DAL.CodeSmith, you should not modify this file because your changes will likely be lost when regenerating.
	// Place your code changes in the associated partial business class.
	//
	/// <summary>
	/// OdbcSyncsotaskFactory.
	/// </summary>
	public class OdbcSyncsotaskFactory : OdbcFactory<Syncsotask>, ISyncsotaskFactory
	{
		/// <summary>
		/// Used only by RequestPrimaryKey, to turn the table name into the number that the sequence
		/// commands need.
		/// </summary>
		private IFactoryProvider provider;
		
		/// <summary>
		/// Each command context holds one named command registered with the pool. All of them are
		/// null until InitializeCommands assigns them, so no query method can run before that.
		/// </summary>
		protected OdbcCommandContext selectExternalGlobalCommand;
		protected OdbcCommandContext selectExternalOneCommand;
		protected OdbcCommandContext selectExternalInstanceKeyCommand;
		protected OdbcCommandContext selectAssociateCommand;
		protected OdbcCommandContext selectContactCommand;
		protected OdbcCommandContext selectPersonCommand;
		protected OdbcCommandContext selectAppointmentCommand;
		protected OdbcCommandContext selectAppointmentGlobalCommand;
		protected OdbcCommandContext selectAppointmentGlobalOneCommand;
		protected OdbcCommandContext selectAppointmentsBeforeCommand;
		protected OdbcCommandContext selectRecurrenceRuleCommand;
		protected OdbcCommandContext selectRecurringExternalGlobalCommand;
		protected OdbcCommandContext selectRecurringExternalCommand;
		protected OdbcCommandContext selectRecurringExternalInstanceKeyCommand;
		protected OdbcCommandContext selectStaleStatesCommand;
		protected OdbcCommandContext selectNewContactsCommand;
		protected OdbcCommandContext selectNewSoftDeleteContactsCommand;
		protected OdbcCommandContext deleteAllCommand;
		protected OdbcCommandContext updateSequenceCommand;
		protected OdbcCommandContext selectSequenceCommand;
		protected OdbcCommandContext selectPhysicalTableIdCommand;
		/// <summary>
		/// Cached table number; 0 means not yet known. While it stays 0, RequestPrimaryKey asks the
		/// provider again on every call, so a failed lookup is retried rather than stored.
		/// </summary>
		protected int physicalTableId = 0;
	
		#region Constructor
		
		/// <summary>
		/// Sets the table name "syncsotask", which RequestPrimaryKey later passes to
		/// provider.GetTableNumber, and turns off both key flags before keeping the provider.
		/// </summary>
		public OdbcSyncsotaskFactory(IFactoryProvider provider)
		{
			table = "syncsotask";
			
			autonumber = false;
			manualPrimaryKey = false;
			
			this.provider = provider;
		}
		
		#endregion

		#region Initialization
		/// <summary>
		/// The base runs first, then each query is registered by name. Each lambda gives the pool a
		/// way to build the command from the initializer, so every name string here must match a
		/// command the initializer knows.
		/// </summary>
		protected override void InitializeCommands()
		{
			base.InitializeCommands();

			selectExternalGlobalCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectExternalGlobal"); });
			selectExternalOneCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectExternalOne"); });
			selectExternalInstanceKeyCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectExternalInstanceKey"); });
			selectAssociateCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectAssociate"); });
			selectContactCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectContact"); });
			selectPersonCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectPerson"); });
			selectAppointmentCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectAppointment"); });
			selectAppointmentGlobalCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectAppointmentGlobal"); });
			selectAppointmentGlobalOneCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectAppointmentGlobalOne"); });
			selectAppointmentsBeforeCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectAppointmentsBefore"); });
			selectRecurrenceRuleCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectRecurrenceRule"); });
			selectRecurringExternalGlobalCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectRecurringExternalGlobal"); });
			selectRecurringExternalCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectRecurringExternal"); });
			selectRecurringExternalInstanceKeyCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectRecurringExternalInstanceKey"); });
			selectStaleStatesCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectStaleStates"); });
			selectNewContactsCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectNewContacts"); });
			selectNewSoftDeleteContactsCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectNewSoftDeleteContacts"); });
			deleteAllCommand = pool.RegisterCommand(() => { return initializer.GetCommand("DeleteAll"); });
			updateSequenceCommand = pool.RegisterCommand(() => { return initializer.GetCommand("UpdateSequence"); });
			selectSequenceCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectSequence"); });
			selectPhysicalTableIdCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectPhysicalTableId"); });
		}
		#endregion


		/// <summary>
		/// Iterator method: nothing runs and no lease is taken until the caller starts enumerating.
		/// The lease and its reader stay held until enumeration finishes or the enumerator is
		/// disposed, so a caller that stops early must dispose it.
		/// </summary>
		public IEnumerable<Syncsotask> SelectExternalGlobal(string externalId)
		{
			using (OdbcCommandLease lease = selectExternalGlobalCommand.Acquire(pool))
			{
				// Parameters are set by position, so this order must match the placeholders in the
				// command text; TypeConvertParameters runs only after all values are in place.
				lease.Command.Parameters[0].Value = externalId;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<Syncsotask>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Same query on the caller's connection; passing false keeps the connection open for the
		/// caller after the lease is disposed.
		/// </summary>
		public IEnumerable<Syncsotask> SelectExternalGlobal(string externalId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectExternalGlobalCommand.Acquire(connection, false))
			{
				lease.Command.Parameters[0].Value = externalId;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<Syncsotask>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Shared core of both public overloads. releaseConnection tells the lease whether to give
		/// the connection back when it is disposed: false when the caller owns the connection, true
		/// when a shared pool connection was taken just for this call.
		/// </summary>
		private Syncsotask SelectExternalOne(int associateId, int includeRecurring, string externalId, IConnectionContext connection, bool releaseConnection)
		{
			using (OdbcCommandLease lease = selectExternalOneCommand.Acquire(connection, releaseConnection))
			{
				lease.Command.Parameters[0].Value = associateId;
				lease.Command.Parameters[1].Value = includeRecurring;
				lease.Command.Parameters[2].Value = externalId;

				TypeConvertParameters(lease.Command);

				// ReadOneModel consumes the reader inside the using block, so the model is built
				// before the lease is disposed.
				return ReadOneModel<Syncsotask>(lease.Command.ExecuteReader());
			}
		}	
		public Syncsotask SelectExternalOne(int associateId, int includeRecurring, string externalId, IConnectionContext connection)
		{
			return SelectExternalOne(associateId, includeRecurring, externalId, connection, false);		
		}
		/// <summary>
		/// Takes a shared connection from the pool and passes true, so the lease releases that
		/// connection as soon as this single read finishes.
		/// </summary>
		public Syncsotask SelectExternalOne(int associateId, int includeRecurring, string externalId)
		{
			return SelectExternalOne(associateId, includeRecurring, externalId, pool.AcquireShared(), true);		
		}
		/// <summary>
		/// Same single-row pattern as SelectExternalOne, but the third parameter is the external
		/// instance id rather than the external id.
		/// </summary>
		private Syncsotask SelectExternalInstanceKey(int associateId, int includeRecurring, string externalInstanceId, IConnectionContext connection, bool releaseConnection)
		{
			using (OdbcCommandLease lease = selectExternalInstanceKeyCommand.Acquire(connection, releaseConnection))
			{
				lease.Command.Parameters[0].Value = associateId;
				lease.Command.Parameters[1].Value = includeRecurring;
				lease.Command.Parameters[2].Value = externalInstanceId;

				TypeConvertParameters(lease.Command);

				return ReadOneModel<Syncsotask>(lease.Command.ExecuteReader());
			}
		}	
		public Syncsotask SelectExternalInstanceKey(int associateId, int includeRecurring, string externalInstanceId, IConnectionContext connection)
		{
			return SelectExternalInstanceKey(associateId, includeRecurring, externalInstanceId, connection, false);		
		}
		public Syncsotask SelectExternalInstanceKey(int associateId, int includeRecurring, string externalInstanceId)
		{
			return SelectExternalInstanceKey(associateId, includeRecurring, externalInstanceId, pool.AcquireShared(), true);		
		}
		/// <summary>
		/// Lists every row for one associate, using the pool's connection. Like every iterator
		/// here, it runs lazily.
		/// </summary>
		public IEnumerable<Syncsotask> SelectAssociate(int associateId)
		{
			using (OdbcCommandLease lease = selectAssociateCommand.Acquire(pool))
			{
				lease.Command.Parameters[0].Value = associateId;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<Syncsotask>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Caller-connection version of SelectAssociate; the connection is not released when the
		/// lease ends.
		/// </summary>
		public IEnumerable<Syncsotask> SelectAssociate(int associateId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectAssociateCommand.Acquire(connection, false))
			{
				lease.Command.Parameters[0].Value = associateId;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<Syncsotask>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Parameter positions are 0 associate, 1 includeRecurring, 2 contact. includeRecurring is
		/// an int passed as it stands, with no mapping to a bool.
		/// </summary>
		public IEnumerable<Syncsotask> SelectContact(int associateId, int includeRecurring, int contactId)
		{
			using (OdbcCommandLease lease = selectContactCommand.Acquire(pool))
			{
				lease.Command.Parameters[0].Value = associateId;
				lease.Command.Parameters[1].Value = includeRecurring;
				lease.Command.Parameters[2].Value = contactId;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<Syncsotask>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Same contact query on the caller's connection, with the same three positions.
		/// </summary>
		public IEnumerable<Syncsotask> SelectContact(int associateId, int includeRecurring, int contactId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectContactCommand.Acquire(connection, false))
			{
				lease.Command.Parameters[0].Value = associateId;
				lease.Command.Parameters[1].Value = includeRecurring;
				lease.Command.Parameters[2].Value = contactId;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<Syncsotask>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Mirrors SelectContact with a person id in position 2 in place of the contact id.
		/// </summary>
		public IEnumerable<Syncsotask> SelectPerson(int associateId, int includeRecurring, int personId)
		{
			using (OdbcCommandLease lease = selectPersonCommand.Acquire(pool))
			{
				lease.Command.Parameters[0].Value = associateId;
				lease.Command.Parameters[1].Value = includeRecurring;
				lease.Command.Parameters[2].Value = personId;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<Syncsotask>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Caller-connection version of SelectPerson.
		/// </summary>
		public IEnumerable<Syncsotask> SelectPerson(int associateId, int includeRecurring, int personId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectPersonCommand.Acquire(connection, false))
			{
				lease.Command.Parameters[0].Value = associateId;
				lease.Command.Parameters[1].Value = includeRecurring;
				lease.Command.Parameters[2].Value = personId;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<Syncsotask>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Two-parameter single-row lookup, associate then appointment, built on the same
		/// releaseConnection switch as the other private cores.
		/// </summary>
		private Syncsotask SelectAppointment(int associateId, int appointmentId, IConnectionContext connection, bool releaseConnection)
		{
			using (OdbcCommandLease lease = selectAppointmentCommand.Acquire(connection, releaseConnection))
			{
				lease.Command.Parameters[0].Value = associateId;
				lease.Command.Parameters[1].Value = appointmentId;

				TypeConvertParameters(lease.Command);

				return ReadOneModel<Syncsotask>(lease.Command.ExecuteReader());
			}
		}	
		/// <summary>
		/// Caller keeps ownership of the connection.
		/// </summary>
		public Syncsotask SelectAppointment(int associateId, int appointmentId, IConnectionContext connection)
		{
			return SelectAppointment(associateId, appointmentId, connection, false);		
		}
		/// <summary>
		/// Uses a shared pool connection that the lease releases afterwards.
		/// </summary>
		public Syncsotask SelectAppointment(int associateId, int appointmentId)
		{
			return SelectAppointment(associateId, appointmentId, pool.AcquireShared(), true);		
		}
		/// <summary>
		/// Positions are 0 selectRank, 1 rank, 2 appointmentId; the two rank ints go to the command
		/// unchanged.
		/// </summary>
		public IEnumerable<Syncsotask> SelectAppointmentGlobal(int selectRank, int rank, int appointmentId)
		{
			using (OdbcCommandLease lease = selectAppointmentGlobalCommand.Acquire(pool))
			{
				lease.Command.Parameters[0].Value = selectRank;
				lease.Command.Parameters[1].Value = rank;
				lease.Command.Parameters[2].Value = appointmentId;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<Syncsotask>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Caller-connection version; the positions are the same as in the pool version.
		/// </summary>
		public IEnumerable<Syncsotask> SelectAppointmentGlobal(int selectRank, int rank, int appointmentId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectAppointmentGlobalCommand.Acquire(connection, false))
			{
				lease.Command.Parameters[0].Value = selectRank;
				lease.Command.Parameters[1].Value = rank;
				lease.Command.Parameters[2].Value = appointmentId;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<Syncsotask>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Single-row form of SelectAppointmentGlobal, using its own registered command and the
		/// same three parameter positions.
		/// </summary>
		private Syncsotask SelectAppointmentGlobalOne(int selectRank, int rank, int appointmentId, IConnectionContext connection, bool releaseConnection)
		{
			using (OdbcCommandLease lease = selectAppointmentGlobalOneCommand.Acquire(connection, releaseConnection))
			{
				lease.Command.Parameters[0].Value = selectRank;
				lease.Command.Parameters[1].Value = rank;
				lease.Command.Parameters[2].Value = appointmentId;

				TypeConvertParameters(lease.Command);

				return ReadOneModel<Syncsotask>(lease.Command.ExecuteReader());
			}
		}	
		public Syncsotask SelectAppointmentGlobalOne(int selectRank, int rank, int appointmentId, IConnectionContext connection)
		{
			return SelectAppointmentGlobalOne(selectRank, rank, appointmentId, connection, false);		
		}
		public Syncsotask SelectAppointmentGlobalOne(int selectRank, int rank, int appointmentId)
		{
			return SelectAppointmentGlobalOne(selectRank, rank, appointmentId, pool.AcquireShared(), true);		
		}


		/// <summary>
		/// beforeDate is an int and is bound as it stands, so callers must pass it in the form the
		/// command text compares against.
		/// </summary>
		public IEnumerable<Syncsotask> SelectAppointmentsBefore(int associateId, int beforeDate)
		{
			using (OdbcCommandLease lease = selectAppointmentsBeforeCommand.Acquire(pool))
			{
				lease.Command.Parameters[0].Value = associateId;
				lease.Command.Parameters[1].Value = beforeDate;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<Syncsotask>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Caller-connection version of SelectAppointmentsBefore.
		/// </summary>
		public IEnumerable<Syncsotask> SelectAppointmentsBefore(int associateId, int beforeDate, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectAppointmentsBeforeCommand.Acquire(connection, false))
			{
				lease.Command.Parameters[0].Value = associateId;
				lease.Command.Parameters[1].Value = beforeDate;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<Syncsotask>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Maps the single row into SyncsotaskRecurrenceRuleTuple instead of Syncsotask.
		/// ReadOneModel's type argument picks the target shape, so the command's columns must fit
		/// that tuple.
		/// </summary>
		private SyncsotaskRecurrenceRuleTuple SelectRecurrenceRule(int associateId, string externalId, IConnectionContext connection, bool releaseConnection)
		{
			using (OdbcCommandLease lease = selectRecurrenceRuleCommand.Acquire(connection, releaseConnection))
			{
				lease.Command.Parameters[0].Value = associateId;
				lease.Command.Parameters[1].Value = externalId;

				TypeConvertParameters(lease.Command);

				return ReadOneModel<SyncsotaskRecurrenceRuleTuple>(lease.Command.ExecuteReader());
			}
		}	
		public SyncsotaskRecurrenceRuleTuple SelectRecurrenceRule(int associateId, string externalId, IConnectionContext connection)
		{
			return SelectRecurrenceRule(associateId, externalId, connection, false);		
		}
		/// <summary>
		/// Shared-connection entry point; the private core releases the connection once the tuple
		/// is read.
		/// </summary>
		public SyncsotaskRecurrenceRuleTuple SelectRecurrenceRule(int associateId, string externalId)
		{
			return SelectRecurrenceRule(associateId, externalId, pool.AcquireShared(), true);		
		}
		/// <summary>
		/// Takes only the external id and no associate id, unlike SelectRecurringExternal.
		/// </summary>
		public IEnumerable<Syncsotask> SelectRecurringExternalGlobal(string externalId)
		{
			using (OdbcCommandLease lease = selectRecurringExternalGlobalCommand.Acquire(pool))
			{
				lease.Command.Parameters[0].Value = externalId;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<Syncsotask>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Caller-connection version of SelectRecurringExternalGlobal.
		/// </summary>
		public IEnumerable<Syncsotask> SelectRecurringExternalGlobal(string externalId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectRecurringExternalGlobalCommand.Acquire(connection, false))
			{
				lease.Command.Parameters[0].Value = externalId;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<Syncsotask>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Positions are 0 associate, 1 external id.
		/// </summary>
		public IEnumerable<Syncsotask> SelectRecurringExternal(int associateId, string externalId)
		{
			using (OdbcCommandLease lease = selectRecurringExternalCommand.Acquire(pool))
			{
				lease.Command.Parameters[0].Value = associateId;
				lease.Command.Parameters[1].Value = externalId;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<Syncsotask>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Caller-connection version; the caller keeps the connection.
		/// </summary>
		public IEnumerable<Syncsotask> SelectRecurringExternal(int associateId, string externalId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectRecurringExternalCommand.Acquire(connection, false))
			{
				lease.Command.Parameters[0].Value = associateId;
				lease.Command.Parameters[1].Value = externalId;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<Syncsotask>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Like SelectRecurringExternal but keyed by the external instance id, and it yields every
		/// matching row rather than one.
		/// </summary>
		public IEnumerable<Syncsotask> SelectRecurringExternalInstanceKey(int associateId, string externalInstanceId)
		{
			using (OdbcCommandLease lease = selectRecurringExternalInstanceKeyCommand.Acquire(pool))
			{
				lease.Command.Parameters[0].Value = associateId;
				lease.Command.Parameters[1].Value = externalInstanceId;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<Syncsotask>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Caller-connection version of SelectRecurringExternalInstanceKey.
		/// </summary>
		public IEnumerable<Syncsotask> SelectRecurringExternalInstanceKey(int associateId, string externalInstanceId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectRecurringExternalInstanceKeyCommand.Acquire(connection, false))
			{
				lease.Command.Parameters[0].Value = associateId;
				lease.Command.Parameters[1].Value = externalInstanceId;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<Syncsotask>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Only the two rank values are bound: 0 selectRank, 1 rank.
		/// </summary>
		public IEnumerable<Syncsotask> SelectStaleStates(int selectRank, int rank)
		{
			using (OdbcCommandLease lease = selectStaleStatesCommand.Acquire(pool))
			{
				lease.Command.Parameters[0].Value = selectRank;
				lease.Command.Parameters[1].Value = rank;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<Syncsotask>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Caller-connection version of SelectStaleStates.
		/// </summary>
		public IEnumerable<Syncsotask> SelectStaleStates(int selectRank, int rank, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectStaleStatesCommand.Acquire(connection, false))
			{
				lease.Command.Parameters[0].Value = selectRank;
				lease.Command.Parameters[1].Value = rank;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<Syncsotask>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Yields SyncsotaskNewContactsTuple rows, not Syncsotask, for one associate.
		/// </summary>
		public IEnumerable<SyncsotaskNewContactsTuple> SelectNewContacts(int associateId)
		{
			using (OdbcCommandLease lease = selectNewContactsCommand.Acquire(pool))
			{
				lease.Command.Parameters[0].Value = associateId;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<SyncsotaskNewContactsTuple>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Caller-connection version of SelectNewContacts.
		/// </summary>
		public IEnumerable<SyncsotaskNewContactsTuple> SelectNewContacts(int associateId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectNewContactsCommand.Acquire(connection, false))
			{
				lease.Command.Parameters[0].Value = associateId;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<SyncsotaskNewContactsTuple>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Same tuple shape as SelectNewContacts but runs its own registered command.
		/// </summary>
		public IEnumerable<SyncsotaskNewContactsTuple> SelectNewSoftDeleteContacts(int associateId)
		{
			using (OdbcCommandLease lease = selectNewSoftDeleteContactsCommand.Acquire(pool))
			{
				lease.Command.Parameters[0].Value = associateId;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<SyncsotaskNewContactsTuple>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}		
		/// <summary>
		/// Caller-connection version of SelectNewSoftDeleteContacts.
		/// </summary>
		public IEnumerable<SyncsotaskNewContactsTuple> SelectNewSoftDeleteContacts(int associateId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectNewSoftDeleteContactsCommand.Acquire(connection, false))
			{
				lease.Command.Parameters[0].Value = associateId;

				TypeConvertParameters(lease.Command);

				foreach (var x in ReadManyModel<SyncsotaskNewContactsTuple>(lease.Command.ExecuteReader()))
				{
					yield return x;
				}
			}
		}



		/// <summary>
		/// The command takes no parameters, yet TypeConvertParameters is still called, as in every
		/// other method. The result is true only when at least one row was affected, so deleting
		/// from an already empty table returns false.
		/// </summary>
		private bool DeleteAll(IConnectionContext connection, bool releaseConnection)
		{
			using (OdbcCommandLease lease = deleteAllCommand.Acquire(connection, releaseConnection))
			{
				TypeConvertParameters(lease.Command);

				return lease.Command.ExecuteNonQuery() > 0;
			}
		}
		
		/// <summary>
		/// Runs on the caller's connection and leaves it open.
		/// </summary>
		public bool DeleteAll(IConnectionContext connection)
		{
			return DeleteAll(connection, false);
		}
		
		/// <summary>
		/// Takes a shared pool connection that the lease releases after the delete.
		/// </summary>
		public bool DeleteAll()
		{
			return DeleteAll(pool.AcquireShared(), true);
		}
		#region IFactory Members

		/// <summary>
		/// Example: on the first call physicalTableId is 0, and if the provider returns 42, that
		/// value is cached and later calls skip the lookup. If the provider also gives 0, the
		/// method returns null without touching the sequence.
		/// </summary>
		public override object[] RequestPrimaryKey(IConnectionContext connection)
        {
			if (physicalTableId == 0)
			{
				physicalTableId = provider.GetTableNumber(connection, table);
			}
			
			if (physicalTableId == 0)
				return null;
			
			// These are declared outside the try so that finally can dispose whichever of them
			// were actually created before a failure.
			OdbcCommandLease odbcCommandUpdate = null;
			OdbcCommandLease odbcCommandQuery = null;
			OdbcTransaction trans = null;
			
			try
			{
				// Both leases pass false and share the caller's connection, so nothing here
				// releases it, and both commands can join the same transaction.
				odbcCommandUpdate = updateSequenceCommand.Acquire(connection, false);
				odbcCommandQuery = selectSequenceCommand.Acquire(connection, false);

				// The transaction is opened on the update lease's connection and attached to both
				// commands, so the increment and the read that follows form one unit.
				trans = odbcCommandUpdate.Context.Connection.BeginTransaction();
				odbcCommandUpdate.Command.Transaction = trans;
				// The token in the pooled command text is replaced with the table number. With 42,
				// "@__tableId__@" becomes "42" in both the update and the query.
				odbcCommandUpdate.Command.CommandText = odbcCommandUpdate.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());
				odbcCommandQuery.Command.Transaction = trans;
				odbcCommandQuery.Command.CommandText = odbcCommandQuery.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());
				
				// update sequence
				
				odbcCommandUpdate.Command.ExecuteNonQuery();
				
				// get sequence

				object obj = odbcCommandQuery.Command.ExecuteScalar();
				
				// Commit comes only after the read, so the value returned is the one this
				// transaction produced. It is wrapped in a one-element array, just as
				// ExecuteScalar returned it.
				trans.Commit();
				
				return new object[] { obj };
			}
			catch
			{
				// Any exception leads here. A rollback is tried, and its own failure is ignored.
				// The method then returns null, the same result as an unknown table number, so
				// callers cannot tell the two cases apart.
				if (trans != null)
				{
					try { trans.Rollback(); } catch { }
				}
				return null;
			}
			finally
			{
				// Runs after both the return and the failure paths: it disposes the transaction
				// first, then the two leases.
				if (trans != null)
					trans.Dispose();
				
				if (odbcCommandUpdate != null)
					odbcCommandUpdate.Dispose();
				
				if (odbcCommandQuery != null)
					odbcCommandQuery.Dispose();
			}
		}
		
		#endregion


	}
}
