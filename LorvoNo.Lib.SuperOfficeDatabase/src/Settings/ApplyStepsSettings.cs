/*
 * Options for ApplySteps logging: whether to write a file log, and its path.
 */
using SuperOffice.CD.DSL.V1.DatabaseModel;
using SuperOffice.CD.DSL.V1.StepModel;


namespace LorvoNo.Lib.SuperOfficeDatabase.Settings
{
    public class ApplyStepsSettings
    {
        public string LogFileFullPath { get; internal set; }

        public bool LogToFile { get; set; }
    }
}
