/*
 * Edits the system-wide OptionsSettings: a log level chosen with three radio buttons, eight option
 * check boxes, a log file name and an auto-restart interval, each with its own enabling check box,
 * and four timing values. SetUserConfiguration copies the saved values into the controls, and
 * ApplyUserConfiguration writes every control back, so an added option needs a line in both. The
 * rows are stacked 24 pixels apart from the top.
 */
using System.Windows.Forms;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
    /// <summary>
    /// The synchronizer's system-wide options: logging, warnings, statistics, restarts, the
    /// database polling intervals, housekeeping and Exchange notifications.
    /// </summary>
    public class OptionsConfigurationControl : UserBoundConfigurationControl
    {
        /// <summary>
        /// The three buttons share one panel, so checking one clears the others and only a single
        /// level can be chosen.
        /// </summary>
        private readonly RadioButton rbWarning = Radio("Warnings"), rbInformation = Radio("Information"), rbDebug = Radio("Debug");
        private readonly CheckBox chkShowDebug = Check("Show and save debug information"), chkSupress = Check("Suppress warnings"),
            chkUserStatistics = Check("Create user statistics"), chkNoFreeText = Check("Do not update the free-text search table"),
            chkMinimized = Check("Start minimized"), chkStatistics = Check("Show statistics"), chkLogFile = Check("Log file:"),
            chkAutoRestart = Check("Restart every (hours):"), chkIntensive = Check("Intensive housekeeping tasks"),
            chkStreaming = Check("Streaming notifications (EWS)");
        private readonly TextBox txtLogFile = new TextBox();
        private readonly NumericUpDown numRestart = ControlLayout.Number(1, 168), numMutation = ControlLayout.Number(1, 3600),
            numMutationUser = ControlLayout.Number(1, 3600), numHouseKeeping = ControlLayout.Number(0, 1439), numPull = ControlLayout.Number(1, 3600);

        public OptionsConfigurationControl() : base(OptionsSettings.SectionName, true)
        {
            int y = 10, h = 24;
            ControlLayout.Label(this, "Log level:", 10, y);
            // The panel starts 80 pixels left of the field column and 3 pixels higher, so the
            // radio buttons line up with the "Log level:" label.
            var levels = ControlLayout.Add(this, new FlowLayoutPanel { Height = 24 }, ControlLayout.FieldLeft - 80, y - 3, 330);
            levels.Controls.AddRange(new Control[] { rbWarning, rbInformation, rbDebug });
            // Each option check box takes the next row, so these eight fill the rows directly
            // under the log level.
            foreach (var check in new[] { chkShowDebug, chkSupress, chkUserStatistics, chkNoFreeText, chkMinimized, chkStatistics, chkIntensive, chkStreaming })
            {
                ControlLayout.Add(this, check, 10, y += h, 300);
            }
            // The log file check box and its text box share one row, as do the restart check box
            // and its spinner on the next row.
            ControlLayout.Add(this, chkLogFile, 10, y += h, 100);
            ControlLayout.Add(this, txtLogFile, ControlLayout.FieldLeft, y, 200);
            ControlLayout.Add(this, chkAutoRestart, 10, y += h, 170);
            ControlLayout.Add(this, numRestart, ControlLayout.FieldLeft, y, 60);
            ControlLayout.Row(this, "Database check (seconds):", numMutation, y += h, 60);
            ControlLayout.Row(this, "User check (seconds):", numMutationUser, y += h, 60);
            ControlLayout.Row(this, "Housekeeping at (minute of day):", numHouseKeeping, y += h, 60);
            ControlLayout.Row(this, "Exchange pull interval (seconds):", numPull, y += h, 60);
        }

        private static RadioButton Radio(string text)
        {
            return new RadioButton { Text = text, AutoSize = true };
        }

        private static CheckBox Check(string text)
        {
            return new CheckBox { Text = text, AutoSize = true };
        }

        public override void SetUserConfiguration(UserConfig config)
        {
            var o = config.OptionsSettings;
            // Debug wins over Information, and Warning is the fallback when neither flag is set;
            // SaveWarning itself is not read. With SaveDebug and SaveInformation both true, only
            // Debug is checked.
            rbDebug.Checked = o.SaveDebug;
            rbInformation.Checked = o.SaveInformation && !o.SaveDebug;
            rbWarning.Checked = !rbDebug.Checked && !rbInformation.Checked;
            chkShowDebug.Checked = o.ShowAndSaveDebugInfo;
            chkSupress.Checked = o.SupressWarnings;
            chkUserStatistics.Checked = o.CreateUserStatistics;
            chkNoFreeText.Checked = o.NoUpdateFreeTextSearchTable;
            chkMinimized.Checked = o.StartMinimized;
            chkStatistics.Checked = o.ShowStatistics;
            chkIntensive.Checked = o.HouseKeepingIntensiveTasks;
            chkStreaming.Checked = o.UseStreamingSubscriptions;
            chkLogFile.Checked = o.LogFileNameEnabled;
            txtLogFile.Text = o.LogFileName;
            chkAutoRestart.Checked = o.AutoRestartEnabled;
            ControlLayout.Set(numRestart, o.AutoRestartInterval);
            ControlLayout.Set(numMutation, o.DatabaseMutationInterval);
            ControlLayout.Set(numMutationUser, o.DatabaseMutationUserInterval);
            ControlLayout.Set(numHouseKeeping, o.HouseKeepingStartTime);
            ControlLayout.Set(numPull, o.ExchangePullIntervalInSeconds);
        }

        public override void ApplyUserConfiguration(UserConfig config)
        {
            var o = config.OptionsSettings;
            // After SetUserConfiguration exactly one button is checked, and the user can only move
            // that choice, so one of the three level flags is written true.
            o.SaveWarning = rbWarning.Checked;
            o.SaveInformation = rbInformation.Checked;
            o.SaveDebug = rbDebug.Checked;
            o.ShowAndSaveDebugInfo = chkShowDebug.Checked;
            o.SupressWarnings = chkSupress.Checked;
            o.CreateUserStatistics = chkUserStatistics.Checked;
            o.NoUpdateFreeTextSearchTable = chkNoFreeText.Checked;
            o.StartMinimized = chkMinimized.Checked;
            o.ShowStatistics = chkStatistics.Checked;
            o.HouseKeepingIntensiveTasks = chkIntensive.Checked;
            o.UseStreamingSubscriptions = chkStreaming.Checked;
            o.LogFileNameEnabled = chkLogFile.Checked;
            // Trimmed, so spaces typed around the path are not stored.
            o.LogFileName = txtLogFile.Text.Trim();
            o.AutoRestartEnabled = chkAutoRestart.Checked;
            // The casts truncate the spinner values. The housekeeping start is a minute of the
            // day: 90 means 01:30 and the maximum 1439 means 23:59.
            o.AutoRestartInterval = (int)numRestart.Value;
            o.DatabaseMutationInterval = (int)numMutation.Value;
            o.DatabaseMutationUserInterval = (int)numMutationUser.Value;
            o.HouseKeepingStartTime = (int)numHouseKeeping.Value;
            o.ExchangePullIntervalInSeconds = (int)numPull.Value;
        }
    }
}
