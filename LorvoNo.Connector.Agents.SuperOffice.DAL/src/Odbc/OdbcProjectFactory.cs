/*
 * Lists project name tuples, fetches one by id, and allocates new project primary keys. Key
 * allocation resolves the table's number once through the provider and caches it in
 * physicalTableId. It then runs a sequence update and a select in one ODBC transaction, with that
 * number written into each command's text. InitializeCommands must run before any method, because
 * it assigns every command field. The list queries are lazy iterators, while the single-project
 * lookups run at once and follow the same pattern of private method plus two overloads.
 */
namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Odbc
{
    using LorvoNo.Connector.Agents.SuperOffice.DAL.Business;
    using LorvoNo.Connector.Agents.SuperOffice.DAL.Factories;
    using CalbeNia.DAL;
    using CalbeNia.DAL.Interface;
    using CalbeNia.DAL.Odbc;
    using System;
    using System.Collections.Generic;

    public class OdbcProjectFactory : OdbcFactory<Project>, IProjectFactory, IFactory<Project>, IFactory
    {
        private IFactoryProvider provider;

        protected OdbcCommandContext selectProjectsCommand;

        protected OdbcCommandContext selectProjectCommand;

        protected OdbcCommandContext updateSequenceCommand;
                
        protected OdbcCommandContext selectSequenceCommand;

        protected OdbcCommandContext selectPhysicalTableIdCommand;

        /// <summary>
        /// Zero means unresolved. A zero answer from the provider is not cached as resolved, so the
        /// next request asks again.
        /// </summary>
        protected int physicalTableId;

        #region Constructors

        public OdbcProjectFactory(IFactoryProvider provider) :
            base()
        {
            this.table = "project";
            this.autonumber = false;
            this.manualPrimaryKey = false;

            this.provider = provider;
        }
        
        #endregion
        
        #region Methods

        protected override void InitializeCommands()
        {
            base.InitializeCommands();

            selectProjectsCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectProjects"));

            selectProjectCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectProject"));
            
            updateSequenceCommand = pool.RegisterCommand(() => initializer.GetCommand("UpdateSequence"));
            
            selectSequenceCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectSequence"));

            selectPhysicalTableIdCommand = pool.RegisterCommand(() => initializer.GetCommand("SelectPhysicalTableId"));
        }

        /// <summary>
        /// The command takes no parameters, but the parameters still go through
        /// TypeConvertParameters. Execution is deferred until enumeration, and the pool lease is
        /// held until the sequence is finished or disposed.
        /// </summary>
        public IEnumerable<ProjectNameTuple> SelectProjects()
        {
            using (OdbcCommandLease lease = selectProjectsCommand.Acquire(pool))
            {
                TypeConvertParameters(lease.Command);

                foreach (ProjectNameTuple entry in ReadManyModel<ProjectNameTuple>(lease.Command.ExecuteReader()))
                {
                    yield return entry;
                }
            }
        }

        /// <summary>
        /// The query runs lazily on the caller's connection, so that connection must stay open
        /// until enumeration ends.
        /// </summary>
        public IEnumerable<ProjectNameTuple> SelectProjects(IConnectionContext connection)
        {
            using (OdbcCommandLease lease = selectProjectsCommand.Acquire(connection))
            {
                TypeConvertParameters(lease.Command);

                foreach (ProjectNameTuple entry in ReadManyModel<ProjectNameTuple>(lease.Command.ExecuteReader()))
                {
                    yield return entry;
                }
            }
        }

        /// <summary>
        /// projectId binds to the first parameter, and ReadOneModel turns the result into a single
        /// ProjectNameTuple.
        /// </summary>
        private ProjectNameTuple SelectProject(int projectId, IConnectionContext connection, bool releaseConnection)
        {
            using (OdbcCommandLease lease = selectProjectCommand.Acquire(connection, releaseConnection))
            {
                lease.Command.Parameters[0].Value = projectId;
                TypeConvertParameters(lease.Command);

                return ReadOneModel<ProjectNameTuple>(lease.Command.ExecuteReader());
            }
        }

        public ProjectNameTuple SelectProject(int projectId, IConnectionContext connection)
        {
            // Passes false because the caller owns and supplies the connection.
            return SelectProject(projectId, connection, false);
        }

        public ProjectNameTuple SelectProject(int projectId)
        {
            // Takes a shared pool connection and passes true, in contrast with the overload above.
            return SelectProject(projectId, pool.AcquireShared(), true);
        }

        /// <summary>
        /// Returns a one-element array with the sequence value, or null when the table number is
        /// zero or any step fails.
        /// </summary>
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

            OdbcCommandLease updateLease = null;
            OdbcCommandLease selectLease = null;
            System.Data.Odbc.OdbcTransaction transaction = null;

            try
            {
                updateLease = updateSequenceCommand.Acquire(connection);
                selectLease = selectSequenceCommand.Acquire(connection);

                // Opening the transaction on the update lease's connection and assigning it to
                // both commands makes the increment and the read one atomic unit.
                transaction
                    = updateLease.Context.Connection.BeginTransaction();

                updateLease.Command.Transaction = transaction;
                // The table number replaces the @__tableId__@ token as plain text; for example, 7
                // turns the token into 7.
                updateLease.Command.CommandText
                    = updateLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());
                selectLease.Command.Transaction = transaction;
                selectLease.Command.CommandText
                    = selectLease.Command.CommandText.Replace("@__tableId__@", physicalTableId.ToString());

                // The update must run before the select, so the value returned is the one this
                // call reserved.
                updateLease.Command.ExecuteNonQuery();
                object result = selectLease.Command.ExecuteScalar();

                transaction.Commit();

                return new object[] { result };
            }
            catch
            {
                // Any rollback failure is swallowed, so the only outcome the caller sees is null.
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
                // This cleanup always runs and skips any object that was never created because an
                // earlier step threw.
                if (transaction != null)
                {
                    transaction.Dispose();
                }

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
        
        #endregion
    }
}
