/*
 * Edits how many days of past and future follow-ups are synchronized. It loads both numbers from
 * the user configuration's FollowUpSettings and writes the spinner values back to it.
 */
using System.Windows.Forms;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;

namespace LorvoNo.Synchronizer.Administrator.Presentation.Controls.Configuration
{
    /// <summary>
    /// The window of follow-ups (appointments and tasks) that is synchronized: days in the past
    /// and days in the future.
    /// </summary>
    public class FollowUpFilterSettingsConfigurationControl : UserBoundConfigurationControl
    {
        /// <summary>
        /// Both spinners are created with the bounds 0 and 3650.
        /// </summary>
        private readonly NumericUpDown numPast = ControlLayout.Number(0, 3650), numFuture = ControlLayout.Number(0, 3650);

        public FollowUpFilterSettingsConfigurationControl() : base(FollowUpSettings.SectionName)
        {
            ControlLayout.Row(this, "Days in the past:", numPast, 10, 80);
            ControlLayout.Row(this, "Days in the future:", numFuture, 10 + ControlLayout.RowHeight, 80);
        }

        public override void SetUserConfiguration(UserConfig config)
        {
            ControlLayout.Set(numPast, config.FollowUpSettings.DaysInPast);
            ControlLayout.Set(numFuture, config.FollowUpSettings.DaysInFuture);
        }

        public override void ApplyUserConfiguration(UserConfig config)
        {
            // The casts truncate the decimal spinner values toward zero before they are stored as
            // whole days.
            config.FollowUpSettings.DaysInPast = (int)numPast.Value;
            config.FollowUpSettings.DaysInFuture = (int)numFuture.Value;
        }
    }
}
