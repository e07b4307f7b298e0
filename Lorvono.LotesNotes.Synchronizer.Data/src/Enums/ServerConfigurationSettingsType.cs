/*
 * Configuration setting keys with implicit values 0 to 18 in declaration order; inserting a member
 * shifts every later value, so append new ones.
 */
namespace Lorvono.LotesNotes.Synchronizer.Data.Entities.Enums
{
    public enum ServerConfigurationSettingsType
    {
        Url_SOConnector,
        Url_DomToSO,
        DTC_LogLevel,
        DomToSo_LogLevel,
        SoToDom_LogLevel,
        DTS_Sync,
        DTS_SyncCal,
        DTS_SyncTask,
        DTS_SyncAlarm,
        DTS_DaysBefore,
        DTS_DaysAfter,
        STD_Sync,
        STD_SyncCal,
        STD_SyncAlarm,
        STD_DaysBefore,
        STD_DaysAfter,
        STD_DefaultDomCalType,
        Port_SOConnector,
        Port_Domino,
    }
}
