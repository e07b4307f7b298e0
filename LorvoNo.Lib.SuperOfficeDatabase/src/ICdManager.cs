/*
 * Contract for applying dictionary steps to a database and removing them with an uninstall step;
 * the overloads without ApplyStepsSettings log to a file at the default path, and removal returns
 * the info of that one step.
 */
using LorvoNo.Lib.SuperOfficeDatabase.Settings;
using SuperOffice.CD.DSL;
using SuperOffice.CD.DSL.Logging;
using SuperOffice.CD.DSL.PhysicalDatabase;
using SuperOffice.CD.DSL.StepBuilders.DatabaseModelBuilding;
using SuperOffice.CD.DSL.V1.DatabaseModel;
using SuperOffice.CD.DSL.V1.StepModel;

namespace LorvoNo.Lib.SuperOfficeDatabase
{
    public interface ICdManager
    {
        DictionaryStepInfo[] ApplyDictionarySteps(ConnectionSettings conSet);
        DictionaryStepInfo[] ApplyDictionarySteps(ConnectionSettings conSet, ApplyStepsSettings applySettings);
        DictionaryStepInfo RemoveDictionarySteps(DictionaryStep uninstallStep, ConnectionSettings conSet);
        DictionaryStepInfo RemoveDictionarySteps(DictionaryStep uninstallStep, ConnectionSettings conSet, ApplyStepsSettings applySettings);
    }
}
