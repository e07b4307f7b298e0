using System;
using System.Collections.Generic;

using LorvoNo.Connector.Exchange.Proxy;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.Proxy.Messages;


namespace LorvoNo.Connector.Agents.Exchange.Housekeeping
{
    /// <summary>
    /// Finds the ids in one folder whose dates fall in the window opened since the previous run.
    /// </summary>
    public class Housekeeper
    {
        private UserStoreTracker user;
        private FolderType folderType; //folder to scan

        public Housekeeper(UserStoreTracker user, FolderType folderType)
        {
            this.user = user;
            this.folderType = folderType;
        }

        /// <summary>
        /// Builds whole local days: from midnight of the last run's day, moved one day on if that
        /// day has passed, to midnight tomorrow, both shifted DaysInFuture ahead. With DaysInFuture
        /// 2, last run yesterday and today the 10th, the window is the 12th to the 13th.
        /// </summary>
        private void CalculateDataRangeLocal(DateTime utcLastRun, out DateTime startDate, out DateTime endDate)
        {
            // Basically convert date to local time, and do comparison based on year, month and day only (so strip hour, min, sec, ms)

            DateTime localLastRun = utcLastRun.ToLocalTime();
            DateTime localNow = DateTime.Now;

            startDate = new DateTime(localLastRun.Year, localLastRun.Month, localLastRun.Day, 0, 0, 0, DateTimeKind.Local);
            endDate = new DateTime(localNow.Year, localNow.Month, localNow.Day, 0, 0, 0, DateTimeKind.Local);

            // If there was a transition in the days
            // then start calculation from tomorrow
            // Note: this is so that we don't miss any tasks/appointments during the day transition.
            if (startDate.Year != endDate.Year || startDate.Month != endDate.Month || startDate.Day != endDate.Day)
            {
                // The last run's day was already covered, so it is skipped to avoid scanning it
                // twice.
                startDate = startDate.AddDays(1);
            }

            // Set end date to tomorrow
            endDate = endDate.AddDays(1);

            // Add days up front
            int daysUpFront = user.Config.FollowUpSettings.DaysInFuture;
            // Both ends move together, so the window always keeps its length.
            startDate = startDate.AddDays(daysUpFront);
            endDate = endDate.AddDays(daysUpFront);
        }

        /// <summary>
        /// Scans the user's mailbox for items in the date range since the last scan
        /// </summary>
        public List<ExchangeId> Scan(DateTime utcLastRun)
        {
            DateTime startDate;
            DateTime endDate;
            CalculateDataRangeLocal(utcLastRun, out startDate, out endDate);

            Logger.Log(Logger.Level.Debug, "Housekeeping", "ComputeDateRange", 
                "User: " + user.Id + " StartDate: " + startDate + 
                " EndDate: " +endDate + " Folder: " + folderType);

            // Convert back to UTC for later usage
            startDate = startDate.ToUniversalTime();
            endDate = endDate.ToUniversalTime();

            List<ExchangeId> list = new List<ExchangeId>();
            // Copied into a list so that callers get a finished collection.
            foreach (ExchangeId id in FindItems(startDate, endDate))
            {
                list.Add(id);
            }

            return list;
        }

        public IList<ExchangeId> ScanRecurring(DateTime utcLastRun)
        {
            DateTime startDate;
            DateTime endDate;
            CalculateDataRangeLocal(utcLastRun, out startDate, out endDate);
            
            Logger.Log(Logger.Level.Debug, "Housekeeping", "ComputeDateRangeRecurring",
                "User: " + user.Id + " StartDate: " + startDate +
                " EndDate: " + endDate + " Folder: " + folderType);

            // Convert back to UTC for later usage
            startDate = startDate.ToUniversalTime();
            endDate = endDate.ToUniversalTime();

            List<ExchangeId> list = new List<ExchangeId>();
            foreach (ExchangeId id in FindItemsRecurring(startDate, endDate))
            {
                list.Add(id);
            }

            return list;
        }

        private IEnumerable<ExchangeId> FindItems(DateTime startDate, DateTime endDate)
        {
            // Only exceptions thrown here are caught; if the session returns a lazy sequence,
            // errors while it is enumerated reach Scan uncaught.
            try
            {
                return user.Session.FindMessagesTimespan(folderType, startDate, endDate);
            }
            catch (Exception x)
            {
                Logger.Log(Logger.Level.Error, "Housekeeping", "Scan", "Error during scan: " + x.Message);
                Logger.Log(Logger.Level.Debug, "Housekeeping", "Scan", "Stacktrace: " + x.StackTrace);
                // A failed scan is logged and passed on, so callers can tell it from an
                // empty window.
                throw;
            }
        }

        private IEnumerable<ExchangeId> FindItemsRecurring(DateTime startDate, DateTime endDate)
        {
            try
            {
                return user.Session.FindMessagesTimespanRecurring(folderType, startDate, endDate);
            }
            catch (Exception x)
            {
                Logger.Log(Logger.Level.Error, "Housekeeping", "Scan", "Error during scan: " + x.Message);
                Logger.Log(Logger.Level.Debug, "Housekeeping", "Scan", "Stacktrace: " + x.StackTrace);
                throw;
            }
        }
    }
}
