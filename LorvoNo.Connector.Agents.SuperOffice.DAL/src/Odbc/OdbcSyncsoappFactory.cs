/*
 * Runs named, pre-registered ODBC commands against the syncsoapp table and maps the rows they
 * return into Syncsoapp and related result types. InitializeCommands registers every command with
 * the pool. Each query method then leases its command, fills the positional parameters in a fixed
 * order, runs TypeConvertParameters and executes. Every query comes as a pair of overloads: one
 * gets its connection from the pool and one uses a connection the caller already holds; single-row
 * queries send both through a private overload that takes a release flag. RequestPrimaryKey makes
 * new keys by updating and then reading a per-table sequence inside one transaction, caching the
 * table's number in physicalTableId between calls.
 */
using System.Collections.Generic;
using System.Data.Odbc;
using CalbeNia.DAL.Odbc;
using CalbeNia.DAL.Interface;

using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{

	/// <summary>
    /// The OdbcSyncsoapp factory holds the ODBC commands used to communicate
    /// with a database via Odbc API.
    /// </summary>
	public class OdbcSyncsoappFactory : OdbcFactory<Syncsoapp>, ISyncsoappFactory
	{
		/// <summary>
		/// Supplies the table number that RequestPrimaryKey needs, looked up through GetTableNumber
		/// with the table name set in the constructor.
		/// </summary>
		private IFactoryProvider provider;
      	/// <summary>
      	/// Each command context below is assigned only in InitializeCommands and is null until
      	/// then, so a query method called before that fails on a null field.
      	/// </summary>
      	protected OdbcCommandContext selectExternalGlobalCommand;
      	protected OdbcCommandContext selectExternalOneCommand;
      	protected OdbcCommandContext selectExternalInstanceKeyCommand;
      	protected OdbcCommandContext selectRecurringExternalGlobalCommand;
      	protected OdbcCommandContext selectRecurringExternalCommand;
      	protected OdbcCommandContext selectRecurringExternalInstanceKeyCommand;
      	protected OdbcCommandContext selectRecurrenceRuleCommand;
      	protected OdbcCommandContext selectRecurrenceRuleOnExternalInstanceIdCommand;
      	protected OdbcCommandContext selectRecurringExternalInstanceCommand;
      	protected OdbcCommandContext selectRecurringExternalOriginalInstanceCommand;
      	protected OdbcCommandContext selectAppointmentCommand;
      	protected OdbcCommandContext selectContactCommand;
      	protected OdbcCommandContext selectPersonCommand;
      	protected OdbcCommandContext selectAppointmentGlobalCommand;
      	protected OdbcCommandContext selectAppointmentGlobalOneCommand;
      	protected OdbcCommandContext selectAssociateCommand;
      	protected OdbcCommandContext selectAppointmentsBeforeCommand;
      	protected OdbcCommandContext selectContactsCommand;
      	protected OdbcCommandContext selectGlobalDeletedAppointmentsCommand;
      	protected OdbcCommandContext selectStaleStatesCommand;
      	protected OdbcCommandContext selectMovedAppointmentsCommand;
      	protected OdbcCommandContext selectNewContactsCommand;
      	protected OdbcCommandContext selectNewSoftDeleteContactsCommand;
      	protected OdbcCommandContext deleteAllCommand;
      	protected OdbcCommandContext updateSequenceCommand;
      	protected OdbcCommandContext selectSequenceCommand;
      	protected OdbcCommandContext selectPhysicalTableIdCommand;
		/// <summary>
		/// Table number reported by the provider; 0 means not yet resolved. RequestPrimaryKey keeps
		/// asking the provider on each call until it gets a non-zero value, which it then keeps for
		/// the life of this instance.
		/// </summary>
		protected int physicalTableId;

		/// <summary>
		/// Records settings only and registers no commands; the command fields are filled by
		/// InitializeCommands.
		/// </summary>
		public OdbcSyncsoappFactory(IFactoryProvider provider) : base()
		{
			// This name is also what RequestPrimaryKey passes to the provider to look up the
			// physical table number.
			table = "syncsoapp";
			autonumber = false;
			manualPrimaryKey = false;
			this.provider = provider;
		}

		#region Factory customization
		
		/// <summary>
		/// Each field is paired with the command name string handed to the initializer, so a key
		/// renamed on the initializer side must be renamed here too.
		/// </summary>
		protected override void InitializeCommands() 
		{
			// Keeps the base class's own registrations ahead of this class's commands.
			base.InitializeCommands();

			// The pool receives a lambda, not a built command, so initializer.GetCommand runs only
			// when the pool invokes it, not during this method.
			selectExternalGlobalCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectExternalGlobal"));
			selectExternalOneCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectExternalOne"));
			selectExternalInstanceKeyCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectExternalInstanceKey"));
			selectRecurringExternalGlobalCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectRecurringExternalGlobal"));
			selectRecurringExternalCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectRecurringExternal"));
			selectRecurringExternalInstanceKeyCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectRecurringExternalInstanceKey"));
			selectRecurrenceRuleCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectRecurrenceRule"));
			selectRecurrenceRuleOnExternalInstanceIdCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectRecurrenceRuleOnExternalInstanceId"));
			selectRecurringExternalInstanceCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectRecurringExternalInstance"));
			selectRecurringExternalOriginalInstanceCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectRecurringExternalOriginalInstance"));
			selectAppointmentCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectAppointment"));
			selectContactCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectContact"));
			selectPersonCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectPerson"));
			selectAppointmentGlobalCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectAppointmentGlobal"));
			selectAppointmentGlobalOneCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectAppointmentGlobalOne"));
			selectAssociateCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectAssociate"));
			selectAppointmentsBeforeCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectAppointmentsBefore"));
			selectContactsCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectContacts"));
			selectGlobalDeletedAppointmentsCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectGlobalDeletedAppointments"));
			selectStaleStatesCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectStaleStates"));
			selectMovedAppointmentsCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectMovedAppointments"));
			selectNewContactsCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectNewContacts"));
			selectNewSoftDeleteContactsCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectNewSoftDeleteContacts"));
			deleteAllCommand =		pool.RegisterCommand(() => initializer.GetCommand("DeleteAll"));
			// RequestPrimaryKey replaces the @__tableId__@ token in the text of this command and
			// of SelectSequence with the table number before running them.
			updateSequenceCommand =		pool.RegisterCommand(() => initializer.GetCommand("UpdateSequence"));
			selectSequenceCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectSequence"));
			selectPhysicalTableIdCommand =		pool.RegisterCommand(() => initializer.GetCommand("SelectPhysicalTableId"));
		}

		#endregion
		
		#region Factory methods

		# region Select

		/// <summary>
		/// Executes the SelectExternalGlobal command.
		/// Acquires a shared connection.
		/// </summary>

		public IEnumerable<Syncsoapp> SelectExternalGlobal(string externalId)
		{
			// Because this is an iterator, nothing here runs until the caller starts enumerating.
			// The lease stays held until the loop ends or the enumerator is disposed, so a caller
			// that stops early must dispose the enumerator (foreach does) to give the command
			// back.
			using (OdbcCommandLease lease = selectExternalGlobalCommand.Acquire(pool)) {
				// ODBC binds parameters by position, so index 0 must match the first placeholder
				// in the SelectExternalGlobal command text.
				lease.Command.Parameters[0].Value =externalId;
				// Runs after every value is assigned and before execution, so it sees the final
				// parameter values.
				TypeConvertParameters(lease.Command);
				// The data reader goes straight to ReadManyModel, and each item it yields is
				// passed on at once instead of being collected first.
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}
		/// <summary>
		/// Executes the SelectExternalGlobal command.
		/// Takes a connection already acquired earlier.
		/// </summary>
		public IEnumerable<Syncsoapp> SelectExternalGlobal(string externalId, IConnectionContext connection)
		{
			// Passes false as the release flag, the value the private single-row overloads use for
			// caller-owned connections, so the caller stays responsible for the connection.
			using (OdbcCommandLease lease = selectExternalGlobalCommand.Acquire(connection, false)) {
				lease.Command.Parameters[0].Value =externalId;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Executes the SelectExternalOne command.
		/// Takes a connection already acquired earlier.
		/// </summary>
		private Syncsoapp SelectExternalOne(int associateId, int includeRecurring, string externalId, IConnectionContext connection, bool releaseConnection)
		{
			// The release flag comes from the public overloads: false for a caller's connection,
			// true for one taken from pool.AcquireShared for this call alone.
			using (OdbcCommandLease lease = selectExternalOneCommand.Acquire(connection, releaseConnection)) {
				// Order is associateId, includeRecurring, externalId, matching the positional
				// placeholders of the SelectExternalOne command; reordering these lines sends
				// values to the wrong placeholders.
				lease.Command.Parameters[0].Value =associateId;
				lease.Command.Parameters[1].Value =includeRecurring;
				lease.Command.Parameters[2].Value =externalId;
				TypeConvertParameters(lease.Command);
				// Returns from inside the using block, so the lease is disposed only after
				// ReadOneModel has consumed the reader.
				return ReadOneModel<Syncsoapp>(lease.Command.ExecuteReader());
			}
		}

		/// <summary>
		/// Executes the SelectExternalOne command.
		/// Takes a connection already acquired earlier.
		/// </summary>
		public Syncsoapp SelectExternalOne(int associateId, int includeRecurring, string externalId, IConnectionContext connection)
		{ 
			return SelectExternalOne(associateId, includeRecurring, externalId, connection, false);
		}

		/// <summary>
		/// Executes the SelectExternalOne command.
		/// Acquires a shared connection and releases the connection when finished.
		/// </summary>
		public Syncsoapp SelectExternalOne(int associateId, int includeRecurring, string externalId)
		{ 
			// The shared connection is obtained here and handed down with true, so the lease in
			// the private overload ends its use.
			return SelectExternalOne(associateId, includeRecurring, externalId, pool.AcquireShared(), true);
		}

		/// <summary>
		/// Same shape as SelectExternalOne, but binds externalInstanceId as the third positional
		/// parameter of its own command.
		/// </summary>
		private Syncsoapp SelectExternalInstanceKey(int associateId, int includeRecurring, string externalInstanceId, IConnectionContext connection, bool releaseConnection)
		{
			using (OdbcCommandLease lease = selectExternalInstanceKeyCommand.Acquire(connection, releaseConnection)) {
				lease.Command.Parameters[0].Value =associateId;
				lease.Command.Parameters[1].Value =includeRecurring;
				lease.Command.Parameters[2].Value =externalInstanceId;
				TypeConvertParameters(lease.Command);
				return ReadOneModel<Syncsoapp>(lease.Command.ExecuteReader());
			}
		}
		/// <summary>
		/// Caller-owned connection variant; passes false as the release flag.
		/// </summary>
		public Syncsoapp SelectExternalInstanceKey(int associateId, int includeRecurring, string externalInstanceId, IConnectionContext connection)
		{ 
			return SelectExternalInstanceKey(associateId, includeRecurring, externalInstanceId, connection, false);
		}
		/// <summary>
		/// Takes a fresh shared connection from the pool on each call and passes true.
		/// </summary>
		public Syncsoapp SelectExternalInstanceKey(int associateId, int includeRecurring, string externalInstanceId)
		{ 
			return SelectExternalInstanceKey(associateId, includeRecurring, externalInstanceId, pool.AcquireShared(), true);
		}

		/// <summary>
		/// Executes the SelectRecurringExternalGlobal command.
		/// Acquires a shared connection.
		/// </summary>

		public IEnumerable<Syncsoapp> SelectRecurringExternalGlobal(string externalId)
		{
			// Acquire(pool) runs only once enumeration begins, so creating this sequence without
			// iterating it never touches the database.
			using (OdbcCommandLease lease = selectRecurringExternalGlobalCommand.Acquire(pool)) {
				lease.Command.Parameters[0].Value =externalId;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}
		/// <summary>
		/// Executes the SelectRecurringExternalGlobal command.
		/// Takes a connection already acquired earlier.
		/// </summary>
		public IEnumerable<Syncsoapp> SelectRecurringExternalGlobal(string externalId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectRecurringExternalGlobalCommand.Acquire(connection, false)) {
				lease.Command.Parameters[0].Value =externalId;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Executes the SelectRecurringExternal command.
		/// Acquires a shared connection.
		/// </summary>
		public IEnumerable<Syncsoapp> SelectRecurringExternal(int associateId, string externalId)
		{
			// Binds associateId, then externalId; swapping the two lines would send each value to
			// the other's placeholder.
			using (OdbcCommandLease lease = selectRecurringExternalCommand.Acquire(pool)) {
				lease.Command.Parameters[0].Value =associateId;
				lease.Command.Parameters[1].Value =externalId;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}
		/// <summary>
		/// Executes the SelectRecurringExternal command.
		/// Takes a connection already acquired earlier.
		/// </summary>
		public IEnumerable<Syncsoapp> SelectRecurringExternal(int associateId, string externalId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectRecurringExternalCommand.Acquire(connection, false)) {
				lease.Command.Parameters[0].Value =associateId;
				lease.Command.Parameters[1].Value =externalId;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Returns every row the SelectRecurringExternalInstanceKey command yields, unlike
		/// SelectExternalInstanceKey, which goes through ReadOneModel.
		/// </summary>
		public IEnumerable<Syncsoapp> SelectRecurringExternalInstanceKey(int associateId, string externalInstanceId)
		{
			using (OdbcCommandLease lease = selectRecurringExternalInstanceKeyCommand.Acquire(pool)) {
				lease.Command.Parameters[0].Value =associateId;
				lease.Command.Parameters[1].Value =externalInstanceId;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Same bindings as the pool variant, on a connection the caller keeps.
		/// </summary>
		public IEnumerable<Syncsoapp> SelectRecurringExternalInstanceKey(int associateId, string externalInstanceId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectRecurringExternalInstanceKeyCommand.Acquire(connection, false)) {
				lease.Command.Parameters[0].Value =associateId;
				lease.Command.Parameters[1].Value =externalInstanceId;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Executes the SelectRecurrenceRule command.
		/// Takes a connection already acquired earlier.
		/// </summary>
		private SyncsoappRecurrenceRuleTuple SelectRecurrenceRule(int associateId, string externalId, IConnectionContext connection, bool releaseConnection)
		{
			// Maps the row into SyncsoappRecurrenceRuleTuple instead of Syncsoapp, so this
			// command's columns must suit that type.
			using (OdbcCommandLease lease = selectRecurrenceRuleCommand.Acquire(connection, releaseConnection)) {
				lease.Command.Parameters[0].Value =associateId;
				lease.Command.Parameters[1].Value =externalId;
				TypeConvertParameters(lease.Command);
				return ReadOneModel<SyncsoappRecurrenceRuleTuple>(lease.Command.ExecuteReader());
			}
		}

		/// <summary>
		/// Executes the SelectRecurrenceRule command.
		/// Takes a connection already acquired earlier.
		/// </summary>
		public SyncsoappRecurrenceRuleTuple SelectRecurrenceRule(int associateId, string externalId, IConnectionContext connection)
		{ 
			return SelectRecurrenceRule(associateId, externalId, connection, false);
		}
		
		/// <summary>
		/// Executes the SelectRecurrenceRule command.
		/// Acquires a shared connection and releases the connection when finished.
		/// </summary>
		public SyncsoappRecurrenceRuleTuple SelectRecurrenceRule(int associateId, string externalId)
		{ 
			return SelectRecurrenceRule(associateId, externalId, pool.AcquireShared(), true);
		}

		/// <summary>
		/// Same as SelectRecurrenceRule but binds externalInstanceId in the second position of its
		/// own command.
		/// </summary>
		private SyncsoappRecurrenceRuleTuple SelectRecurrenceRuleOnExternalInstanceId(int associateId, string externalInstanceId, IConnectionContext connection, bool releaseConnection)
		{
			using (OdbcCommandLease lease = selectRecurrenceRuleOnExternalInstanceIdCommand.Acquire(connection, releaseConnection)) {
				lease.Command.Parameters[0].Value =associateId;
				lease.Command.Parameters[1].Value =externalInstanceId;
				TypeConvertParameters(lease.Command);
				return ReadOneModel<SyncsoappRecurrenceRuleTuple>(lease.Command.ExecuteReader());
			}
		}
		public SyncsoappRecurrenceRuleTuple SelectRecurrenceRuleOnExternalInstanceId(int associateId, string externalInstanceId, IConnectionContext connection)
		{ 
			return SelectRecurrenceRuleOnExternalInstanceId(associateId, externalInstanceId, connection, false);
		}
		public SyncsoappRecurrenceRuleTuple SelectRecurrenceRuleOnExternalInstanceId(int associateId, string externalInstanceId)
		{ 
			return SelectRecurrenceRuleOnExternalInstanceId(associateId, externalInstanceId, pool.AcquireShared(), true);
		}

		/// <summary>
		/// instanceDate is bound as an int in the third position, so the caller must pass it in the
		/// integer form the command compares against.
		/// </summary>
		public IEnumerable<Syncsoapp> SelectRecurringExternalInstance(int associateId, string externalId, int instanceDate)
		{
			using (OdbcCommandLease lease = selectRecurringExternalInstanceCommand.Acquire(pool)) {
				lease.Command.Parameters[0].Value =associateId;
				lease.Command.Parameters[1].Value =externalId;
				lease.Command.Parameters[2].Value =instanceDate;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		public IEnumerable<Syncsoapp> SelectRecurringExternalInstance(int associateId, string externalId, int instanceDate, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectRecurringExternalInstanceCommand.Acquire(connection, false)) {
				lease.Command.Parameters[0].Value =associateId;
				lease.Command.Parameters[1].Value =externalId;
				lease.Command.Parameters[2].Value =instanceDate;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Same parameter layout as SelectRecurringExternalInstance, but runs the
		/// SelectRecurringExternalOriginalInstance command.
		/// </summary>
		public IEnumerable<Syncsoapp> SelectRecurringExternalOriginalInstance(int associateId, string externalId, int instanceDate)
		{
			using (OdbcCommandLease lease = selectRecurringExternalOriginalInstanceCommand.Acquire(pool)) {
				lease.Command.Parameters[0].Value =associateId;
				lease.Command.Parameters[1].Value =externalId;
				lease.Command.Parameters[2].Value =instanceDate;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		public IEnumerable<Syncsoapp> SelectRecurringExternalOriginalInstance(int associateId, string externalId, int instanceDate, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectRecurringExternalOriginalInstanceCommand.Acquire(connection, false)) {
				lease.Command.Parameters[0].Value =associateId;
				lease.Command.Parameters[1].Value =externalId;
				lease.Command.Parameters[2].Value =instanceDate;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Shared body for both public SelectAppointment overloads; binds associateId, then
		/// appointmentId.
		/// </summary>
		private Syncsoapp SelectAppointment(int associateId, int appointmentId, IConnectionContext connection, bool releaseConnection)
		{
			using (OdbcCommandLease lease = selectAppointmentCommand.Acquire(connection, releaseConnection)) {
				lease.Command.Parameters[0].Value =associateId;
				lease.Command.Parameters[1].Value =appointmentId;
				TypeConvertParameters(lease.Command);
				return ReadOneModel<Syncsoapp>(lease.Command.ExecuteReader());
			}
		}

		/// <summary>
		/// Executes the SelectAppointment command.
		/// Takes a connection already acquired earlier.
		/// </summary>
		public Syncsoapp SelectAppointment(int associateId, int appointmentId, IConnectionContext connection)
		{ 
			return SelectAppointment(associateId, appointmentId, connection, false);
		}

		/// <summary>
		/// Executes the SelectAppointment command.
		/// Acquires a shared connection and releases the connection when finished.
		/// </summary>
		public Syncsoapp SelectAppointment(int associateId, int appointmentId)
		{ 
			return SelectAppointment(associateId, appointmentId, pool.AcquireShared(), true);
		}

		/// <summary>
		/// The recurring flag is bound as an int in the third position, after associateId and
		/// contactId.
		/// </summary>
		public IEnumerable<Syncsoapp> SelectContact(int associateId, int contactId, int recurring)
		{
			using (OdbcCommandLease lease = selectContactCommand.Acquire(pool)) {
				lease.Command.Parameters[0].Value =associateId;
				lease.Command.Parameters[1].Value =contactId;
				lease.Command.Parameters[2].Value =recurring;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}
		public IEnumerable<Syncsoapp> SelectContact(int associateId, int contactId, int recurring, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectContactCommand.Acquire(connection, false)) {
				lease.Command.Parameters[0].Value =associateId;
				lease.Command.Parameters[1].Value =contactId;
				lease.Command.Parameters[2].Value =recurring;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Mirrors SelectContact, with personId in the second position of the SelectPerson command.
		/// </summary>
		public IEnumerable<Syncsoapp> SelectPerson(int associateId, int personId, int recurring)
		{
			using (OdbcCommandLease lease = selectPersonCommand.Acquire(pool)) {
				lease.Command.Parameters[0].Value =associateId;
				lease.Command.Parameters[1].Value =personId;
				lease.Command.Parameters[2].Value =recurring;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}
		public IEnumerable<Syncsoapp> SelectPerson(int associateId, int personId, int recurring, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectPersonCommand.Acquire(connection, false)) {
				lease.Command.Parameters[0].Value =associateId;
				lease.Command.Parameters[1].Value =personId;
				lease.Command.Parameters[2].Value =recurring;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Unlike most queries here, no associateId is bound; the parameters are selectRank, rank
		/// and appointmentId, in that order.
		/// </summary>
		public IEnumerable<Syncsoapp> SelectAppointmentGlobal(int selectRank, int rank, int appointmentId)
		{
			using (OdbcCommandLease lease = selectAppointmentGlobalCommand.Acquire(pool)) {
				lease.Command.Parameters[0].Value =selectRank;
				lease.Command.Parameters[1].Value =rank;
				lease.Command.Parameters[2].Value =appointmentId;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}
		public IEnumerable<Syncsoapp> SelectAppointmentGlobal(int selectRank, int rank, int appointmentId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectAppointmentGlobalCommand.Acquire(connection, false)) {
				lease.Command.Parameters[0].Value =selectRank;
				lease.Command.Parameters[1].Value =rank;
				lease.Command.Parameters[2].Value =appointmentId;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Single-row counterpart of SelectAppointmentGlobal with the same three parameters, read
		/// through ReadOneModel.
		/// </summary>
		private Syncsoapp SelectAppointmentGlobalOne(int selectRank, int rank, int appointmentId, IConnectionContext connection, bool releaseConnection)
		{
			using (OdbcCommandLease lease = selectAppointmentGlobalOneCommand.Acquire(connection, releaseConnection)) {
				lease.Command.Parameters[0].Value =selectRank;
				lease.Command.Parameters[1].Value =rank;
				lease.Command.Parameters[2].Value =appointmentId;
				TypeConvertParameters(lease.Command);
				return ReadOneModel<Syncsoapp>(lease.Command.ExecuteReader());
			}
		}

		/// <summary>
		/// Executes the SelectAppointmentGlobalOne command.
		/// Takes a connection already acquired earlier.
		/// </summary>
		public Syncsoapp SelectAppointmentGlobalOne(int selectRank, int rank, int appointmentId, IConnectionContext connection)
		{ 
			return SelectAppointmentGlobalOne(selectRank, rank, appointmentId, connection, false);
		}
		
		/// <summary>
		/// Executes the SelectAppointmentGlobalOne command.
		/// Acquires a shared connection and releases the connection when finished.
		/// </summary>
		public Syncsoapp SelectAppointmentGlobalOne(int selectRank, int rank, int appointmentId)
		{ 
			// Shared-connection variant; release flag true.
			return SelectAppointmentGlobalOne(selectRank, rank, appointmentId, pool.AcquireShared(), true);
		}

		/// <summary>
		/// Executes the SelectAssociate command.
		/// Acquires a shared connection.
		/// </summary>

		public IEnumerable<Syncsoapp> SelectAssociate(int associateId)
		{
			// Only associateId is bound, and every row the command returns is passed on to the
			// caller.
			using (OdbcCommandLease lease = selectAssociateCommand.Acquire(pool)) {
				lease.Command.Parameters[0].Value =associateId;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}
		/// <summary>
		/// Executes the SelectAssociate command.
		/// Takes a connection already acquired earlier.
		/// </summary>
		public IEnumerable<Syncsoapp> SelectAssociate(int associateId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectAssociateCommand.Acquire(connection, false)) {
				lease.Command.Parameters[0].Value =associateId;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// beforeDate is an int bound second, between associateId and the recurring flag.
		/// </summary>
		public IEnumerable<Syncsoapp> SelectAppointmentsBefore(int associateId, int beforeDate, int recurring)
		{
			using (OdbcCommandLease lease = selectAppointmentsBeforeCommand.Acquire(pool)) {
				lease.Command.Parameters[0].Value =associateId;
				lease.Command.Parameters[1].Value =beforeDate;
				lease.Command.Parameters[2].Value =recurring;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		public IEnumerable<Syncsoapp> SelectAppointmentsBefore(int associateId, int beforeDate, int recurring, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectAppointmentsBeforeCommand.Acquire(connection, false)) {
				lease.Command.Parameters[0].Value =associateId;
				lease.Command.Parameters[1].Value =beforeDate;
				lease.Command.Parameters[2].Value =recurring;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Executes the SelectContacts command.
		/// Acquires a shared connection.
		/// </summary>

		public IEnumerable<SyncsoappContacts> SelectContacts(int associateId)
		{
			// Rows are mapped into SyncsoappContacts rather than Syncsoapp.
			using (OdbcCommandLease lease = selectContactsCommand.Acquire(pool)) {
				lease.Command.Parameters[0].Value =associateId;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<SyncsoappContacts>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}
		/// <summary>
		/// Executes the SelectContacts command.
		/// Takes a connection already acquired earlier.
		/// </summary>
		public IEnumerable<SyncsoappContacts> SelectContacts(int associateId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectContactsCommand.Acquire(connection, false)) {
				lease.Command.Parameters[0].Value =associateId;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<SyncsoappContacts>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Takes the same selectRank and rank pair as SelectStaleStates and
		/// SelectMovedAppointments; only the command differs, and for SelectMovedAppointments the
		/// result type as well.
		/// </summary>
		public IEnumerable<Syncsoapp> SelectGlobalDeletedAppointments(int selectRank, int rank)
		{
			using (OdbcCommandLease lease = selectGlobalDeletedAppointmentsCommand.Acquire(pool)) {
				lease.Command.Parameters[0].Value =selectRank;
				lease.Command.Parameters[1].Value =rank;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}
		public IEnumerable<Syncsoapp> SelectGlobalDeletedAppointments(int selectRank, int rank, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectGlobalDeletedAppointmentsCommand.Acquire(connection, false)) {
				lease.Command.Parameters[0].Value =selectRank;
				lease.Command.Parameters[1].Value =rank;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		public IEnumerable<Syncsoapp> SelectStaleStates(int selectRank, int rank)
		{
			using (OdbcCommandLease lease = selectStaleStatesCommand.Acquire(pool)) {
				lease.Command.Parameters[0].Value =selectRank;
				lease.Command.Parameters[1].Value =rank;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}
		public IEnumerable<Syncsoapp> SelectStaleStates(int selectRank, int rank, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectStaleStatesCommand.Acquire(connection, false)) {
				lease.Command.Parameters[0].Value =selectRank;
				lease.Command.Parameters[1].Value =rank;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<Syncsoapp>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Maps each row to SyncsoappMovedTuple.
		/// </summary>
		public IEnumerable<SyncsoappMovedTuple> SelectMovedAppointments(int selectRank, int rank)
		{
			using (OdbcCommandLease lease = selectMovedAppointmentsCommand.Acquire(pool)) {
				lease.Command.Parameters[0].Value =selectRank;
				lease.Command.Parameters[1].Value =rank;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<SyncsoappMovedTuple>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}
		public IEnumerable<SyncsoappMovedTuple> SelectMovedAppointments(int selectRank, int rank, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectMovedAppointmentsCommand.Acquire(connection, false)) {
				lease.Command.Parameters[0].Value =selectRank;
				lease.Command.Parameters[1].Value =rank;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<SyncsoappMovedTuple>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Yields SyncsoappNewContactsTuple items; SelectNewSoftDeleteContacts below uses the same
		/// result type with its own command.
		/// </summary>
		public IEnumerable<SyncsoappNewContactsTuple> SelectNewContacts(int associateId)
		{
			using (OdbcCommandLease lease = selectNewContactsCommand.Acquire(pool)) {
				lease.Command.Parameters[0].Value =associateId;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<SyncsoappNewContactsTuple>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}
		public IEnumerable<SyncsoappNewContactsTuple> SelectNewContacts(int associateId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectNewContactsCommand.Acquire(connection, false)) {
				lease.Command.Parameters[0].Value =associateId;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<SyncsoappNewContactsTuple>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		public IEnumerable<SyncsoappNewContactsTuple> SelectNewSoftDeleteContacts(int associateId)
		{
			using (OdbcCommandLease lease = selectNewSoftDeleteContactsCommand.Acquire(pool)) {
				lease.Command.Parameters[0].Value =associateId;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<SyncsoappNewContactsTuple>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}
		public IEnumerable<SyncsoappNewContactsTuple> SelectNewSoftDeleteContacts(int associateId, IConnectionContext connection)
		{
			using (OdbcCommandLease lease = selectNewSoftDeleteContactsCommand.Acquire(connection, false)) {
				lease.Command.Parameters[0].Value =associateId;
				TypeConvertParameters(lease.Command);
				foreach (var item in ReadManyModel<SyncsoappNewContactsTuple>(lease.Command.ExecuteReader()))
				{
					yield return item;
				}
			}
		}

		#endregion

		#region Delete

		/// <summary>
		/// Executes the DeleteAll command.
		/// Takes a connection already acquired earlier.
		/// </summary>
		private bool DeleteAll(IConnectionContext connection, bool releaseConnection)
		{
		 	using (OdbcCommandLease lease = deleteAllCommand.Acquire(connection, releaseConnection)) {
				TypeConvertParameters(lease.Command);
				// True only when at least one row was affected; a count of 0, or -1 for statements
				// that report no row count, gives false.
				return lease.Command.ExecuteNonQuery() > 0;
			}
		}
		/// <summary>
		/// Executes the DeleteAll command.
		/// Takes a connection already acquired earlier.
		/// </summary>
		public bool DeleteAll(IConnectionContext connection) 
		{ 
			return DeleteAll(connection, false);
		}
		
		/// <summary>
		/// Executes the DeleteAll command.
		/// Acquires a shared connection and releases the connection when finished.
		/// </summary>
		public bool DeleteAll() 
		{ 
			// Each call takes a fresh shared connection and passes true, so the private overload's
			// lease ends its use.
			return DeleteAll(pool.AcquireShared(), true);
		}
		#endregion
		
		#endregion

		#region Auto primary key

		/// <summary>
		/// Returns a one-element key array on success, or null when the table number is unknown or
		/// any step fails; callers must check for null, because no exception reaches them.
		/// </summary>
		public override object[] RequestPrimaryKey(IConnectionContext connection)
		{ 	

			// Resolves the table number lazily through the provider and caches it. For example, if
			// the provider returns 142 on the first call, later calls skip this lookup.
			if (physicalTableId == 0) {
				physicalTableId = provider.GetTableNumber(connection, table);
			}

			// A zero from the provider means no key can be made; nothing is cached, so the next
			// call asks the provider again.
			if (physicalTableId == 0) {
				return null;
			}

			// Declared outside the try so the catch and finally blocks can tell which resources
			// were actually obtained.
			OdbcCommandLease updateLease  = null;
			OdbcCommandLease selectLease = null;
			OdbcTransaction keyTransaction = null;

			try {
				// Both leases are taken on the caller's connection with the release flag false, so
				// this method does not give up that connection.
				updateLease = updateSequenceCommand.Acquire(connection, false);
				selectLease = selectSequenceCommand.Acquire(connection, false);
				// Run the sequence update and the read of the new value in one transaction.
				keyTransaction = updateLease.Context.Connection.BeginTransaction();
				// OdbcCommand requires a command run on a connection with an open transaction to
				// have that transaction assigned, so both commands get keyTransaction.
				updateLease.Command.Transaction = keyTransaction;
				// Puts the cached number in place of the @__tableId__@ token; with physicalTableId
				// 142 the text gets the literal 142 there.
				updateLease.Command.CommandText = updateLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());
				selectLease.Command.Transaction = keyTransaction;
				selectLease.Command.CommandText = selectLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());
			 	// The update runs before the read so that ExecuteScalar sees the value this
			 	// transaction just wrote.
			 	updateLease.Command.ExecuteNonQuery();
				// ExecuteScalar returns the first column of the first row, or null when the select
				// returns no rows; that null would become the single element of the returned
				// array.
				object key = selectLease.Command.ExecuteScalar(); 
				// Commits only after the value has been read, so a failure in either statement
				// lets the rollback below undo the update.
				keyTransaction.Commit();
				return new object[] {key};
			} catch {
				if (keyTransaction != null) {
					// A failing rollback is ignored so the method still returns null instead of
					// throwing.
					try {
						keyTransaction.Rollback();
					} catch {
					}
				}
				return null;		
			} finally {
				// Runs on both the success and failure paths; the transaction is disposed before
				// the leases are given back.
				if (keyTransaction != null) {
					keyTransaction.Dispose();
				}
			 	if (updateLease != null) {
					updateLease.Dispose();
				}
			 	if (selectLease != null) {
					selectLease.Dispose();
				}
			}
		}

		#endregion
	}
}
