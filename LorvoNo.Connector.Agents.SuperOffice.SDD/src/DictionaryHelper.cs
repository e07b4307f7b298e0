using System;
using System.Collections.Generic;
using System.Linq;
using SuperOffice.CD.DSL;
using SuperOffice.CD.DSL.PhysicalDatabase;
using SuperOffice.CD.DSL.StepBuilders.DatabaseModelBuilding;
using SuperOffice.CD.DSL.V1.StepModel;

namespace LorvoNo.Connector.Agents.SuperOffice.SDD
{
    /// <summary>
    /// Creates (Apply) or drops (Drop) the synchronizer's tables on SuperOffice 8.1 and later by
    /// applying the dictionary steps of the database; compiled at run time by SddComponentAccessor.
    /// </summary>
    public class DictionaryHelper
    {
        private const string Major = "MSSQL";

        public void Apply(string connectionString, string prefix)
        {
            ApplySteps(connectionString, prefix, false);
        }

        public void Drop(string connectionString, string prefix)
        {
            ApplySteps(connectionString, prefix, true);
        }

        /// <summary>
        /// Applies the steps found for the database: the uninstall steps (step number
        /// int.MaxValue) when dropping, the others when applying.
        /// </summary>
        private static void ApplySteps(string connectionString, string prefix, bool uninstall)
        {
            using (var connection = DbConnectionProvider.GetConnection(connectionString, Major, "", null, null))
            {
                var manager = DatabaseManagement.CreateInstance(Major, "", prefix, connection, null, null);
                var model = manager.ReadDatabaseModel();
                var steps = StepLocator.FindAllSteps(model, null)
                    .Where(s => (s.GetAttribute().StepNumber == int.MaxValue) == uninstall);

                manager.ApplyDictionarySteps(new LinkedList<DictionaryStep>(steps), model, null);
            }
        }
    }
}
