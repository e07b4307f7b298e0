// Compile-only stand-in for the SuperOffice CD DSL client library (SuperOffice.CD.DSL.dll): the
// types and members that LorvoNo.Lib.SuperOfficeDatabase and the SDD dictionary helper call. The
// real library comes with the SuperOffice Windows client; here every operation reports that it is
// not available.
using System;
using System.Collections.Generic;
using System.Data;
using SuperOffice.CD.DSL.Logging;
using SuperOffice.CD.DSL.V1.DatabaseModel;
using SuperOffice.CD.DSL.V1.StepModel;

namespace SuperOffice.CD.DSL
{
    internal static class StandIn
    {
        internal static NotSupportedException NotAvailable()
        {
            return new NotSupportedException("The SuperOffice CD DSL client library is not available here (compile-only stand-in).");
        }
    }
}

namespace SuperOffice.CD.DSL.Logging
{
    public interface IFileLogger
    {
    }

    public class FileLogger : IFileLogger
    {
        public FileLogger(string path)
        {
        }
    }
}

namespace SuperOffice.CD.DSL.PhysicalDatabase
{
    public static class DbConnectionProvider
    {
        public static IDbConnection GetConnection(string connectionString, string major, string minor, object a, object b)
        {
            throw StandIn.NotAvailable();
        }
    }
}

namespace SuperOffice.CD.DSL.V1.DatabaseModel
{
    public enum StepState
    {
        Unknown,
        InProgress,
        Completed,
        Failed
    }

    public class DictionaryStepInfo
    {
        public string Name { get; set; }
        public int StepNumber { get; set; }
        public StepState State { get; set; }
    }

    public class DatabaseModel
    {
        public List<DictionaryStepInfo> DictionarySteps { get; } = new List<DictionaryStepInfo>();
    }
}

namespace SuperOffice.CD.DSL.V1.StepModel
{
    public class DictionaryAttribute : Attribute
    {
        public string DictionaryName { get; set; }
        public int StepNumber { get; set; }
        public StepState State { get; set; }
    }

    public abstract class DictionaryStep
    {
        public DictionaryAttribute GetAttribute()
        {
            return (DictionaryAttribute)Attribute.GetCustomAttribute(GetType(), typeof(DictionaryAttribute));
        }
    }
}

namespace SuperOffice.CD.DSL.StepBuilders.DatabaseModelBuilding
{
    public static class StepLocator
    {
        public static IEnumerable<DictionaryStep> FindAllSteps(DatabaseModel model, object filter)
        {
            throw StandIn.NotAvailable();
        }
    }
}

namespace SuperOffice.CD.DSL
{
    using SuperOffice.CD.DSL.V1.DatabaseModel;

    public class DatabaseManagement
    {
        public static DatabaseManagement CreateInstance(string major, string minor, string prefix, IDbConnection connection, IFileLogger logger, object options)
        {
            throw StandIn.NotAvailable();
        }

        public DatabaseModel ReadDatabaseModel()
        {
            throw StandIn.NotAvailable();
        }

        public DictionaryStepInfo[] ApplyDictionarySteps(LinkedList<DictionaryStep> steps, DatabaseModel model, object progress)
        {
            throw StandIn.NotAvailable();
        }
    }
}
