/*
 * Reads appointment rows over ODBC and hands out new primary keys for the appointment table.
 * InitializeCommands registers one pooled command per named query, and for the three date-range
 * queries it also keeps the raw command text so each call can splice a caller-supplied query
 * fragment into a fresh copy. Every Select method comes as a pair: one leases its command from the
 * factory's pool, the other from a connection context the caller passes in. Both bind positional
 * parameters, convert them and stream mapped rows lazily. RequestPrimaryKey resolves and caches
 * the physical table number through the provider, then bumps and reads a sequence counter inside
 * one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;

using CalbeNia.DAL.Odbc;
using CalbeNia.DAL.Interface;

using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
  #region OdbcAppointmentFactory
  /// <summary>
  /// ODBC-backed factory for Appointment rows; the named commands it registers are built by the
  /// inherited initializer, and the pool and the base helpers for reading rows come from
  /// OdbcFactory.
  /// </summary>
  public class OdbcAppointmentFactory : OdbcFactory<Appointment>, IAppointmentFactory
  {
    /// <summary>
    /// Supplies the physical table number that RequestPrimaryKey needs before it can fill its
    /// sequence commands.
    /// </summary>
    private IFactoryProvider provider;
    protected OdbcCommandContext selectNewCommand;
    protected string selectNewCommandCommandText;
    protected OdbcCommandContext selectGroupCommand;
    protected OdbcCommandContext selectGroupIdsCommand;
    protected OdbcCommandContext selectGroupExternalPersonsCommand;
    protected OdbcCommandContext selectGroupPersonsCommand;
    protected OdbcCommandContext selectGroupResourcesCommand;
    protected OdbcCommandContext selectNewTasksCommand;
    protected string selectNewTasksCommandCommandText;
    protected OdbcCommandContext selectDateRangeCommand;
    protected string selectDateRangeCommandCommandText;
    protected OdbcCommandContext updateSequenceCommand;
    protected OdbcCommandContext selectSequenceCommand;
    protected OdbcCommandContext selectPhysicalTableIdCommand;
    /// <summary>
    /// Cached table number; zero means not yet resolved, and RequestPrimaryKey keeps asking the
    /// provider until it gets a non-zero value.
    /// </summary>
    protected Int32 physicalTableId;

    /// <summary>
    /// The table name set here is what RequestPrimaryKey passes to the provider to look up the
    /// physical table number.
    /// </summary>
    public OdbcAppointmentFactory(IFactoryProvider provider)
	  {
	    this.table = "appointment";
	    this.autonumber = false;
	    this.manualPrimaryKey = false;
	    this.provider = provider;
	  }

    /// <summary>
    /// The base setup runs first, then each named command is registered with the pool through a
    /// delegate that builds it from the initializer by name.
    /// </summary>
    protected override void InitializeCommands()
    {
      base.InitializeCommands();
      this.selectNewCommand = pool.RegisterCommand(delegate() { return this.initializer.GetCommand("SelectNew"); });
      // Only SelectNew, SelectNewTasks and SelectDateRange keep their text, because only those
      // three rewrite CommandText on every call.
      this.selectNewCommandCommandText = this.initializer.GetCommandText("SelectNew");
      this.selectGroupCommand = pool.RegisterCommand(delegate() { return this.initializer.GetCommand("SelectGroup"); });
      this.selectGroupIdsCommand = pool.RegisterCommand(delegate() { return this.initializer.GetCommand("SelectGroupIds"); });
      this.selectGroupExternalPersonsCommand = pool.RegisterCommand(delegate() { return this.initializer.GetCommand("SelectGroupExternalPersons"); });
      this.selectGroupPersonsCommand = pool.RegisterCommand(delegate() { return this.initializer.GetCommand("SelectGroupPersons"); });
      this.selectGroupResourcesCommand = pool.RegisterCommand(delegate() { return this.initializer.GetCommand("SelectGroupResources"); });
      this.selectNewTasksCommand = pool.RegisterCommand(delegate() { return this.initializer.GetCommand("SelectNewTasks"); });
      this.selectNewTasksCommandCommandText = this.initializer.GetCommandText("SelectNewTasks");
      this.selectDateRangeCommand = pool.RegisterCommand(delegate() { return this.initializer.GetCommand("SelectDateRange"); });
      this.selectDateRangeCommandCommandText = this.initializer.GetCommandText("SelectDateRange");
      this.updateSequenceCommand = pool.RegisterCommand(delegate() { return this.initializer.GetCommand("UpdateSequence"); });
      this.selectSequenceCommand = pool.RegisterCommand(delegate() { return this.initializer.GetCommand("SelectSequence"); });
      this.selectPhysicalTableIdCommand = pool.RegisterCommand(delegate() { return this.initializer.GetCommand("SelectPhysicalTableId"); });
    }

    /// <summary>
    /// Because this is an iterator, nothing runs until enumeration starts; the lease is held for
    /// the whole enumeration and released when the loop ends or the enumerator is disposed, so
    /// callers should finish or dispose it.
    /// </summary>
    public IEnumerable<AppointmentNewTuple>  SelectNew(Int32 beginDateRange, Int32 endDateRange, Int32 associateId, Boolean skipCompleted, string queryDefinition)
    {
      using (OdbcCommandLease lease = selectNewCommand.Acquire(pool))
        {
          // Parameters are bound by position, so these four values must stay in the order the
          // registered command text declares them.
          lease.Command.Parameters[0].Value = beginDateRange;
lease.Command.Parameters[1].Value = endDateRange;
lease.Command.Parameters[2].Value = associateId;
lease.Command.Parameters[3].Value = skipCompleted;
          // Every "@QUERY@" occurrence in the saved template is replaced with the caller's
          // fragment; for example, the fragment "AND x = 1" is inserted verbatim at each marker
          // before the command runs.
          lease.Command.CommandText = selectNewCommandCommandText.Replace("@QUERY@", queryDefinition);

          // Conversion runs after all values are set and before execution, so every parameter
          // bound above goes through it.
          TypeConvertParameters(lease.Command);
          // Rows are mapped to tuples one at a time as the caller pulls them, so the reader stays
          // open until enumeration ends.
          foreach (AppointmentNewTuple entity in ReadManyModel<AppointmentNewTuple>(lease.Command.ExecuteReader()))
          {
            yield return entity;
          }
        }
    }

    /// <summary>
    /// Same query as the pooled overload, but the command is leased on the connection context the
    /// caller supplies, so it runs on a connection the caller already holds.
    /// </summary>
    public IEnumerable<AppointmentNewTuple>  SelectNew(Int32 beginDateRange, Int32 endDateRange, Int32 associateId, Boolean skipCompleted, string queryDefinition, IConnectionContext connection)
    {
      using (OdbcCommandLease lease = selectNewCommand.Acquire(connection))
        {
          lease.Command.Parameters[0].Value = beginDateRange;
lease.Command.Parameters[1].Value = endDateRange;
lease.Command.Parameters[2].Value = associateId;
lease.Command.Parameters[3].Value = skipCompleted;
          lease.Command.CommandText = selectNewCommandCommandText.Replace("@QUERY@", queryDefinition);

          TypeConvertParameters(lease.Command);
          foreach (AppointmentNewTuple entity in ReadManyModel<AppointmentNewTuple>(lease.Command.ExecuteReader()))
          {
            yield return entity;
          }
        }
    }

    /// <summary>
    /// Returns full Appointment rows for the group identified by motherId, leased from the pool.
    /// </summary>
    public IEnumerable<Appointment>  SelectGroup(Int32 motherId)
    {
      using (OdbcCommandLease lease = selectGroupCommand.Acquire(pool))
        {
          lease.Command.Parameters[0].Value = motherId;

          TypeConvertParameters(lease.Command);
          foreach (Appointment entity in ReadManyModel<Appointment>(lease.Command.ExecuteReader()))
          {
            yield return entity;
          }
        }
    }

    /// <summary>
    /// Connection-scoped variant of SelectGroup; the single positional parameter is the motherId.
    /// </summary>
    public IEnumerable<Appointment>  SelectGroup(Int32 motherId, IConnectionContext connection)
    {
      using (OdbcCommandLease lease = selectGroupCommand.Acquire(connection))
        {
          lease.Command.Parameters[0].Value = motherId;

          TypeConvertParameters(lease.Command);
          foreach (Appointment entity in ReadManyModel<Appointment>(lease.Command.ExecuteReader()))
          {
            yield return entity;
          }
        }
    }

    /// <summary>
    /// Same group lookup as SelectGroup but mapped to AppointmentIdsTuple, using its own registered
    /// command.
    /// </summary>
    public IEnumerable<AppointmentIdsTuple>  SelectGroupIds(Int32 motherId)
    {
      using (OdbcCommandLease lease = selectGroupIdsCommand.Acquire(pool))
        {
          lease.Command.Parameters[0].Value = motherId;

          TypeConvertParameters(lease.Command);
          foreach (AppointmentIdsTuple entity in ReadManyModel<AppointmentIdsTuple>(lease.Command.ExecuteReader()))
          {
            yield return entity;
          }
        }
    }

    public IEnumerable<AppointmentIdsTuple>  SelectGroupIds(Int32 motherId, IConnectionContext connection)
    {
      using (OdbcCommandLease lease = selectGroupIdsCommand.Acquire(connection))
        {
          lease.Command.Parameters[0].Value = motherId;

          TypeConvertParameters(lease.Command);
          foreach (AppointmentIdsTuple entity in ReadManyModel<AppointmentIdsTuple>(lease.Command.ExecuteReader()))
          {
            yield return entity;
          }
        }
    }

    /// <summary>
    /// Group lookup that maps rows to AppointmentPersonTuple through the SelectGroupExternalPersons
    /// command.
    /// </summary>
    public IEnumerable<AppointmentPersonTuple>  SelectGroupExternalPersons(Int32 motherId)
    {
      using (OdbcCommandLease lease = selectGroupExternalPersonsCommand.Acquire(pool))
        {
          lease.Command.Parameters[0].Value = motherId;

          TypeConvertParameters(lease.Command);
          foreach (AppointmentPersonTuple entity in ReadManyModel<AppointmentPersonTuple>(lease.Command.ExecuteReader()))
          {
            yield return entity;
          }
        }
    }

    public IEnumerable<AppointmentPersonTuple>  SelectGroupExternalPersons(Int32 motherId, IConnectionContext connection)
    {
      using (OdbcCommandLease lease = selectGroupExternalPersonsCommand.Acquire(connection))
        {
          lease.Command.Parameters[0].Value = motherId;

          TypeConvertParameters(lease.Command);
          foreach (AppointmentPersonTuple entity in ReadManyModel<AppointmentPersonTuple>(lease.Command.ExecuteReader()))
          {
            yield return entity;
          }
        }
    }

    /// <summary>
    /// Uses the same tuple type as SelectGroupExternalPersons but runs the separate
    /// SelectGroupPersons command.
    /// </summary>
    public IEnumerable<AppointmentPersonTuple>  SelectGroupPersons(Int32 motherId)
    {
      using (OdbcCommandLease lease = selectGroupPersonsCommand.Acquire(pool))
        {
          lease.Command.Parameters[0].Value = motherId;

          TypeConvertParameters(lease.Command);
          foreach (AppointmentPersonTuple entity in ReadManyModel<AppointmentPersonTuple>(lease.Command.ExecuteReader()))
          {
            yield return entity;
          }
        }
    }

    public IEnumerable<AppointmentPersonTuple>  SelectGroupPersons(Int32 motherId, IConnectionContext connection)
    {
      using (OdbcCommandLease lease = selectGroupPersonsCommand.Acquire(connection))
        {
          lease.Command.Parameters[0].Value = motherId;

          TypeConvertParameters(lease.Command);
          foreach (AppointmentPersonTuple entity in ReadManyModel<AppointmentPersonTuple>(lease.Command.ExecuteReader()))
          {
            yield return entity;
          }
        }
    }

    /// <summary>
    /// Group lookup that maps rows to AppointmentResourceTuple.
    /// </summary>
    public IEnumerable<AppointmentResourceTuple>  SelectGroupResources(Int32 motherId)
    {
      using (OdbcCommandLease lease = selectGroupResourcesCommand.Acquire(pool))
        {
          lease.Command.Parameters[0].Value = motherId;

          TypeConvertParameters(lease.Command);
          foreach (AppointmentResourceTuple entity in ReadManyModel<AppointmentResourceTuple>(lease.Command.ExecuteReader()))
          {
            yield return entity;
          }
        }
    }

    public IEnumerable<AppointmentResourceTuple>  SelectGroupResources(Int32 motherId, IConnectionContext connection)
    {
      using (OdbcCommandLease lease = selectGroupResourcesCommand.Acquire(connection))
        {
          lease.Command.Parameters[0].Value = motherId;

          TypeConvertParameters(lease.Command);
          foreach (AppointmentResourceTuple entity in ReadManyModel<AppointmentResourceTuple>(lease.Command.ExecuteReader()))
          {
            yield return entity;
          }
        }
    }

    /// <summary>
    /// Binds parameters and splices the fragment exactly as SelectNew does, but starts from the
    /// SelectNewTasks template and yields AppointmentNewTasksTuple rows.
    /// </summary>
    public IEnumerable<AppointmentNewTasksTuple>  SelectNewTasks(Int32 beginDateRange, Int32 endDateRange, Int32 associateId, Boolean skipCompleted, string queryDefinition)
    {
      using (OdbcCommandLease lease = selectNewTasksCommand.Acquire(pool))
        {
          lease.Command.Parameters[0].Value = beginDateRange;
lease.Command.Parameters[1].Value = endDateRange;
lease.Command.Parameters[2].Value = associateId;
lease.Command.Parameters[3].Value = skipCompleted;
          lease.Command.CommandText = selectNewTasksCommandCommandText.Replace("@QUERY@", queryDefinition);

          TypeConvertParameters(lease.Command);
          foreach (AppointmentNewTasksTuple entity in ReadManyModel<AppointmentNewTasksTuple>(lease.Command.ExecuteReader()))
          {
            yield return entity;
          }
        }
    }

    public IEnumerable<AppointmentNewTasksTuple>  SelectNewTasks(Int32 beginDateRange, Int32 endDateRange, Int32 associateId, Boolean skipCompleted, string queryDefinition, IConnectionContext connection)
    {
      using (OdbcCommandLease lease = selectNewTasksCommand.Acquire(connection))
        {
          lease.Command.Parameters[0].Value = beginDateRange;
lease.Command.Parameters[1].Value = endDateRange;
lease.Command.Parameters[2].Value = associateId;
lease.Command.Parameters[3].Value = skipCompleted;
          lease.Command.CommandText = selectNewTasksCommandCommandText.Replace("@QUERY@", queryDefinition);

          TypeConvertParameters(lease.Command);
          foreach (AppointmentNewTasksTuple entity in ReadManyModel<AppointmentNewTasksTuple>(lease.Command.ExecuteReader()))
          {
            yield return entity;
          }
        }
    }

    /// <summary>
    /// Binds parameters and splices the fragment exactly as SelectNew does, but starts from the
    /// SelectDateRange template and yields full Appointment rows.
    /// </summary>
    public IEnumerable<Appointment>  SelectDateRange(Int32 beginDateRange, Int32 endDateRange, Int32 associateId, Boolean skipCompleted, string queryDefinition)
    {
      using (OdbcCommandLease lease = selectDateRangeCommand.Acquire(pool))
        {
          lease.Command.Parameters[0].Value = beginDateRange;
lease.Command.Parameters[1].Value = endDateRange;
lease.Command.Parameters[2].Value = associateId;
lease.Command.Parameters[3].Value = skipCompleted;
          lease.Command.CommandText = selectDateRangeCommandCommandText.Replace("@QUERY@", queryDefinition);

          TypeConvertParameters(lease.Command);
          foreach (Appointment entity in ReadManyModel<Appointment>(lease.Command.ExecuteReader()))
          {
            yield return entity;
          }
        }
    }

    public IEnumerable<Appointment>  SelectDateRange(Int32 beginDateRange, Int32 endDateRange, Int32 associateId, Boolean skipCompleted, string queryDefinition, IConnectionContext connection)
    {
      using (OdbcCommandLease lease = selectDateRangeCommand.Acquire(connection))
        {
          lease.Command.Parameters[0].Value = beginDateRange;
lease.Command.Parameters[1].Value = endDateRange;
lease.Command.Parameters[2].Value = associateId;
lease.Command.Parameters[3].Value = skipCompleted;
          lease.Command.CommandText = selectDateRangeCommandCommandText.Replace("@QUERY@", queryDefinition);

          TypeConvertParameters(lease.Command);
          foreach (Appointment entity in ReadManyModel<Appointment>(lease.Command.ExecuteReader()))
          {
            yield return entity;
          }
        }
    }

    /// <summary>
    /// Produces a one-element key array holding the sequence value read after incrementing, or null
    /// when the table number cannot be resolved or any step throws.
    /// </summary>
    public override object[] RequestPrimaryKey(IConnectionContext connection)
    {
      // First call example: physicalTableId is 0, so the provider is asked; if it returns 7, the 7
      // is cached and later calls skip the lookup.
      if (this.physicalTableId == 0)
        this.physicalTableId = provider.GetTableNumber(connection, this.table);
      // If the provider also returns 0 there is no table to key the sequence on, so null is
      // returned and the next call asks again.
      if (this.physicalTableId == 0)
        return null;

      OdbcCommandLease updLease = null;
      OdbcCommandLease selLease = null;
      OdbcTransaction tran = null;
      try
      {
        // Both leases come from the caller's connection context so that the update and the read
        // can share the transaction begun below.
        updLease = updateSequenceCommand.Acquire(connection);
        selLease = selectSequenceCommand.Acquire(connection);
        // The transaction is begun on the update lease's connection and attached to both commands,
        // so the read sees this call's increment.
        tran = updLease.Context.Connection.BeginTransaction();
        updLease.Command.Transaction = tran;
        // The table number is written into the placeholder as text, for example "@__tableId__@"
        // becomes "7".
        updLease.Command.CommandText = updLease.Command.CommandText.Replace("@__tableId__@", this.physicalTableId.ToString());
        selLease.Command.Transaction = tran;
        selLease.Command.CommandText = selLease.Command.CommandText.Replace("@__tableId__@", this.physicalTableId.ToString());
        // The update must run before the scalar read so that the value returned is the newly
        // incremented one.
        updLease.Command.ExecuteNonQuery();
        object key = selLease.Command.ExecuteScalar();
        tran.Commit();
        return new object[] { key };
      }
      catch
      {
        // Any failure, including a null from the provider call path or a database error, is
        // reported to the caller only as a null key.
        return null;
      }
      finally
      {
        // Disposal runs on success and on failure alike, transaction first and then both leases;
        // each one is checked for null because acquisition may have stopped partway.
        if (tran != null)
          tran.Dispose();
        if (updLease != null)
          updLease.Dispose();
        if (selLease != null)
          selLease.Dispose();
      }
    }

  }
  #endregion
}
