using System;
using System.Collections.Generic;
using System.Linq;
using LorvoNo.Connector.Messages;
using LorvoNo.Connector.Agents.Exchange.Common;
using System.Collections;

namespace LorvoNo.Connector.Agents.Exchange.Recurrence.Iterators
{
  public class RecurrencePatternIteratorYearly : RecurrencePatternIterator
  {
    #region Constructors
    public RecurrencePatternIteratorYearly(DataAgent agent, UserStoreTracker user, LorvoNo.Connector.Exchange.Interface.AppointmentMessage message, RecurrencePattern pattern, TimeZoneEx timezone)
      : base(agent, user, message, pattern, timezone)
    {

    }
    #endregion

    #region Protected methods
    /// <summary>
    /// Scan forward/backwards to next valid instance based on a masked month/day combination
    /// </summary>
    /// <param name="instance">Instance to test mask against</param>
    /// <param name="relativeDirection">Number of days to step per test (1 forward, -1 backwards)</param>
    /// <returns>Date of next valid instance of requested mask / month combination</returns>
    protected DateTime NextValidInstanceMasked(DateTime instance, int relativeDirection)
    {
      // A zero weekday part of the mask (bits 0-6) means no weekday restriction, so the date is
      // returned unchanged instead of looping forever.
      while ((pattern.DateMask & 127) > 0 &&
        (pattern.DateMask & (1 << (int)instance.DayOfWeek)) == 0)
      {
        // Steps one day at a time until the weekday bit for DayOfWeek (Sunday = bit 0) is set in
        // the mask.
        instance = instance.AddDays(relativeDirection);
      }
      return instance;
    }

    /// <summary>
    /// Scan forward to next valid instance based on a masked month/day combination
    /// </summary>
    /// <param name="instance">Instance to test mask against</param>
    /// <returns>Date of next valid instance of requested mask / month combination</returns>
    protected DateTime NextValidInstance(DateTime instance)
    {
      switch (pattern.PatternType)
      {
        case RecurrencePatternType.Month:
          {
            int mask = pattern.DateMask;
            // For Month patterns DateMask holds a day number; it is clamped to the month length,
            // so day 31 in a 30-day month becomes the 30th.
            int maxDays = DateTime.DaysInMonth(instance.Year, instance.Month);
            if (mask > maxDays)
              mask = maxDays;
            return new DateTime(instance.Year,
              instance.Month,
              mask,
              0, 0, 0,
              DateTimeKind.Local);
          }
        case RecurrencePatternType.MonthNth:
          // MonthNth patterns only move forward to the first allowed weekday; the Nth selection is
          // done in NextInstance.
          instance = NextValidInstanceMasked(instance, 1);
          break;
      }
      return instance;
    }

    protected DateTime NextInstance(DateTime instance)
    {
      // Always restarts from the first of the month before adding Period months, so a clamped day
      // (for example the 28th) does not carry into later years.
      instance = new DateTime(instance.Year, instance.Month, 1).AddMonths(pattern.Period);

      if (pattern.PatternType == RecurrencePatternType.Month)
        return NextValidInstance(instance);

      // NthIndex is used as a count: each pass moves to the next allowed weekday, stepping one day
      // first so the same day is not matched twice.
      if (pattern.NthIndex != RecurrencePatternNthIndex.Last)
      {
        for (int i = 0; i < (int)pattern.NthIndex; ++i)
        {
          if (i > 0)
            instance = instance.AddDays(1);
          instance = NextValidInstanceMasked(instance, 1);
        }
        return instance;
      }
      // For the Last index the search starts on the final day of the month and scans backwards.
      instance = new DateTime(
        instance.Year,
        instance.Month,
        DateTime.DaysInMonth(instance.Year, instance.Month));
      instance = NextValidInstanceMasked(instance, -1);
      return instance;
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Generate the series of instances of this recurrence bounded by
    /// the specified start and end dates.
    /// </summary>
    /// <param name="startUtc">Start window of instances to check.</param>
    /// <param name="endUtc">End window of instances to check.</param>
    /// <returns>Collection of IRecurrencePatternInstance containing start and end of each
    /// instance of the recurrence bounded by the specified window</returns>
    public override IEnumerable<IRecurrencePatternInstance> GetInstances(DateTime startUtc, DateTime endUtc)
    {
      // Resets instanceStart, instanceEnd, numberOfOccurrences and exceptions before each
      // enumeration, so repeated calls start from the series start.
      InitializeIterator();
      DateTime start = ToLocalTime(startUtc);
      DateTime end = ToLocalTime(endUtc);

      int exceptionIndex = 0;

      // numberOfOccurrences caps the loop even for date-bounded series; each pass produces one
      // occurrence.
      for (int instanceNumber = 0; instanceNumber < numberOfOccurrences; ++instanceNumber)
      {
        instanceStart = NextValidInstance(instanceStart);

        Logger.Log(Logger.Level.Info, "RecurrencePatternIterator",
          "GetYearlyInstances", "Instance " + instanceNumber +
          ": Start = " + instanceStart +
          ", Interval = " + pattern.Period +
          ", StartTime = " + pattern.StartTime +
          ", EndTime = " + pattern.EndTime);

        RecurrencePatternInstance instance = new RecurrencePatternInstance();

        // Applies to EndAfterDate series only; instanceEnd is the last allowed occurrence date in
        // local time.
        if (pattern.EndType == RecurrencePatternEndType.EndAfterDate &&
          instanceStart > instanceEnd)
          yield break; // End after date, stop 
        else
        {
          // StartTime and EndTime are minute offsets from local midnight, for example 540 and 600
          // give 09:00 to 10:00.
          instance.StartDate = instanceStart.AddMinutes(pattern.StartTime);
          instance.EndDate = instanceStart.AddMinutes(pattern.EndTime);

          instance.StartDateUtc = ToUtc(instance.StartDate);
          instance.EndDateUtc = ToUtc(instance.EndDate);
        }

        // Exceptions are matched in order with a single cursor, so this.exceptions must be sorted
        // by OriginalDate; an exception that matches no occurrence blocks all later ones.
        if (exceptionIndex < this.exceptions.Length)
        {
          IRecurrenceException exception = this.exceptions[exceptionIndex];
          if (exception.OriginalDate == instanceStart)
          {
            // Found an exception for this instance
            Logger.Log(Logger.Level.Info, "RecurrencePatternIterator",
              "GetYearlyInstances", "Found exception for instance: " +
              instanceNumber + " exceptionIndex: " + exceptionIndex);

            Logger.Log(Logger.Level.Info, "RecurrencePatternIterator",
              "GetYearlyInstances", " - Start = " + exception.StartDateUtc +
              ", End = " + exception.EndDateUtc + ", Deleted = " +
              exception.Deleted);

            instance.IsException = true;
            instance.Exception = exception;
            exceptionIndex += 1;
          }
        }

        // Advanced before the window checks so that skipping an early instance still moves to the
        // next year.
        instanceStart = NextInstance(instanceStart);
        // Occurrences before the window are skipped but still count toward numberOfOccurrences.
        if (InstanceTooEarly(instance, start))
          continue;
        else if (InstanceTooLate(instance, end))
          yield break;

        yield return instance;

        // Stops once the next computed start reaches the window end, avoiding one extra pass.
        if (instanceStart >= end)
          yield break;
      }
    }
    #endregion
  }
}
