using System;
using System.Collections.Generic;
using CalbeNia.DAL.Interface;
using CalbeNia.DAL.DataDictionary;

namespace CalbeNia.DAL.Odbc
{
    /// <summary>
    /// Odbc factory class with connection pooling support
    /// </summary>
    /// <typeparam name="TBusiness">Business model</typeparam>
    /// <remarks>
    /// Derives from OdbcFactoryReader to get basic data reading features, then 
    /// adds various commands that manage connection context pools.
    /// </remarks>
    public abstract class OdbcFactory<TBusiness> :
        OdbcFactoryReader, IOdbcFactory,
        IFactory<TBusiness>
        where TBusiness : ITransferObject, new()
    {
        #region Protected Fields
        
        /// <summary>
        /// Table name
        /// </summary>
        protected string table;
        
        /// <summary>
        /// Factory has autonumber primary key (set by initializer)
        /// </summary>
        protected bool autonumber;
        
        /// <summary>
        /// Factory has manual primary key (explicit, set by initializer)
        /// </summary>
        protected bool manualPrimaryKey;
        
        /// <summary>
        /// Select-all command registered context
        /// </summary>
        protected OdbcCommandContext selectCommand;
        
        /// <summary>
        /// Select-one command registered context
        /// </summary>
        protected OdbcCommandContext selectOneCommand;
        
        /// <summary>
        /// Update command registered context
        /// </summary>
        protected OdbcCommandContext updateCommand;
        
        /// <summary>
        /// Delete command registered context
        /// </summary>
        protected OdbcCommandContext deleteCommand;
        
        /// <summary>
        /// Insert command registered context
        /// </summary>
        protected OdbcCommandContext insertCommand;

        /// <summary>
        /// Connection pool reference (initialized from settings)
        /// </summary>
        protected OdbcConnectionPool pool;

        /// <summary>
        /// Command initializer reference
        /// </summary>
        protected OdbcFactoryInitializer initializer;

        /// <summary>
        /// Identity resolver reference
        /// </summary>
        protected OdbcIdentityResolver identityResolver;
        
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public OdbcFactory()
        {
            // nothing to do
        } 

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the table.
        /// </summary>
        /// <value></value>
        public string Table
        {
            get { return table; }
        }

        /// <summary>
        /// Gets the business item type.
        /// </summary>
        /// <value></value>
        public Type EntityType
        {
            get { return typeof(TBusiness); }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Factory initializer
        /// </summary>
        /// <param name="settings">The settings.</param>
        void IOdbcFactory.InitializeFactory(OdbcFactorySettings settings)
        {
            // The pool must still accept registrations at this point, since InitializeCommands
            // runs before any acquisition on it.
            pool = settings.Pool;

            identityResolver = new OdbcIdentityResolver(pool);

            // Throws when the catalog has no table with the factory's name. The subclass must set
            // the table name before initialisation.
            initializer = new OdbcFactoryInitializer(settings.Catalog.GetTable(table), settings);

            typeConverter = settings.TypeConverter;
            queryParameterTransform = settings.TransformQueryParameter;

            // Registration happens last so that the initializer captured by the creator lambdas is
            // already set.
            InitializeCommands();
        }

        /// <summary>
        /// Commands registrator
        /// </summary>
        protected virtual void InitializeCommands()
        {
            // The lambdas read the initializer field when a command is first used on each
            // connection, not at registration time.
            selectCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectAll"); });

            selectOneCommand = pool.RegisterCommand(() => { return initializer.GetCommand("SelectOne"); });

            updateCommand = pool.RegisterCommand(() => { return initializer.GetCommand("Update"); });
            
            deleteCommand = pool.RegisterCommand(() => { return initializer.GetCommand("Delete"); });

            insertCommand = pool.RegisterCommand(() => { return initializer.GetCommand("Insert"); });
        }

      
        /// <summary>
        /// Reads the one model.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        protected virtual TBusiness ReadOneModel(OdbcDataReaderEx reader)
        {
            return ReadOneModel<TBusiness>(reader);
        }

        /// <summary>
        /// Reads the many model.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        protected virtual IEnumerable<TBusiness> ReadManyModel(OdbcDataReaderEx reader)
        {
            foreach (TBusiness model in ReadManyModel<TBusiness>(reader))
                yield return model;
        } 
        #endregion

        #region Public Methods

        #region Select

        /// <summary>
        /// Selects all.
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerable<TBusiness> SelectAll()
        {
            // The lease stays open until enumeration finishes or the enumerator is disposed. A
            // partly enumerated result that is never disposed keeps the connection busy.
            using (OdbcCommandLease lease = selectCommand.Acquire(pool))
            {
                // The reader is not disposed here. ExecuteReader can also return null after failed
                // retries.
                foreach (TBusiness model in ReadManyModel<TBusiness>(lease.Command.ExecuteReader()))
                    yield return model;
            }
        }

        /// <summary>
        /// Selects all.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns></returns>
        public virtual IEnumerable<TBusiness> SelectAll(IConnectionContext connection)
        {
            using (OdbcCommandLease lease = selectCommand.Acquire(connection, false))
            {
                foreach (TBusiness model in ReadManyModel<TBusiness>(lease.Command.ExecuteReader()))
                    yield return model;
            }
        }

        /// <summary>
        /// Selects the one.
        /// </summary>
        /// <param name="primaryKey">The primary key.</param>
        /// <param name="connection">The connection.</param>
        /// <param name="releaseConnection">if set to <c>true</c> the connection will be released after the execution.</param>
        /// <returns></returns>
        public virtual TBusiness SelectOne(int primaryKey, IConnectionContext connection, bool releaseConnection)
        {
            using (OdbcCommandLease lease = selectOneCommand.Acquire(connection, releaseConnection))
            {
                // Assumes the first parameter of SelectOne is the key, and assigns it without the
                // parameter transform.
                lease.Command.Parameters[0].Value = primaryKey;

                // ReadOneModel returns default(TBusiness) when no row matches.
                return ReadOneModel<TBusiness>(lease.Command.ExecuteReader());
            }
        }

        /// <summary>
        /// Selects the one.
        /// </summary>
        /// <param name="primaryKey">The primary key.</param>
        /// <param name="connection">The connection.</param>
        /// <returns></returns>
        public virtual TBusiness SelectOne(int primaryKey, IConnectionContext connection)
        {
            return SelectOne(primaryKey, connection, false);
        }

        /// <summary>
        /// Selects the one.
        /// </summary>
        /// <param name="primaryKey">The primary key.</param>
        /// <returns></returns>
        public virtual TBusiness SelectOne(int primaryKey)
        {
            // Passes true so that the lease releases the shared reference when it ends.
            return SelectOne(primaryKey, pool.AcquireShared(System.Threading.Timeout.Infinite), true);
        } 
        #endregion

        #region Delete

        /// <summary>
        /// Deletes the specified primary key.
        /// </summary>
        /// <param name="primaryKey">The primary key.</param>
        /// <param name="connection">The connection.</param>
        /// <param name="releaseConnection">if set to <c>true</c> the connection will be released after the execution.</param>
        /// <returns></returns>
        public virtual bool Delete(int primaryKey, IConnectionContext connection, bool releaseConnection)
        {
            using (OdbcCommandLease lease = deleteCommand.Acquire(connection, releaseConnection))
            {
                lease.Command.Parameters[0].Value = primaryKey;

                return lease.Command.ExecuteNonQuery() > 0;
            }
        }

        /// <summary>
        /// Deletes the specified primary key.
        /// </summary>
        /// <param name="primaryKey">The primary key.</param>
        /// <param name="connection">The connection.</param>
        /// <returns></returns>
        public virtual bool Delete(int primaryKey, IConnectionContext connection)
        {
            return Delete(primaryKey, connection, false);
        }

        /// <summary>
        /// Deletes the specified primary key.
        /// </summary>
        /// <param name="primaryKey">The primary key.</param>
        /// <returns></returns>
        public virtual bool Delete(int primaryKey)
        {
            // Passes true so that the lease releases the shared reference when it ends.
            return Delete(primaryKey, pool.AcquireShared(System.Threading.Timeout.Infinite), true);
        } 
        #endregion

        #region Update

        /// <summary>
        /// Updates the parameters.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="values">The values.</param>
        /// <returns></returns>
        protected virtual int UpdateParameters(OdbcCommandEx command, object[] values)
        {
            return UpdateParameters(command, values, 0, values.Length);
        }


        /// <summary>
        /// Updates the parameters.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="values">The values.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        protected virtual int UpdateParameters(OdbcCommandEx command, object[] values, int index)
        {
            return UpdateParameters(command, values, index, values.Length - index);
        }

        /// <summary>
        /// Updates the parameters.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="values">The values.</param>
        /// <param name="index">The index.</param>
        /// <param name="count">The count.</param>
        /// <returns></returns>
        protected virtual int UpdateParameters(OdbcCommandEx command, object[] values, int index, int count)
        {
            int parameterIndex = 0;
            for (int i = 0; i < count; i++)
            {
                // Parameter flags are indexed by position in the query, while OdbcParameters are
                // added only for enabled parameters. Excluded ones are skipped without using up a
                // parameter slot.
                if (!command.ParametersEnabled[i])
                    continue;

                object value = values[index + i];

                if (queryParameterTransform != null)
                    queryParameterTransform(command.ParameterColumns[i], ref value);

                command.Parameters[parameterIndex++].Value = value;
            }
            
            // The return value is the number of parameters filled, which is also the position of
            // the next free parameter.
            return parameterIndex;
        }

        /// <summary>
        /// Type-converts the parameters.
        /// </summary>
        /// <param name="command">The command.</param>
        protected virtual void TypeConvertParameters(OdbcCommandEx command)
        {
            if (queryParameterTransform == null)
                return;

            // ParameterColumns holds every query parameter while Parameters holds only the enabled
            // ones, so the two line up only when nothing is excluded.
            for (int index = 0; index < command.Parameters.Count; index++)
            {
                object value = command.Parameters[index].Value;
                queryParameterTransform(command.ParameterColumns[index], ref value);
                command.Parameters[index].Value = value;
            }
        }

        /// <summary>
        /// Sets the primary key.
        /// </summary>
        /// <param name="transferObject">The transfer object.</param>
        /// <param name="values">The values.</param>
        protected virtual void SetPrimaryKey(TBusiness transferObject, object[] values)
        {
            ((IPrimaryKeyAccessor)transferObject).GetID().SetValues(typeConverter, values);
        }

        /// <summary>
        /// Updates the specified transfer object.
        /// </summary>
        /// <param name="transferObject">The transfer object.</param>
        /// <param name="connection">The connection.</param>
        /// <param name="releaseConnection">if set to <c>true</c> the connection will be released after the execution.</param>
        /// <returns></returns>
        public virtual bool Update(TBusiness transferObject, IConnectionContext connection, bool releaseConnection)
        {
            using (OdbcCommandLease lease = updateCommand.Acquire(connection, releaseConnection))
            {
                // values[0] is taken as the primary key. The other values are bound first, in
                // order, as the SET list.
                object[] values = GetValues<TBusiness>(transferObject);
                int index = UpdateParameters(lease.Command, values, 1);
                // The key goes into the parameter right after the SET values, to match a trailing
                // WHERE key placeholder. For example, with 4 enabled columns it is Parameters[4].
                lease.Command.Parameters[index].Value = values[0];
                return lease.Command.ExecuteNonQuery() > 0;
            }
        }

        /// <summary>
        /// Updates the specified transfer object.
        /// </summary>
        /// <param name="transferObject">The transfer object.</param>
        /// <param name="connection">The connection.</param>
        /// <returns></returns>
        public virtual bool Update(TBusiness transferObject, IConnectionContext connection)
        {
            return Update(transferObject, connection, false);
        }

        /// <summary>
        /// Updates the specified transfer object.
        /// </summary>
        /// <param name="transferObject">The transfer object.</param>
        /// <returns></returns>
        public virtual bool Update(TBusiness transferObject)
        {
            return Update(transferObject, pool.AcquireShared(System.Threading.Timeout.Infinite), true);
        }
        #endregion

        #region Insert


        /// <summary>
        /// Inserts the specified transfer object.
        /// </summary>
        /// <param name="transferObject">The transfer object.</param>
        /// <param name="connection">The connection.</param>
        /// <param name="releaseConnection">if set to <c>true</c> the connection will be released after the execution.</param>
        /// <returns></returns>
        public virtual bool Insert(TBusiness transferObject, IConnectionContext connection, bool releaseConnection)
        {
            using (OdbcCommandLease lease = insertCommand.Acquire(connection, releaseConnection))
            {
                // A manual key binds every value, key included, exactly as held by the object.
                if (manualPrimaryKey)
                {
                    UpdateParameters(lease.Command, GetValues<TBusiness>(transferObject));
                    return lease.Command.ExecuteNonQuery() > 0;
                }

                if (autonumber)
                {
                    object[] values = GetValues<TBusiness>(transferObject);
                    // The autonumber key column is skipped, so binding starts at values[1].
                    UpdateParameters(lease.Command, values, 1);

                    if (lease.Command.ExecuteNonQuery() > 0)
                    {
                        // Reads the generated identity on the given connection. The cast expects a
                        // boxed int.
                        values[0] = (int)identityResolver.Resolve(connection);
                        SetValues<TBusiness>(transferObject, values);
                        return true;
                    }

                    return false;
                }

                object[] newPrimaryKey = null;
                // Up to 5 attempts to obtain a key. A null from RequestPrimaryKey means the caller
                // may try again.
                for (int i = 0; i < 5; i++)
                {
                    newPrimaryKey = RequestPrimaryKey(connection);
                    if (newPrimaryKey != null)
                        break;
                }

                if (newPrimaryKey == null)
                    return false;

                // The key is written into the object before binding, so the generated key is
                // inserted.
                SetPrimaryKey(transferObject, newPrimaryKey);
                UpdateParameters(lease.Command, GetValues<TBusiness>(transferObject));
                return lease.Command.ExecuteNonQuery() > 0;
            }
        }

        /// <summary>
        /// Inserts the specified transfer object.
        /// </summary>
        /// <param name="transferObject">The transfer object.</param>
        /// <param name="connection">The connection.</param>
        /// <returns></returns>
        public virtual bool Insert(TBusiness transferObject, IConnectionContext connection)
        {
            return Insert(transferObject, connection, false);
        }

        /// <summary>
        /// Inserts the specified transfer object.
        /// </summary>
        /// <param name="transferObject">The transfer object.</param>
        /// <returns></returns>
        public virtual bool Insert(TBusiness transferObject)
        {
            return Insert(transferObject, pool.AcquireShared(System.Threading.Timeout.Infinite), true);
        }
        
        /// <summary>
        /// Requests the primary key.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns></returns>
        /// <remarks>
        /// Must be overridden when initialized with explicit primary key
        /// </remarks>
        public virtual object[] RequestPrimaryKey(IConnectionContext connection)
        {
            object[] result = new object[1];
            // The default key is always 0.
            result[0] = 0;
            return result;
        }

        #endregion

        #endregion
    }
}
