/*
 * Reads associate and resource rows over ODBC and hands out new primary keys for the associate
 * table. Commands are registered by name in InitializeCommands. Each Select comes as a pair,
 * leased either from the pool or from a connection context the caller passes in, and streams
 * mapped rows lazily. RequestPrimaryKey caches the physical table number from the provider, then
 * increments and reads a sequence in one transaction, rolling back on failure.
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
  /// <summary>
  /// ODBC-backed factory for Associate rows, built on the same lease, parameter and sequence
  /// pattern as the appointment factory.
  /// </summary>
  public class OdbcAssociateFactory : OdbcFactory<Associate>, IAssociateFactory
  {
    private IFactoryProvider provider;
    protected OdbcCommandContext selectAssociatesCommand;
    protected OdbcCommandContext selectResourcesCommand;
    protected OdbcCommandContext updateSequenceCommand;
    protected OdbcCommandContext selectSequenceCommand;
    protected OdbcCommandContext selectPhysicalTableIdCommand;
    /// <summary>
    /// Zero means unresolved; RequestPrimaryKey fills it from the provider and keeps it once it is
    /// non-zero.
    /// </summary>
    protected Int32 physicalTableId;

    public OdbcAssociateFactory(IFactoryProvider provider)
	  {
	    this.table = "associate";
	    this.autonumber = false;
	    this.manualPrimaryKey = false;
	    this.provider = provider;
	  }

    protected override void InitializeCommands()
    {
      base.InitializeCommands();
      this.selectAssociatesCommand = pool.RegisterCommand(delegate() { return this.initializer.GetCommand("SelectAssociates"); });
      this.selectResourcesCommand = pool.RegisterCommand(delegate() { return this.initializer.GetCommand("SelectResources"); });
      this.updateSequenceCommand = pool.RegisterCommand(delegate() { return this.initializer.GetCommand("UpdateSequence"); });
      this.selectSequenceCommand = pool.RegisterCommand(delegate() { return this.initializer.GetCommand("SelectSequence"); });
      this.selectPhysicalTableIdCommand = pool.RegisterCommand(delegate() { return this.initializer.GetCommand("SelectPhysicalTableId"); });
    }

    /// <summary>
    /// Iterator: the lease is taken when enumeration begins and released when it ends or is
    /// disposed.
    /// </summary>
    public IEnumerable<AssociatePersonTuple>  SelectAssociates(Boolean selectAssociate, Int32 associateId)
    {
      using (OdbcCommandLease lease = selectAssociatesCommand.Acquire(pool))
        {
          // Positional binding, so selectAssociate must stay first and associateId second to match
          // the command text.
          lease.Command.Parameters[0].Value = selectAssociate;
lease.Command.Parameters[1].Value = associateId;

          TypeConvertParameters(lease.Command);
          foreach (AssociatePersonTuple entity in ReadManyModel<AssociatePersonTuple>(lease.Command.ExecuteReader()))
          {
            yield return entity;
          }
        }
    }

    public IEnumerable<AssociatePersonTuple>  SelectAssociates(Boolean selectAssociate, Int32 associateId, IConnectionContext connection)
    {
      using (OdbcCommandLease lease = selectAssociatesCommand.Acquire(connection))
        {
          lease.Command.Parameters[0].Value = selectAssociate;
lease.Command.Parameters[1].Value = associateId;

          TypeConvertParameters(lease.Command);
          foreach (AssociatePersonTuple entity in ReadManyModel<AssociatePersonTuple>(lease.Command.ExecuteReader()))
          {
            yield return entity;
          }
        }
    }

    /// <summary>
    /// Same two parameters as SelectAssociates, but this runs the SelectResources command and maps
    /// rows to full Associate entities.
    /// </summary>
    public IEnumerable<Associate>  SelectResources(Boolean selectAssociate, Int32 associateId)
    {
      using (OdbcCommandLease lease = selectResourcesCommand.Acquire(pool))
        {
          lease.Command.Parameters[0].Value = selectAssociate;
lease.Command.Parameters[1].Value = associateId;

          TypeConvertParameters(lease.Command);
          foreach (Associate entity in ReadManyModel<Associate>(lease.Command.ExecuteReader()))
          {
            yield return entity;
          }
        }
    }

    public IEnumerable<Associate>  SelectResources(Boolean selectAssociate, Int32 associateId, IConnectionContext connection)
    {
      using (OdbcCommandLease lease = selectResourcesCommand.Acquire(connection))
        {
          lease.Command.Parameters[0].Value = selectAssociate;
lease.Command.Parameters[1].Value = associateId;

          TypeConvertParameters(lease.Command);
          foreach (Associate entity in ReadManyModel<Associate>(lease.Command.ExecuteReader()))
          {
            yield return entity;
          }
        }
    }

    /// <summary>
    /// Returns the incremented sequence value as a one-element key, or null when no table number is
    /// known or any step fails.
    /// </summary>
    public override object[] RequestPrimaryKey(IConnectionContext connection)
    {
      if (this.physicalTableId == 0)
        this.physicalTableId = provider.GetTableNumber(connection, this.table);
      if (this.physicalTableId == 0)
        return null;

      OdbcCommandLease updLease = null;
      OdbcCommandLease selLease = null;
      OdbcTransaction tran = null;
      try
      {
        updLease = updateSequenceCommand.Acquire(connection);
        selLease = selectSequenceCommand.Acquire(connection);
        // Both commands join one transaction on the update lease's connection, so the scalar read
        // returns the value this call just incremented.
        tran = updLease.Context.Connection.BeginTransaction();
        updLease.Command.Transaction = tran;
        updLease.Command.CommandText = updLease.Command.CommandText.Replace("@__tableId__@", this.physicalTableId.ToString());
        selLease.Command.Transaction = tran;
        selLease.Command.CommandText = selLease.Command.CommandText.Replace("@__tableId__@", this.physicalTableId.ToString());
        updLease.Command.ExecuteNonQuery();
        object key = selLease.Command.ExecuteScalar();
        tran.Commit();
        return new object[] { key };
      }
      catch
      {
        // On failure the transaction is rolled back before null is returned, and an error thrown
        // by the rollback itself is swallowed so it cannot replace the null result.
        try { if (tran != null) tran.Rollback(); } catch { }
        return null;
      }
      finally
      {
        // Disposal runs on both paths; each object is null-checked because an exception may have
        // stopped acquisition partway.
        if (tran != null)
          tran.Dispose();
        if (updLease != null)
          updLease.Dispose();
        if (selLease != null)
          selLease.Dispose();
      }
    }

  }
}
