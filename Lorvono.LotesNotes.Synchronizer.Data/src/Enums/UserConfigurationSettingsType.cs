/*
 * Per-user setting keys valued 0 to 11 in order, so same-named keys differ in number from
 * ServerConfigurationSettingsType: DTS_Sync is 3 here and 5 there.
 */
namespace Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums
{
    public enum UserConfigurationSettingsType
    {
        User_SONOID,
        User_DominoUserName,
        User_DominoMailFilePath,
        DTS_Sync,
        DTS_SyncCal,
        DTS_SyncTask,
        DTS_SyncAlarm,
        DTS_DaysBefore,
        DTS_DaysAfter,
        STD_DaysBefore,
        STD_DaysAfter,
        STD_DefaultDomCalType
    }
}
