using System;
using System.Collections.Generic;

namespace CalbeNia.DAL.Interface
{
    /// <summary>
    /// A row that a factory reads and writes as one array of column values, in column order.
    /// </summary>
    public interface ITransferObject
    {
        object[] GetObject();
        void SetObject(IFactoryTypeConverter typeConverter, object[] values);
    }

    /// <summary>
    /// Gives access to the primary key of a transfer object.
    /// </summary>
    public interface IPrimaryKeyAccessor
    {
        PrimaryKey GetID();
        void SetID(PrimaryKey key);
    }

    /// <summary>
    /// Converts values between the database and the transfer objects.
    /// </summary>
    public interface IFactoryTypeConverter
    {
        object ConvertSetValue(object value, Type type);
        void ConvertSetValues(object[] values);
        void ConvertGetValues(object[] values);
    }

    /// <summary>
    /// A connection taken from a pool.
    /// </summary>
    public interface IConnectionContext
    {
    }

    /// <summary>
    /// A pool of connections.
    /// </summary>
    public interface IConnectionPool
    {
        IConnectionContext AcquireShared(int timeoutInMilliseconds);
        IConnectionContext AcquireShared();
        IConnectionContext AcquireExclusive();
    }

    /// <summary>
    /// What every factory provider offers, whatever tables it serves.
    /// </summary>
    public interface IFactoryProviderCommon
    {
        IConnectionPool ConnectionPool { get; }
        int GetTableNumber(IConnectionContext connection, string table);
    }

    /// <summary>
    /// A factory of one table.
    /// </summary>
    public interface IFactory
    {
        string Table { get; }
        Type EntityType { get; }
    }

    /// <summary>
    /// The common operations of the factory of one table.
    /// </summary>
    public interface IFactory<T> : IFactory
    {
        IEnumerable<T> SelectAll();
        IEnumerable<T> SelectAll(IConnectionContext connection);
        T SelectOne(int primaryKey);
        T SelectOne(int primaryKey, IConnectionContext connection);
        T SelectOne(int primaryKey, IConnectionContext connection, bool releaseConnection);
        bool Insert(T transferObject);
        bool Insert(T transferObject, IConnectionContext connection);
        bool Insert(T transferObject, IConnectionContext connection, bool releaseConnection);
        bool Update(T transferObject);
        bool Update(T transferObject, IConnectionContext connection);
        bool Update(T transferObject, IConnectionContext connection, bool releaseConnection);
        bool Delete(int primaryKey);
        bool Delete(int primaryKey, IConnectionContext connection);
        bool Delete(int primaryKey, IConnectionContext connection, bool releaseConnection);
        object[] RequestPrimaryKey(IConnectionContext connection);
    }
}
