/*
 * Lists the instances of a Notes recurring item from its stored recurrence items. The constructor
 * fixes the pattern span as the dates of the earliest and latest item starts. GetInstances lazily
 * yields each item whose UTC start lies in the half-open range [startUtc, endUtc). Each yielded
 * instance carries the item's position in the full list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Lorvono.LotesNotes.Synchronizer.Data.Entities;
using LorvoNo.Connector.Lotus.Notes.Messages;
using LorvoNo.Connector.Messages;

namespace LorvoNo.Connector.Lotus.Notes {
    public class LotusNotesRecurrencePatternIterator : IRecurrencePatternIterator {
		protected LotusNotesMessageWorkItem workItem;
        protected SonoRecurrence message;

        protected DateTime patternStartDate;
        protected DateTime patternEndDate;

        public DateTime PatternStartDate {
            get {
                return patternStartDate;
            }
        }
        public DateTime PatternEndDate {
            get {
                return patternEndDate;
            }
        }

		public LotusNotesRecurrencePatternIterator( LotusNotesMessageWorkItem workItem, SonoRecurrence message ) {
			this.workItem	= workItem;
            this.message	= message;

            // Seeded with the extremes so the first item replaces both; with no items, the pattern
            // start is the last day of DateTime's range and the end is its first day.
            DateTime start = DateTime.MaxValue;
            DateTime end = DateTime.MinValue;
            foreach (var item in message.RecurrenceItems) {
                start = new DateTime( Math.Min( start.Ticks, CalendarMessageContext.ParseDate( item.StartDateTime ).Ticks ) );
                // The end also uses each item's start, so the pattern end is the latest item
                // start, not any item's end.
                end = new DateTime(Math.Max(end.Ticks, CalendarMessageContext.ParseDate(item.StartDateTime).Ticks));
            }
            // Time of day is dropped, and the resulting dates have Kind Unspecified.
            patternStartDate = new DateTime( start.Year, start.Month, start.Day );
            patternEndDate = new DateTime( end.Year, end.Month, end.Day );
        }

		public IEnumerable<IRecurrencePatternInstance> GetInstances( DateTime startUtc, DateTime endUtc ) {
			// Starts at -1 and is incremented before the range test, so skipped items still
			// advance it and indexes match list positions.
			int index = -1;

			foreach ( var item in message.RecurrenceItems ) {
				DateTime itemStartUtc;

				index++;

				itemStartUtc =  CalendarMessageContext.ParseDate(item.StartDateTime).ToUniversalTime();

				// An item starting exactly at endUtc is skipped. The loop runs only when the
				// result is enumerated, and each enumeration parses the dates again.
				if(itemStartUtc < startUtc || itemStartUtc >= endUtc) {
                    Logger.Log(Logger.Level.Debug, "Skipping Lotus Recurrence item: "+itemStartUtc);
					continue;
				}
				yield return new LotusNotesRecurrencePatternInstance( workItem, index, message, item );
			}
		}
    }
}
