/*
 * Applies dictionary steps to a database through the SuperOffice CD DSL library and checks the
 * outcome. Both public entry points go through ApplySteps, which opens one connection, reads the
 * current database model, runs either every step the locator finds or one given uninstall step,
 * and then calls CheckResults. CheckResults throws ApplicationException when a requested step has
 * no match in the returned infos, or when the newest applied step of a dictionary is missing from
 * a freshly re-read model.
 */
using LorvoNo.Lib.SuperOfficeDatabase.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using SuperOffice.CD.DSL;
using SuperOffice.CD.DSL.Logging;
using SuperOffice.CD.DSL.PhysicalDatabase;
using SuperOffice.CD.DSL.StepBuilders.DatabaseModelBuilding;
using SuperOffice.CD.DSL.V1.DatabaseModel;
using SuperOffice.CD.DSL.V1.StepModel;
using System.IO;

namespace LorvoNo.Lib.SuperOfficeDatabase
{
    public class CdManager : ICdManager
    {
        public DictionaryStepInfo[] ApplyDictionarySteps(ConnectionSettings conSet)
        {
            // Convenience overload that turns file logging on with the default log path and
            // applies all discovered steps.
            return ApplyDictionarySteps(conSet, new ApplyStepsSettings() { LogToFile = true });
        }

        public DictionaryStepInfo[] ApplyDictionarySteps(ConnectionSettings conSet, ApplyStepsSettings applySettings)
        {
            if (conSet == null) throw new ArgumentNullException("conSet");
            if (applySettings == null) throw new ArgumentNullException("applySettings");
            return ApplySteps(conSet, applySettings);
        }

        public DictionaryStepInfo RemoveDictionarySteps(DictionaryStep uninstallStep, ConnectionSettings conSet)
        {
            return RemoveDictionarySteps(uninstallStep, conSet, new ApplyStepsSettings() { LogToFile = true });
        }

        public DictionaryStepInfo RemoveDictionarySteps(DictionaryStep uninstallStep, ConnectionSettings conSet, ApplyStepsSettings applySettings)
        {
            if (uninstallStep == null) throw new ArgumentNullException("uninstallStep");
            // Uninstall steps are recognized only by a StepNumber of int.MaxValue, and any other
            // step is rejected before a connection is opened.
            if (uninstallStep.GetAttribute().StepNumber != int.MaxValue)
                throw new ArgumentException(String.Format("The step {0} must be uninstall step with StepNumber = int.MaxValue", uninstallStep.GetAttribute().DictionaryName));
            if (conSet == null) throw new ArgumentNullException("conSet");
            if (applySettings == null) throw new ArgumentNullException("applySettings");
            var res = ApplySteps(conSet, applySettings, new DictionaryStep[] { uninstallStep });
            // Only the one uninstall step is passed in, so the first info is its result.
            return res == null ? null : res.FirstOrDefault();
        }

        private DictionaryStepInfo[] ApplySteps(ConnectionSettings conSet, ApplyStepsSettings applySettings, IEnumerable<DictionaryStep> steps = null)
        {
            using (var connection = DbConnectionProvider.GetConnection(conSet.ConnectionString, conSet.Major, conSet.Minor, null, null))
            {
                // GetLogger yields null when LogToFile is false, so the manager then gets no
                // logger.
                var manager = DatabaseManagement.CreateInstance(conSet.Major, conSet.Minor, conSet.Prefix, connection, GetLogger(applySettings), null);

                var dbModel = manager.ReadDatabaseModel();

                if (steps == null)
                {
                    // With no explicit steps, every step the locator finds against the current
                    // model is applied.
                    steps = StepLocator.FindAllSteps(dbModel, null);
                }

                LinkedList<DictionaryStep> sortedSteps = new LinkedList<DictionaryStep>(steps);

                var result = manager.ApplyDictionarySteps(sortedSteps, dbModel, null);

                // Runs before the return, so a failed or incomplete run surfaces as an exception
                // rather than as a result array.
                CheckResults(manager, result, steps);

                return result ?? new DictionaryStepInfo[]{};
            }
        }

        private IFileLogger GetLogger(ApplyStepsSettings applySettings)
        {
            IFileLogger logger = null;
            if (applySettings.LogToFile)
            {
                // Falls back to appliedstep.log in the current directory when no path is set;
                // because the path setter is internal, callers outside this assembly can only get
                // that default.
                logger = new FileLogger(String.IsNullOrEmpty(applySettings.LogFileFullPath) ? Path.Combine(Environment.CurrentDirectory, "appliedstep.log") : applySettings.LogFileFullPath);
            }
            return logger;
        }

        private void CheckResults(DatabaseManagement dbManagement, DictionaryStepInfo[] result, IEnumerable<DictionaryStep> steps)
        {
            foreach (var dictStep in steps)
            {
                DictionaryAttribute stepInfo = dictStep.GetAttribute();

                // A step counts as applied only if one result entry matches its name, step number
                // and state together.
                var found = result.Any(d => d.Name == stepInfo.DictionaryName && stepInfo.StepNumber == d.StepNumber && stepInfo.State == d.State);

                if (!found)
                {
                    throw new ApplicationException(String.Format("There was an error applying dictionary {0} step {1} to the database! (State: {2})", stepInfo.DictionaryName, stepInfo.StepNumber, stepInfo.State));
                }
            }

            var databaseModel = dbManagement.ReadDatabaseModel();
            // Skips uninstall entries, groups the rest by dictionary name and keeps the entry with
            // the highest step number; for example, results at steps 1, 2 and 3 of one dictionary
            // leave only step 3, which the re-read model must hold with the same state.
            foreach (var maxStep in result.Where(n => n.StepNumber != Int32.MaxValue).GroupBy(n => n.Name).Select(g => g.Where(s => s.StepNumber == g.Max(d => d.StepNumber)).First()))
            {
                var found = databaseModel.DictionarySteps.Any(d => d.Name == maxStep.Name && maxStep.StepNumber == d.StepNumber && maxStep.State == d.State);
                if (!found)
                {
                    throw new ApplicationException(String.Format("There was an error applying dictionary {0} step {1} to the database! (State: {2})", maxStep.Name, maxStep.StepNumber, maxStep.State));
                }
            }

        }
    }
}
