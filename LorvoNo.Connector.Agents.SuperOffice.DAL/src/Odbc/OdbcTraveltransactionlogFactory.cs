/*
 * Provides ODBC queries over the traveltransactionlog table, plus a key sequence for it, on top of
 * the generic OdbcFactory base. InitializeCommands registers one pooled command per named SQL
 * statement from the initializer. For four of those statements it also keeps the raw command text
 * as a template. Each Select operation except SelectMaxTransaction has two overloads: one leases a
 * command from the factory's own pool, the other runs on a connection the caller supplies. Both
 * overloads bind positional parameters, call TypeConvertParameters and yield mapped tuple models
 * as they are read. RequestPrimaryKey resolves and caches the physical table number, then
 * increments and reads a sequence inside one transaction to return the next key.
 */
using System;
using System.Collections;
using System.Data.Odbc;
using System.Collections.Generic;

using CalbeNia.DAL.Interface;
using CalbeNia.DAL.Odbc;

using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
     /// <summary>
     /// C# Implementation of the 'traveltransactionlog' factory class
     /// </summary>
     public class OdbcTraveltransactionlogFactory : OdbcFactory<Traveltransactionlog>, ITraveltransactionlogFactory
     {
          /// <summary>
          /// Consulted only in RequestPrimaryKey, where it maps the table name to a physical table
          /// number.
          /// </summary>
          private IFactoryProvider provider = null;

          /// <summary> Constructor </summary>
          public OdbcTraveltransactionlogFactory(IFactoryProvider provider)
		  {
               // Stores the provider and sets the inherited table name and key flags. Commands are
               // not created here; that happens in InitializeCommands.
               this.provider = provider;

               // This name is also what RequestPrimaryKey passes to provider.GetTableNumber.
               // Changing it changes the number substituted into the sequence commands as well as
               // the table the base factory works on.
               this.table              = "traveltransactionlog";
               // Both key flags are left false for the base OdbcFactory to read; nothing in this
               // class reads them.
               this.autonumber         = false;
               this.manualPrimaryKey   = false;
          }

          #region Initialization

          /// <summary>
          /// Each context is a pool registration for one named statement. Acquiring from it yields
          /// an OdbcCommandLease whose Command is used by one call, and the using blocks below
          /// dispose every lease when its query ends.
          /// </summary>
          protected CalbeNia.DAL.Odbc.OdbcCommandContext selectTransactionsCommand;
          protected CalbeNia.DAL.Odbc.OdbcCommandContext selectMaxTransactionCommand;
          protected CalbeNia.DAL.Odbc.OdbcCommandContext selectDeletedAppointmentsCommand;
          protected CalbeNia.DAL.Odbc.OdbcCommandContext selectDeletedTasksCommand;
          protected CalbeNia.DAL.Odbc.OdbcCommandContext selectMovedAppointmentsCommand;
          protected CalbeNia.DAL.Odbc.OdbcCommandContext selectUnknownMovedAppointmentsCommand;
          protected CalbeNia.DAL.Odbc.OdbcCommandContext selectMovedTasksCommand;
          protected CalbeNia.DAL.Odbc.OdbcCommandContext selectNewAppointmentsCommand;
          /// <summary>
          /// Unaltered SQL for SelectNewAppointments. Keeping it lets every call substitute its own
          /// query fragment into a fresh copy, instead of into a leased command whose marker an
          /// earlier call already replaced.
          /// </summary>
          protected string selectNewAppointmentsCommandCommandText;
          protected CalbeNia.DAL.Odbc.OdbcCommandContext selectNewTasksCommand;
          protected string selectNewTasksCommandCommandText;
          protected CalbeNia.DAL.Odbc.OdbcCommandContext selectUpdatedAppointmentsCommand;
          protected string selectUpdatedAppointmentsCommandCommandText;
          protected CalbeNia.DAL.Odbc.OdbcCommandContext selectUpdatedTasksCommand;
          protected string selectUpdatedTasksCommandCommandText;
          protected CalbeNia.DAL.Odbc.OdbcCommandContext selectUpdatedContactsCommand;
          protected CalbeNia.DAL.Odbc.OdbcCommandContext selectUpdatedPersonsCommand;
          protected CalbeNia.DAL.Odbc.OdbcCommandContext selectUpdatedSelectionContactsCommand;
          protected CalbeNia.DAL.Odbc.OdbcCommandContext selectUpdatedSelectionPersonsCommand;
          protected CalbeNia.DAL.Odbc.OdbcCommandContext selectBuggedGroupAppointmentsCommand;
          protected CalbeNia.DAL.Odbc.OdbcCommandContext updateSequenceCommand;
          protected CalbeNia.DAL.Odbc.OdbcCommandContext selectSequenceCommand;
          protected CalbeNia.DAL.Odbc.OdbcCommandContext selectPhysicalTableIdCommand;

          /// <summary>
          /// Physical table number for RequestPrimaryKey. It stays 0 until provider.GetTableNumber
          /// returns a nonzero number; after that it is reused and never looked up again for this
          /// instance.
          /// </summary>
          protected int physicalTableId;

          /// <summary>
          /// Registers every named statement with the pool. Each registration passes a lambda
          /// rather than a built command, so the pool decides when GetCommand runs.
          /// </summary>
          protected override void InitializeCommands()
          {
               // Runs before the registrations below, which use the pool and initializer members
               // this class does not declare itself.
               base.InitializeCommands();

               // The string must name the statement in the initializer that matches this method's
               // parameter order. Parameters are bound by index, so a mismatched statement gets
               // wrong values without any error from this class.
               this.selectTransactionsCommand = pool.RegisterCommand(() => this.initializer.GetCommand("SelectTransactions"));
               this.selectMaxTransactionCommand = pool.RegisterCommand(() => this.initializer.GetCommand("SelectMaxTransaction"));
               this.selectDeletedAppointmentsCommand = pool.RegisterCommand(() => this.initializer.GetCommand("SelectDeletedAppointments"));
               this.selectDeletedTasksCommand = pool.RegisterCommand(() => this.initializer.GetCommand("SelectDeletedTasks"));
               this.selectMovedAppointmentsCommand = pool.RegisterCommand(() => this.initializer.GetCommand("SelectMovedAppointments"));
               this.selectUnknownMovedAppointmentsCommand = pool.RegisterCommand(() => this.initializer.GetCommand("SelectUnknownMovedAppointments"));
               this.selectMovedTasksCommand = pool.RegisterCommand(() => this.initializer.GetCommand("SelectMovedTasks"));
               this.selectNewAppointmentsCommand = pool.RegisterCommand(() => this.initializer.GetCommand("SelectNewAppointments"));
               // Unlike the commands, the text is read right away, so the template is fixed by the
               // time initialization returns and later calls never alter it.
               this.selectNewAppointmentsCommandCommandText = this.initializer.GetCommandText("SelectNewAppointments");
               this.selectNewTasksCommand = pool.RegisterCommand(() => this.initializer.GetCommand("SelectNewTasks"));
               this.selectNewTasksCommandCommandText = this.initializer.GetCommandText("SelectNewTasks");
               this.selectUpdatedAppointmentsCommand = pool.RegisterCommand(() => this.initializer.GetCommand("SelectUpdatedAppointments"));
               this.selectUpdatedAppointmentsCommandCommandText = this.initializer.GetCommandText("SelectUpdatedAppointments");
               this.selectUpdatedTasksCommand = pool.RegisterCommand(() => this.initializer.GetCommand("SelectUpdatedTasks"));
               this.selectUpdatedTasksCommandCommandText = this.initializer.GetCommandText("SelectUpdatedTasks");
               this.selectUpdatedContactsCommand = pool.RegisterCommand(() => this.initializer.GetCommand("SelectUpdatedContacts"));
               this.selectUpdatedPersonsCommand = pool.RegisterCommand(() => this.initializer.GetCommand("SelectUpdatedPersons"));
               this.selectUpdatedSelectionContactsCommand = pool.RegisterCommand(() => this.initializer.GetCommand("SelectUpdatedSelectionContacts"));
               this.selectUpdatedSelectionPersonsCommand = pool.RegisterCommand(() => this.initializer.GetCommand("SelectUpdatedSelectionPersons"));
               this.selectBuggedGroupAppointmentsCommand = pool.RegisterCommand(() => this.initializer.GetCommand("SelectBuggedGroupAppointments"));
               // UpdateSequence and SelectSequence are the pair RequestPrimaryKey runs together in
               // one transaction; their text carries the @__tableId__@ marker.
               this.updateSequenceCommand = pool.RegisterCommand(() => this.initializer.GetCommand("UpdateSequence"));
               this.selectSequenceCommand = pool.RegisterCommand(() => this.initializer.GetCommand("SelectSequence"));
               this.selectPhysicalTableIdCommand = pool.RegisterCommand(() => this.initializer.GetCommand("SelectPhysicalTableId"));
          }

          #endregion

          #region SelectTransactions
          /// <summary>
          /// Returns the SelectTransactions rows mapped to Traveltransactionlog. Because this is an
          /// iterator, nothing runs until enumeration starts. The lease and its reader stay open
          /// until the loop finishes or the enumerator is disposed, so callers should complete or
          /// dispose the enumeration promptly.
          /// </summary>
          public IEnumerable<Traveltransactionlog> SelectTransactions(int lastTransactionId, int associateId, int tableId, int transactionType)
          {
               // Leases through this factory's own pool, so the caller needs no connection.
               using (OdbcCommandLease x = this.selectTransactionsCommand.Acquire((IConnectionPool)this.pool))
               {
                    // ODBC markers carry no names, so indexes 0 to 3 must follow the marker order
                    // in the SQL text. For example, swapping associateId and tableId here would
                    // run the query with those two values exchanged.
                    x.Command.Parameters[0].Value = lastTransactionId;
                    x.Command.Parameters[1].Value = associateId;
                    x.Command.Parameters[2].Value = tableId;
                    x.Command.Parameters[3].Value = transactionType;
                    // Called after every value is assigned so it sees the final values, and before
                    // ExecuteReader so the command executes with whatever it adjusted.
                    this.TypeConvertParameters(x.Command);
                    // Each model that ReadManyModel produces is passed straight on to the caller
                    // through yield return.
                    foreach (Traveltransactionlog item in this.ReadManyModel<Traveltransactionlog>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }

          /// <summary>
          /// The same query on a connection the caller holds. The false argument is the
          /// releaseConnection flag, as in SelectMaxTransaction, so the lease is not asked to
          /// release that connection.
          /// </summary>
          public IEnumerable<Traveltransactionlog> SelectTransactions(int lastTransactionId, int associateId, int tableId, int transactionType, IConnectionContext connection)
          {
               using (OdbcCommandLease x = this.selectTransactionsCommand.Acquire(connection, false))
               {
                    x.Command.Parameters[0].Value = lastTransactionId;
                    x.Command.Parameters[1].Value = associateId;
                    x.Command.Parameters[2].Value = tableId;
                    x.Command.Parameters[3].Value = transactionType;
                    this.TypeConvertParameters(x.Command);
                    foreach (Traveltransactionlog item in this.ReadManyModel<Traveltransactionlog>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }
          #endregion

          #region SelectMaxTransaction
          /// <summary>
          /// Shared body of both public overloads. releaseConnection is passed to Acquire and
          /// decides whether disposing the lease also releases the connection.
          /// </summary>
          private TraveltransactionlogMaxTuple SelectMaxTransaction(IConnectionContext connection, bool releaseConnection)
          {
               using (OdbcCommandLease x = this.selectMaxTransactionCommand.Acquire(connection, releaseConnection))
               {
                    // No parameters are bound, but TypeConvertParameters still runs, matching
                    // every other query path.
                    this.TypeConvertParameters(x.Command);
                    // ReadOneModel maps a single row to TraveltransactionlogMaxTuple. This is not
                    // an iterator, so the query runs at once and the lease is disposed before the
                    // value reaches the caller.
                    return this.ReadOneModel<TraveltransactionlogMaxTuple>(x.Command.ExecuteReader());
               }
          }

          /// <summary>
          /// The caller keeps ownership of the connection, so releaseConnection is false.
          /// </summary>
          public TraveltransactionlogMaxTuple SelectMaxTransaction(IConnectionContext connection)
          {
               return this.SelectMaxTransaction(connection, false);
          }

          /// <summary>
          /// Nothing else holds the shared connection taken from the pool, so true makes the lease
          /// release it. The call is equivalent to SelectMaxTransaction(pool.AcquireShared(-1),
          /// true).
          /// </summary>
          public TraveltransactionlogMaxTuple SelectMaxTransaction()
          {
               return this.SelectMaxTransaction(this.pool.AcquireShared(-1), true);
          }
          #endregion

          #region SelectDeletedAppointments
          /// <summary>
          /// Runs SelectDeletedAppointments with five positional parameters and yields
          /// TraveltransactionlogDeletedAppointmentsTuple rows lazily. The date range is passed as
          /// plain ints, exactly as given.
          /// </summary>
          public IEnumerable<TraveltransactionlogDeletedAppointmentsTuple> SelectDeletedAppointments(int beginDateRange, int endDateRange, int tableId, int associateId, int lastTransactionId)
          {
               // Pool-leased variant; the lease is disposed when enumeration ends.
               using (OdbcCommandLease x = this.selectDeletedAppointmentsCommand.Acquire((IConnectionPool)this.pool))
               {
                    // The order is begin, end, table, associate, last transaction.
                    // SelectTransactions puts lastTransactionId first, so each method's order
                    // follows its own SQL, not a shared convention.
                    x.Command.Parameters[0].Value = beginDateRange;
                    x.Command.Parameters[1].Value = endDateRange;
                    x.Command.Parameters[2].Value = tableId;
                    x.Command.Parameters[3].Value = associateId;
                    x.Command.Parameters[4].Value = lastTransactionId;
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogDeletedAppointmentsTuple item in this.ReadManyModel<TraveltransactionlogDeletedAppointmentsTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }


          /// <summary>
          /// Connection overload; it binds in the same order and does not ask the lease to release
          /// the caller's connection.
          /// </summary>
          public IEnumerable<TraveltransactionlogDeletedAppointmentsTuple> SelectDeletedAppointments(int beginDateRange, int endDateRange, int tableId, int associateId, int lastTransactionId, IConnectionContext connection)
          {
               using (OdbcCommandLease x = this.selectDeletedAppointmentsCommand.Acquire(connection, false))
               {
                    x.Command.Parameters[0].Value = beginDateRange;
                    x.Command.Parameters[1].Value = endDateRange;
                    x.Command.Parameters[2].Value = tableId;
                    x.Command.Parameters[3].Value = associateId;
                    x.Command.Parameters[4].Value = lastTransactionId;
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogDeletedAppointmentsTuple item in this.ReadManyModel<TraveltransactionlogDeletedAppointmentsTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }
        #endregion

        #region SelectDeletedTasks
        /// <summary>
        /// Mirrors SelectDeletedAppointments in parameter order and lease handling but maps rows to
        /// TraveltransactionlogDeletedTasksTuple. Like the others, it executes only when
        /// enumerated.
        /// </summary>
        public IEnumerable<TraveltransactionlogDeletedTasksTuple> SelectDeletedTasks(int beginDateRange, int endDateRange, int tableId, int associateId, int lastTransactionId)
          {
               // The lease is held until the caller stops enumerating.
               using (OdbcCommandLease x = this.selectDeletedTasksCommand.Acquire((IConnectionPool)this.pool))
               {
                    x.Command.Parameters[0].Value = beginDateRange;
                    x.Command.Parameters[1].Value = endDateRange;
                    x.Command.Parameters[2].Value = tableId;
                    x.Command.Parameters[3].Value = associateId;
                    x.Command.Parameters[4].Value = lastTransactionId;
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogDeletedTasksTuple item in this.ReadManyModel<TraveltransactionlogDeletedTasksTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }


          /// <summary>
          /// Connection overload. Any change to the parameter order has to be made in both
          /// overloads and in the named SQL together, since each overload binds by index on its
          /// own.
          /// </summary>
          public IEnumerable<TraveltransactionlogDeletedTasksTuple> SelectDeletedTasks(int beginDateRange, int endDateRange, int tableId, int associateId, int lastTransactionId, IConnectionContext connection)
          {
               using (OdbcCommandLease x = this.selectDeletedTasksCommand.Acquire(connection, false))
               {
                    x.Command.Parameters[0].Value = beginDateRange;
                    x.Command.Parameters[1].Value = endDateRange;
                    x.Command.Parameters[2].Value = tableId;
                    x.Command.Parameters[3].Value = associateId;
                    x.Command.Parameters[4].Value = lastTransactionId;
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogDeletedTasksTuple item in this.ReadManyModel<TraveltransactionlogDeletedTasksTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }
          #endregion

          #region SelectMovedAppointments
          /// <summary>
          /// SelectMovedAppointments binds the five values shared with the Deleted queries, then
          /// prevRecordId at index 5 and skipCompleted at index 6.
          /// </summary>
          public IEnumerable<TraveltransactionlogMovedAppointmentsTuple> SelectMovedAppointments(int beginDateRange, int endDateRange, int tableId, int associateId, int lastTransactionId, int prevRecordId, bool skipCompleted)
          {
               using (OdbcCommandLease x = this.selectMovedAppointmentsCommand.Acquire((IConnectionPool)this.pool))
               {
                    x.Command.Parameters[0].Value = beginDateRange;
                    x.Command.Parameters[1].Value = endDateRange;
                    x.Command.Parameters[2].Value = tableId;
                    x.Command.Parameters[3].Value = associateId;
                    x.Command.Parameters[4].Value = lastTransactionId;
                    x.Command.Parameters[5].Value = prevRecordId;
                    // skipCompleted is assigned as a bool. TypeConvertParameters runs next, once
                    // all seven values are in place.
                    x.Command.Parameters[6].Value = skipCompleted;
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogMovedAppointmentsTuple item in this.ReadManyModel<TraveltransactionlogMovedAppointmentsTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }


          /// <summary>
          /// Connection overload with identical binding; the caller's connection is not released by
          /// the lease.
          /// </summary>
          public IEnumerable<TraveltransactionlogMovedAppointmentsTuple> SelectMovedAppointments(int beginDateRange, int endDateRange, int tableId, int associateId, int lastTransactionId, int prevRecordId, bool skipCompleted, IConnectionContext connection)
          {
               using (OdbcCommandLease x = this.selectMovedAppointmentsCommand.Acquire(connection, false))
               {
                    x.Command.Parameters[0].Value = beginDateRange;
                    x.Command.Parameters[1].Value = endDateRange;
                    x.Command.Parameters[2].Value = tableId;
                    x.Command.Parameters[3].Value = associateId;
                    x.Command.Parameters[4].Value = lastTransactionId;
                    x.Command.Parameters[5].Value = prevRecordId;
                    x.Command.Parameters[6].Value = skipCompleted;
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogMovedAppointmentsTuple item in this.ReadManyModel<TraveltransactionlogMovedAppointmentsTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }
          #endregion

          #region SelectUnknownMovedAppointments
          /// <summary>
          /// Eight parameters. selectRank and serverRank sit between tableId and associateId, which
          /// moves associateId to index 5, lastTransactionId to 6 and skipCompleted to 7.
          /// </summary>
          public IEnumerable<TraveltransactionlogUnknownMovedAppointmentsTuple> SelectUnknownMovedAppointments(int beginDateRange, int endDateRange, int tableId, int selectRank, int serverRank, int associateId, int lastTransactionId, bool skipCompleted)
          {
               using (OdbcCommandLease x = this.selectUnknownMovedAppointmentsCommand.Acquire((IConnectionPool)this.pool))
               {
                    x.Command.Parameters[0].Value = beginDateRange;
                    x.Command.Parameters[1].Value = endDateRange;
                    x.Command.Parameters[2].Value = tableId;
                    // Ranks occupy indexes 3 and 4, unlike every other method in this class, where
                    // index 3 holds associateId or tableId.
                    x.Command.Parameters[3].Value = selectRank;
                    x.Command.Parameters[4].Value = serverRank;
                    x.Command.Parameters[5].Value = associateId;
                    x.Command.Parameters[6].Value = lastTransactionId;
                    x.Command.Parameters[7].Value = skipCompleted;
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogUnknownMovedAppointmentsTuple item in this.ReadManyModel<TraveltransactionlogUnknownMovedAppointmentsTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }


          /// <summary>
          /// Connection overload; the same eight-value order applies.
          /// </summary>
          public IEnumerable<TraveltransactionlogUnknownMovedAppointmentsTuple> SelectUnknownMovedAppointments(int beginDateRange, int endDateRange, int tableId, int selectRank, int serverRank, int associateId, int lastTransactionId, bool skipCompleted, IConnectionContext connection)
          {
               using (OdbcCommandLease x = this.selectUnknownMovedAppointmentsCommand.Acquire(connection, false))
               {
                    x.Command.Parameters[0].Value = beginDateRange;
                    x.Command.Parameters[1].Value = endDateRange;
                    x.Command.Parameters[2].Value = tableId;
                    x.Command.Parameters[3].Value = selectRank;
                    x.Command.Parameters[4].Value = serverRank;
                    x.Command.Parameters[5].Value = associateId;
                    x.Command.Parameters[6].Value = lastTransactionId;
                    x.Command.Parameters[7].Value = skipCompleted;
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogUnknownMovedAppointmentsTuple item in this.ReadManyModel<TraveltransactionlogUnknownMovedAppointmentsTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }
          #endregion

          #region SelectMovedTasks
          /// <summary>
          /// SelectMovedTasks binds the same seven values in the same order as
          /// SelectMovedAppointments and maps rows to TraveltransactionlogMovedTasksTuple.
          /// </summary>
          public IEnumerable<TraveltransactionlogMovedTasksTuple> SelectMovedTasks(int beginDateRange, int endDateRange, int tableId, int associateId, int lastTransactionId, int prevRecordId, bool skipCompleted)
          {
               using (OdbcCommandLease x = this.selectMovedTasksCommand.Acquire((IConnectionPool)this.pool))
               {
                    x.Command.Parameters[0].Value = beginDateRange;
                    x.Command.Parameters[1].Value = endDateRange;
                    x.Command.Parameters[2].Value = tableId;
                    x.Command.Parameters[3].Value = associateId;
                    x.Command.Parameters[4].Value = lastTransactionId;
                    x.Command.Parameters[5].Value = prevRecordId;
                    x.Command.Parameters[6].Value = skipCompleted;
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogMovedTasksTuple item in this.ReadManyModel<TraveltransactionlogMovedTasksTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }


          /// <summary>
          /// Connection overload of SelectMovedTasks, with no connection release on dispose.
          /// </summary>
          public IEnumerable<TraveltransactionlogMovedTasksTuple> SelectMovedTasks(int beginDateRange, int endDateRange, int tableId, int associateId, int lastTransactionId, int prevRecordId, bool skipCompleted, IConnectionContext connection)
          {
               using (OdbcCommandLease x = this.selectMovedTasksCommand.Acquire(connection, false))
               {
                    x.Command.Parameters[0].Value = beginDateRange;
                    x.Command.Parameters[1].Value = endDateRange;
                    x.Command.Parameters[2].Value = tableId;
                    x.Command.Parameters[3].Value = associateId;
                    x.Command.Parameters[4].Value = lastTransactionId;
                    x.Command.Parameters[5].Value = prevRecordId;
                    x.Command.Parameters[6].Value = skipCompleted;
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogMovedTasksTuple item in this.ReadManyModel<TraveltransactionlogMovedTasksTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }
          #endregion

          #region SelectNewAppointments
          public IEnumerable<TraveltransactionlogNewAppointmentsTuple> SelectNewAppointments(int beginDateRange, int endDateRange, int lastAddedId, int tableId, int associateId, bool skipCompleted, string queryDefinition)
          {
               using (OdbcCommandLease x = this.selectNewAppointmentsCommand.Acquire((IConnectionPool)this.pool))
               {
                    x.Command.Parameters[0].Value = beginDateRange;
                    x.Command.Parameters[1].Value = endDateRange;
                    x.Command.Parameters[2].Value = lastAddedId;
                    x.Command.Parameters[3].Value = tableId;
                    x.Command.Parameters[4].Value = associateId;
                    x.Command.Parameters[5].Value = skipCompleted;
                    // Rebuilds the text from the stored template each call, so the marker is
                    // always present. For example, a queryDefinition of "1=1" turns "... AND
                    // @QUERY@" into "... AND 1=1". Replace swaps every occurrence, and a null
                    // queryDefinition removes the marker.
                    x.Command.CommandText = this.selectNewAppointmentsCommandCommandText.Replace("@QUERY@", queryDefinition);
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogNewAppointmentsTuple item in this.ReadManyModel<TraveltransactionlogNewAppointmentsTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }


          /// <summary>
          /// Connection overload. It overwrites the leased command's text on every call, just as
          /// the pool overload does.
          /// </summary>
          public IEnumerable<TraveltransactionlogNewAppointmentsTuple> SelectNewAppointments(int beginDateRange, int endDateRange, int lastAddedId, int tableId, int associateId, bool skipCompleted, string queryDefinition, IConnectionContext connection)
          {
               using (OdbcCommandLease x = this.selectNewAppointmentsCommand.Acquire(connection, false))
               {
                    x.Command.Parameters[0].Value = beginDateRange;
                    x.Command.Parameters[1].Value = endDateRange;
                    x.Command.Parameters[2].Value = lastAddedId;
                    x.Command.Parameters[3].Value = tableId;
                    x.Command.Parameters[4].Value = associateId;
                    x.Command.Parameters[5].Value = skipCompleted;
                    // Uses the same template as the pool overload, so both produce identical SQL
                    // for the same queryDefinition.
                    x.Command.CommandText = this.selectNewAppointmentsCommandCommandText.Replace("@QUERY@", queryDefinition);
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogNewAppointmentsTuple item in this.ReadManyModel<TraveltransactionlogNewAppointmentsTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }
          #endregion

          #region SelectNewTasks
          /// <summary>
          /// SelectNewTasks has the same shape as SelectNewAppointments, with lastAddedId at index
          /// 2, and maps to TraveltransactionlogNewTasksTuple.
          /// </summary>
          public IEnumerable<TraveltransactionlogNewTasksTuple> SelectNewTasks(int beginDateRange, int endDateRange, int lastAddedId, int tableId, int associateId, bool skipCompleted, string queryDefinition)
          {
               using (OdbcCommandLease x = this.selectNewTasksCommand.Acquire((IConnectionPool)this.pool))
               {
                    x.Command.Parameters[0].Value = beginDateRange;
                    x.Command.Parameters[1].Value = endDateRange;
                    x.Command.Parameters[2].Value = lastAddedId;
                    x.Command.Parameters[3].Value = tableId;
                    x.Command.Parameters[4].Value = associateId;
                    x.Command.Parameters[5].Value = skipCompleted;
                    // Must use the tasks template; taking the appointments template here would run
                    // appointment SQL with the tasks row mapping.
                    x.Command.CommandText = this.selectNewTasksCommandCommandText.Replace("@QUERY@", queryDefinition);
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogNewTasksTuple item in this.ReadManyModel<TraveltransactionlogNewTasksTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }


          /// <summary>
          /// Connection overload of SelectNewTasks.
          /// </summary>
          public IEnumerable<TraveltransactionlogNewTasksTuple> SelectNewTasks(int beginDateRange, int endDateRange, int lastAddedId, int tableId, int associateId, bool skipCompleted, string queryDefinition, IConnectionContext connection)
          {
               using (OdbcCommandLease x = this.selectNewTasksCommand.Acquire(connection, false))
               {
                    x.Command.Parameters[0].Value = beginDateRange;
                    x.Command.Parameters[1].Value = endDateRange;
                    x.Command.Parameters[2].Value = lastAddedId;
                    x.Command.Parameters[3].Value = tableId;
                    x.Command.Parameters[4].Value = associateId;
                    x.Command.Parameters[5].Value = skipCompleted;
                    // Text is rebuilt from the untouched template, so repeated leases of the same
                    // command never accumulate earlier fragments.
                    x.Command.CommandText = this.selectNewTasksCommandCommandText.Replace("@QUERY@", queryDefinition);
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogNewTasksTuple item in this.ReadManyModel<TraveltransactionlogNewTasksTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }
          #endregion

          #region SelectUpdatedAppointments
          public IEnumerable<TraveltransactionlogUpdatedAppointmentsTuple> SelectUpdatedAppointments(int beginDateRange, int endDateRange, int lastUpdatedId, int tableId, int associateId, bool skipCompleted, string queryDefinition)
          {
               using (OdbcCommandLease x = this.selectUpdatedAppointmentsCommand.Acquire((IConnectionPool)this.pool))
               {
                    x.Command.Parameters[0].Value = beginDateRange;
                    x.Command.Parameters[1].Value = endDateRange;
                    x.Command.Parameters[2].Value = lastUpdatedId;
                    x.Command.Parameters[3].Value = tableId;
                    x.Command.Parameters[4].Value = associateId;
                    x.Command.Parameters[5].Value = skipCompleted;
                    // Substitution happens after binding and before TypeConvertParameters, so the
                    // final text and values are both set before execution.
                    x.Command.CommandText = this.selectUpdatedAppointmentsCommandCommandText.Replace("@QUERY@", queryDefinition);
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogUpdatedAppointmentsTuple item in this.ReadManyModel<TraveltransactionlogUpdatedAppointmentsTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }


          /// <summary>
          /// Connection overload of SelectUpdatedAppointments.
          /// </summary>
          public IEnumerable<TraveltransactionlogUpdatedAppointmentsTuple> SelectUpdatedAppointments(int beginDateRange, int endDateRange, int lastUpdatedId, int tableId, int associateId, bool skipCompleted, string queryDefinition, IConnectionContext connection)
          {
               using (OdbcCommandLease x = this.selectUpdatedAppointmentsCommand.Acquire(connection, false))
               {
                    x.Command.Parameters[0].Value = beginDateRange;
                    x.Command.Parameters[1].Value = endDateRange;
                    x.Command.Parameters[2].Value = lastUpdatedId;
                    x.Command.Parameters[3].Value = tableId;
                    x.Command.Parameters[4].Value = associateId;
                    x.Command.Parameters[5].Value = skipCompleted;
                    x.Command.CommandText = this.selectUpdatedAppointmentsCommandCommandText.Replace("@QUERY@", queryDefinition);
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogUpdatedAppointmentsTuple item in this.ReadManyModel<TraveltransactionlogUpdatedAppointmentsTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }
          #endregion

          #region SelectUpdatedTasks
          /// <summary>
          /// SelectUpdatedTasks pairs with SelectUpdatedAppointments in the same way SelectNewTasks
          /// pairs with SelectNewAppointments, and maps to TraveltransactionlogUpdatedTasksTuple.
          /// </summary>
          public IEnumerable<TraveltransactionlogUpdatedTasksTuple> SelectUpdatedTasks(int beginDateRange, int endDateRange, int lastUpdatedId, int tableId, int associateId, bool skipCompleted, string queryDefinition)
          {
               using (OdbcCommandLease x = this.selectUpdatedTasksCommand.Acquire((IConnectionPool)this.pool))
               {
                    x.Command.Parameters[0].Value = beginDateRange;
                    x.Command.Parameters[1].Value = endDateRange;
                    x.Command.Parameters[2].Value = lastUpdatedId;
                    x.Command.Parameters[3].Value = tableId;
                    x.Command.Parameters[4].Value = associateId;
                    x.Command.Parameters[5].Value = skipCompleted;
                    // Uses its own template field, fetched from the "SelectUpdatedTasks" statement
                    // during initialization.
                    x.Command.CommandText = this.selectUpdatedTasksCommandCommandText.Replace("@QUERY@", queryDefinition);
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogUpdatedTasksTuple item in this.ReadManyModel<TraveltransactionlogUpdatedTasksTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }


          /// <summary>
          /// Connection overload of SelectUpdatedTasks.
          /// </summary>
          public IEnumerable<TraveltransactionlogUpdatedTasksTuple> SelectUpdatedTasks(int beginDateRange, int endDateRange, int lastUpdatedId, int tableId, int associateId, bool skipCompleted, string queryDefinition, IConnectionContext connection)
          {
               using (OdbcCommandLease x = this.selectUpdatedTasksCommand.Acquire(connection, false))
               {
                    x.Command.Parameters[0].Value = beginDateRange;
                    x.Command.Parameters[1].Value = endDateRange;
                    x.Command.Parameters[2].Value = lastUpdatedId;
                    x.Command.Parameters[3].Value = tableId;
                    x.Command.Parameters[4].Value = associateId;
                    x.Command.Parameters[5].Value = skipCompleted;
                    x.Command.CommandText = this.selectUpdatedTasksCommandCommandText.Replace("@QUERY@", queryDefinition);
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogUpdatedTasksTuple item in this.ReadManyModel<TraveltransactionlogUpdatedTasksTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }
          #endregion

          #region SelectUpdatedContacts
          /// <summary>
          /// Three parameters, lastUpdatedId first, with no date range, skipCompleted or query
          /// fragment; the SQL text is used exactly as registered.
          /// </summary>
          public IEnumerable<TraveltransactionlogUpdatedContactsTuple> SelectUpdatedContacts(int lastUpdatedId, int tableId, int associateId)
          {
               using (OdbcCommandLease x = this.selectUpdatedContactsCommand.Acquire((IConnectionPool)this.pool))
               {
                    x.Command.Parameters[0].Value = lastUpdatedId;
                    x.Command.Parameters[1].Value = tableId;
                    x.Command.Parameters[2].Value = associateId;
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogUpdatedContactsTuple item in this.ReadManyModel<TraveltransactionlogUpdatedContactsTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }


          /// <summary>
          /// Connection overload, bound in the same three-value order.
          /// </summary>
          public IEnumerable<TraveltransactionlogUpdatedContactsTuple> SelectUpdatedContacts(int lastUpdatedId, int tableId, int associateId, IConnectionContext connection)
          {
               using (OdbcCommandLease x = this.selectUpdatedContactsCommand.Acquire(connection, false))
               {
                    x.Command.Parameters[0].Value = lastUpdatedId;
                    x.Command.Parameters[1].Value = tableId;
                    x.Command.Parameters[2].Value = associateId;
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogUpdatedContactsTuple item in this.ReadManyModel<TraveltransactionlogUpdatedContactsTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }
          #endregion

          #region SelectUpdatedPersons
          /// <summary>
          /// Same three-parameter order as SelectUpdatedContacts, mapped to
          /// TraveltransactionlogUpdatedPersonsTuple.
          /// </summary>
          public IEnumerable<TraveltransactionlogUpdatedPersonsTuple> SelectUpdatedPersons(int lastUpdatedId, int tableId, int associateId)
          {
               using (OdbcCommandLease x = this.selectUpdatedPersonsCommand.Acquire((IConnectionPool)this.pool))
               {
                    x.Command.Parameters[0].Value = lastUpdatedId;
                    x.Command.Parameters[1].Value = tableId;
                    x.Command.Parameters[2].Value = associateId;
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogUpdatedPersonsTuple item in this.ReadManyModel<TraveltransactionlogUpdatedPersonsTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }


          /// <summary>
          /// Connection overload of SelectUpdatedPersons.
          /// </summary>
          public IEnumerable<TraveltransactionlogUpdatedPersonsTuple> SelectUpdatedPersons(int lastUpdatedId, int tableId, int associateId, IConnectionContext connection)
          {
               using (OdbcCommandLease x = this.selectUpdatedPersonsCommand.Acquire(connection, false))
               {
                    x.Command.Parameters[0].Value = lastUpdatedId;
                    x.Command.Parameters[1].Value = tableId;
                    x.Command.Parameters[2].Value = associateId;
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogUpdatedPersonsTuple item in this.ReadManyModel<TraveltransactionlogUpdatedPersonsTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }
          #endregion

          #region SelectUpdatedSelectionContacts
          /// <summary>
          /// Binds lastUpdatedId, tableId and associateId like SelectUpdatedContacts, but runs the
          /// SelectUpdatedSelectionContacts statement.
          /// </summary>
          public IEnumerable<TraveltransactionlogUpdatedSelectionContactsTuple> SelectUpdatedSelectionContacts(int lastUpdatedId, int tableId, int associateId)
          {
               using (OdbcCommandLease x = this.selectUpdatedSelectionContactsCommand.Acquire((IConnectionPool)this.pool))
               {
                    x.Command.Parameters[0].Value = lastUpdatedId;
                    x.Command.Parameters[1].Value = tableId;
                    x.Command.Parameters[2].Value = associateId;
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogUpdatedSelectionContactsTuple item in this.ReadManyModel<TraveltransactionlogUpdatedSelectionContactsTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }


          /// <summary>
          /// Connection overload of SelectUpdatedSelectionContacts.
          /// </summary>
          public IEnumerable<TraveltransactionlogUpdatedSelectionContactsTuple> SelectUpdatedSelectionContacts(int lastUpdatedId, int tableId, int associateId, IConnectionContext connection)
          {
               using (OdbcCommandLease x = this.selectUpdatedSelectionContactsCommand.Acquire(connection, false))
               {
                    x.Command.Parameters[0].Value = lastUpdatedId;
                    x.Command.Parameters[1].Value = tableId;
                    x.Command.Parameters[2].Value = associateId;
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogUpdatedSelectionContactsTuple item in this.ReadManyModel<TraveltransactionlogUpdatedSelectionContactsTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }
          #endregion

          #region SelectUpdatedSelectionPersons
          /// <summary>
          /// Same three-value binding, mapped to TraveltransactionlogUpdatedSelectionPersonsTuple.
          /// </summary>
          public IEnumerable<TraveltransactionlogUpdatedSelectionPersonsTuple> SelectUpdatedSelectionPersons(int lastUpdatedId, int tableId, int associateId)
          {
               using (OdbcCommandLease x = this.selectUpdatedSelectionPersonsCommand.Acquire((IConnectionPool)this.pool))
               {
                    x.Command.Parameters[0].Value = lastUpdatedId;
                    x.Command.Parameters[1].Value = tableId;
                    x.Command.Parameters[2].Value = associateId;
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogUpdatedSelectionPersonsTuple item in this.ReadManyModel<TraveltransactionlogUpdatedSelectionPersonsTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }


          /// <summary>
          /// Connection overload of SelectUpdatedSelectionPersons.
          /// </summary>
          public IEnumerable<TraveltransactionlogUpdatedSelectionPersonsTuple> SelectUpdatedSelectionPersons(int lastUpdatedId, int tableId, int associateId, IConnectionContext connection)
          {
               using (OdbcCommandLease x = this.selectUpdatedSelectionPersonsCommand.Acquire(connection, false))
               {
                    x.Command.Parameters[0].Value = lastUpdatedId;
                    x.Command.Parameters[1].Value = tableId;
                    x.Command.Parameters[2].Value = associateId;
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogUpdatedSelectionPersonsTuple item in this.ReadManyModel<TraveltransactionlogUpdatedSelectionPersonsTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }
          #endregion

          #region SelectBuggedGroupAppointments
          /// <summary>
          /// Binds startTime, endTime, tableId and motherId. Unlike the other Select methods, it
          /// takes no associate or transaction id.
          /// </summary>
          public IEnumerable<TraveltransactionlogBuggedGroupAppointmentsTuple> SelectBuggedGroupAppointments(int startTime, int endTime, int tableId, int motherId)
          {
               using (OdbcCommandLease x = this.selectBuggedGroupAppointmentsCommand.Acquire((IConnectionPool)this.pool))
               {
                    x.Command.Parameters[0].Value = startTime;
                    x.Command.Parameters[1].Value = endTime;
                    x.Command.Parameters[2].Value = tableId;
                    x.Command.Parameters[3].Value = motherId;
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogBuggedGroupAppointmentsTuple item in this.ReadManyModel<TraveltransactionlogBuggedGroupAppointmentsTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }


          /// <summary>
          /// Connection overload of SelectBuggedGroupAppointments, in the same four-value order.
          /// </summary>
          public IEnumerable<TraveltransactionlogBuggedGroupAppointmentsTuple> SelectBuggedGroupAppointments(int startTime, int endTime, int tableId, int motherId, IConnectionContext connection)
          {
               using (OdbcCommandLease x = this.selectBuggedGroupAppointmentsCommand.Acquire(connection, false))
               {
                    x.Command.Parameters[0].Value = startTime;
                    x.Command.Parameters[1].Value = endTime;
                    x.Command.Parameters[2].Value = tableId;
                    x.Command.Parameters[3].Value = motherId;
                    this.TypeConvertParameters(x.Command);
                    foreach (TraveltransactionlogBuggedGroupAppointmentsTuple item in this.ReadManyModel<TraveltransactionlogBuggedGroupAppointmentsTuple>(x.Command.ExecuteReader()))
                    {
                         yield return item;
                    }
               }
          }
          #endregion

          /// <summary>
          /// Returns the next key as a one-element array, or null when no table number can be
          /// resolved or any step throws. It first resolves physicalTableId, then increments and
          /// reads the sequence row for that number in one transaction on the caller's connection.
          /// </summary>
          public override object[] RequestPrimaryKey(IConnectionContext connection)
          {
               // The lookup is lazy. A result of 0 leaves the field unchanged, so the provider is
               // asked again on the next call.
               if (physicalTableId == 0)
               {
                    physicalTableId = provider.GetTableNumber(connection, table);
               }

               // Still 0 after the lookup means the provider gave no number. Null is returned
               // before any sequence command is leased.
               if (physicalTableId == 0)
               {
                    return null;
               }

               // Declared outside the try so the finally block can dispose whichever leases were
               // acquired before a failure. If the first Acquire throws, both stay null and
               // nothing is disposed.
               OdbcCommandLease updateLease = null;
               OdbcCommandLease selectLease = null;

               try
               {
                    // Both leases are taken on the same connection context with false, so the
                    // caller keeps the connection and one transaction can cover both commands.
                    updateLease = updateSequenceCommand.Acquire(connection, false);
                    selectLease = selectSequenceCommand.Acquire(connection, false);

                    // Begun on the update lease's connection. If anything below throws, the using
                    // block disposes the transaction without Commit, which rolls back an ADO.NET
                    // transaction and undoes the increment.
                    using (OdbcTransaction transaction = updateLease.Context.Connection.BeginTransaction())
                    {

                    updateLease.Command.Transaction = transaction;
                    // Puts the cached number in place of the marker; with physicalTableId 42,
                    // "@__tableId__@" becomes "42". The replacement edits the leased command's
                    // current text, which stays consistent because physicalTableId never changes
                    // once it is nonzero.
                    updateLease.Command.CommandText = updateLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

                    selectLease.Command.Transaction = transaction;
                    selectLease.Command.CommandText = selectLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

                    // The update runs before the select in the same transaction, so the value read
                    // reflects this call's increment.
                    updateLease.Command.ExecuteNonQuery();

                    // ExecuteScalar returns the first column of the first row, or null when there
                    // is no row, in which case the array holds null. The value is passed on as
                    // object, with whatever type the driver supplies.
                    object value = selectLease.Command.ExecuteScalar();

                    // The increment becomes permanent only after the value has been read.
                    transaction.Commit();

                    // Returning inside the using block disposes the committed transaction first;
                    // the finally block then disposes the leases.
                    return new object[] { value };
                    }
               }
               catch
               {
                    // Any exception, whether from Acquire, either command or Commit, becomes a
                    // null result, the same value returned for an unresolved table number.
                    return null;
               }
               finally
               {
                    // Runs on success, on the null returns and on exceptions alike, disposing the
                    // update lease before the select lease.
                    if (updateLease != null)
                    {
                         updateLease.Dispose(); 
                    }

                    if (selectLease != null)
                    {
                         selectLease.Dispose();
                    }
               }          
          }
     }
}
