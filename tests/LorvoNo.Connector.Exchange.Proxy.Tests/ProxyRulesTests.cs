/*
 * Checks the recurrence, time-zone and identifier codecs without a store. Recurrence patterns are
 * written to a blob, read back and expanded into occurrences. A time-zone blob is round-tripped
 * and then used for conversions. Global object ids and change ids are parsed, and id splitting is
 * checked on built byte arrays. Each pattern passes through the writer and reader first, so a
 * fault in either shows up as wrong dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorvoNo.Connector;
using LorvoNo.Connector.Exchange.MessagingApi.Identification;
using LorvoNo.Connector.Exchange.Proxy.Common;
using LorvoNo.Connector.Exchange.Proxy.Recurrence;
using LorvoNo.Connector.Exchange.Proxy.Recurrence.Iterators;
using IRecurrencePatternInstance = LorvoNo.Connector.Messages.IRecurrencePatternInstance;
using Xunit;

namespace LorvoNo.Connector.Exchange.Proxy.Tests
{
	public class ProxyRulesTests
	{
		// A zone with no offset and no daylight saving, so local and UTC times agree.
		static readonly TimeZoneEx Utc = new TimeZoneEx();

		/// <summary>
		/// Turns a date into the pattern's minute count, the unit StartDate, EndDate and the
		/// instance date lists use.
		/// </summary>
		static int Minutes(DateTime date)
		{
			return RecurrencePatternTools.ConvertDateToMinutesLocal(date);
		}

		/// <summary>Writes the pattern as a blob, reads it back and lists its occurrences in 2024-2026.</summary>
		static List<IRecurrencePatternInstance> Occurrences(RecurrencePattern pattern, RecurrencePatternModifiedInstances modified = null)
		{
			// Start and end time of day as minutes after midnight, 540 and 600, so each occurrence
			// runs from 09:00 to 10:00.
			pattern.StartTime = 9 * 60;
			pattern.EndTime = 10 * 60;
			RecurrencePattern read = new RecurrencePatternReader(new RecurrencePatternWriter(pattern).Serialize()).ParsePattern();
			// The iterator's own bounds are left open; the window passed below is what limits the
			// list.
			var iterator = RecurrencePatternIteratorFactory.CreateIterator(read, Utc, DateTime.MinValue, DateTime.MaxValue, modified);
			// Only instances starting between 1 January 2024 and 1 January 2027 are listed.
			return iterator.GetInstances(new DateTime(2024, 1, 1), new DateTime(2027, 1, 1)).ToList();
		}

		/// <summary>
		/// Each case pairs a pattern with the days it must produce; the times of day come from
		/// Occurrences.
		/// </summary>
		public static IEnumerable<object[]> Patterns()
		{
			// Daily, every day, five times.
			yield return new object[] { new RecurrencePattern { Frequency = RecurrencePatternFrequency.Daily, PatternType = RecurrencePatternType.Day, Period = 1440,
				EndType = RecurrencePatternEndType.EndAfterNOccurrences, Occurrences = 5, StartDate = Minutes(new DateTime(2024, 1, 1)) },
				new[] { "2024-01-01", "2024-01-02", "2024-01-03", "2024-01-04", "2024-01-05" } };
			// Weekly on Monday and Wednesday until 17 January.
			yield return new object[] { new RecurrencePattern { Frequency = RecurrencePatternFrequency.Weekly, PatternType = RecurrencePatternType.Week, Period = 1, DateMask = 0x0A,
				EndType = RecurrencePatternEndType.EndAfterDate, StartDate = Minutes(new DateTime(2024, 1, 1)), EndDate = Minutes(new DateTime(2024, 1, 17)) },
				new[] { "2024-01-01", "2024-01-03", "2024-01-08", "2024-01-10", "2024-01-15", "2024-01-17" } };
			// Monthly on the second Tuesday, three times.
			yield return new object[] { new RecurrencePattern { Frequency = RecurrencePatternFrequency.Monthly, PatternType = RecurrencePatternType.MonthNth, Period = 1, DateMask = 0x04,
				NthIndex = RecurrencePatternNthIndex.Second, EndType = RecurrencePatternEndType.EndAfterNOccurrences, Occurrences = 3, StartDate = Minutes(new DateTime(2024, 1, 9)) },
				new[] { "2024-01-09", "2024-02-13", "2024-03-12" } };
			// Yearly on 15 March, three times.
			yield return new object[] { new RecurrencePattern { Frequency = RecurrencePatternFrequency.Yearly, PatternType = RecurrencePatternType.Month, Period = 12, DateMask = 15,
				EndType = RecurrencePatternEndType.EndAfterNOccurrences, Occurrences = 3, StartDate = Minutes(new DateTime(2024, 3, 15)) },
				new[] { "2024-03-15", "2025-03-15", "2026-03-15" } };
		}

		[Theory]
		[MemberData(nameof(Patterns))]
		public void RecurrencePatternGivesItsOccurrences(RecurrencePattern pattern, string[] days)
		{
			var occurrences = Occurrences(pattern);

			// Expected days are parsed and moved to 09:00, then compared in order with each start.
			Assert.Equal(days.Select(d => DateTime.Parse(d).AddHours(9)), occurrences.Select(o => o.StartDate));
			// Every occurrence lasts exactly one hour.
			Assert.All(occurrences, o => Assert.Equal(o.StartDate.AddHours(1), o.EndDate));
		}

		[Fact]
		public void DeletedAndModifiedOccurrencesAreExceptions()
		{
			// 3 January is deleted; 4 January is moved to 14:00, so its original day is listed as
			// deleted and its new day as modified, and an exception attachment describes it.
			var pattern = new RecurrencePattern { Frequency = RecurrencePatternFrequency.Daily, PatternType = RecurrencePatternType.Day, Period = 1440,
				EndType = RecurrencePatternEndType.EndAfterNOccurrences, Occurrences = 5, StartDate = Minutes(new DateTime(2024, 1, 1)) };
			// 4 January appears in the deleted list and, on the next line, in the modified list,
			// as a moved instance does.
			pattern.DeletedInstanceDates.AddRange(new[] { Minutes(new DateTime(2024, 1, 3)), Minutes(new DateTime(2024, 1, 4)) });
			pattern.ModifiedInstanceDates.Add(Minutes(new DateTime(2024, 1, 4)));
			pattern.Exceptions.Add(new RecurrencePatternException { StartDateTime = Minutes(new DateTime(2024, 1, 4, 14, 0, 0)),
				EndDateTime = Minutes(new DateTime(2024, 1, 4, 15, 0, 0)), OriginalStartDate = Minutes(new DateTime(2024, 1, 4, 9, 0, 0)), Subject = "Moved" });
			// The modified-instance list links the moved occurrence, by its original 09:00 start,
			// to its new times and to index 7.
			var modified = new RecurrencePatternModifiedInstances { new RecurrencePatternModifiedInstance { Index = 7,
				OriginalStartDate = new DateTime(2024, 1, 4, 9, 0, 0), Start = new DateTime(2024, 1, 4, 14, 0, 0), End = new DateTime(2024, 1, 4, 15, 0, 0) } };

			var occurrences = Occurrences(pattern, modified);

			// Five occurrences remain: the deleted day still appears, flagged as an exception.
			Assert.Equal(5, occurrences.Count);
			Assert.Equal(new[] { false, false, true, true, false }, occurrences.Select(o => o.IsException));
			Assert.True(occurrences[2].Exception.Deleted);
			// The moved day's exception carries the index and new start from the modified list and
			// the subject from the pattern's exception.
			var moved = (RecurrencePatternInstanceException)occurrences[3].Exception;
			Assert.False(moved.Deleted);
			Assert.Equal(7, moved.Index);
			Assert.Equal(new DateTime(2024, 1, 4, 14, 0, 0), moved.StartDateUtc);
			Assert.Equal("Moved", moved.Exception.Subject);
		}

		[Fact]
		public void TimeZoneBlobRoundTripsAndConvertsByDaylightRule()
		{
			// UTC+1 with daylight saving from the last Sunday of March to the last Sunday of October.
			var zone = new TimeZoneEx { Bias = -60, StandardBias = 0, DaylightBias = -60,
				StandardDate = new TimeZoneDate { Month = 10, DayOfWeek = 0, Day = 5, Hour = 3 },
				DaylightDate = new TimeZoneDate { Month = 3, DayOfWeek = 0, Day = 5, Hour = 2 } };

			byte[] blob = TimeZoneWriter.Write(zone);
			TimeZoneEx read = TimeZoneReader.Parse(blob);

			// The written zone is 48 bytes, and writing the read-back zone gives the same bytes.
			Assert.Equal(48, blob.Length);
			Assert.Equal(blob, TimeZoneWriter.Write(read));
			// In January standard time applies: 12:00 local plus the -60 minute bias gives 11:00
			// UTC.
			Assert.Equal(new DateTime(2024, 1, 15, 11, 0, 0), read.ConvertToUtc(new DateTime(2024, 1, 15, 12, 0, 0)));
			// In July the daylight bias adds another -60: 12:00 local gives 10:00 UTC, and
			// ConvertToLocal reverses it.
			Assert.Equal(new DateTime(2024, 7, 1, 10, 0, 0), read.ConvertToUtc(new DateTime(2024, 7, 1, 12, 0, 0)));
			Assert.Equal(new DateTime(2024, 7, 1, 12, 0, 0), read.ConvertToLocal(new DateTime(2024, 7, 1, 10, 0, 0)));
		}

		[Fact]
		public void GlobalObjectIdAndChangeIdsParse()
		{
			// Create fills a new id; year, month and day are then set by hand.
			GlobalObjectId id = GlobalObjectId.Create();
			id.Year = 2024;
			id.Month = 3;
			id.Day = 15;

			GlobalObjectId read = GlobalObjectIdReader.Parse(GlobalObjectIdWriter.Write(id));
			// WriteClean writes the id with year, month and day cleared, while its data stays.
			GlobalObjectId clean = GlobalObjectIdReader.Parse(GlobalObjectIdWriter.WriteClean(id));

			Assert.Equal(GlobalObjectId.DefaultBlobId, read.BlobId);
			Assert.Equal(new[] { 2024, 3, 15 }, new[] { read.Year, read.Month, read.Day }.Select(v => (int)v));
			// Creation dates are compared as file times, so both must match to the file-time tick.
			Assert.Equal(id.CreationDate.ToFileTimeUtc(), read.CreationDate.ToFileTimeUtc());
			Assert.Equal(id.Data, read.Data);
			Assert.Equal(new[] { 0, 0, 0 }, new[] { clean.Year, clean.Month, clean.Day }.Select(v => (int)v));
			Assert.Equal(id.Data, clean.Data);

			var key = new ExchangeId(new byte[] { 0xAB, 0x01 });
			var states = new Dictionary<ExchangeId, bool> { { key, true } };
			// A new instance with equal bytes finds the same dictionary key, so ids compare by
			// content.
			Assert.True(states.ContainsKey(new ExchangeId(new byte[] { 0xAB, 0x01 })));
			// ToString gives the bytes as lowercase hex.
			Assert.Equal("ab01", key.ToString());
			// A change id built from a key has only a change key, one built from a time has only a
			// last-modified date, and one built from both has both.
			Assert.True(new ExchangeChangeId(key).HasChangeKey && !new ExchangeChangeId(key).HasLastModifiedDate);
			Assert.True(new ExchangeChangeId(DateTime.Now).HasLastModifiedDate && !new ExchangeChangeId(DateTime.Now).HasChangeKey);
			Assert.True(new ExchangeChangeId(DateTime.Now, key).HasChangeKey && new ExchangeChangeId(DateTime.Now, key).HasLastModifiedDate);
		}

		[Fact]
		public void ConvertIdsSplitsExchangeAndOutlookIds()
		{
			// As the Synchronizer's /CONVERTIDS does: a 24-byte id keeps its whole hex as the id and its
			// last 4 bytes as the instance; a 70-byte id gives bytes 46-67 as the id and 62-67 as the
			// instance.
			byte[] shortId = Enumerable.Range(0, 24).Select(i => (byte)i).ToArray();
			byte[] longId = Enumerable.Range(100, 70).Select(i => (byte)i).ToArray();

			// A 24-byte id split at 20 gives pieces of 20 and 4 bytes.
			byte[][] splice = IdentifierResolver.Splice(shortId, 20);
			Assert.Equal(new[] { 20, 4 }, splice.Select(s => s.Length));
			Assert.Equal("000102030405060708090a0b0c0d0e0f1011121314151617", new MessageIdByteCollection(shortId).ToString());
			// The second piece is bytes 20 to 23, holding 0x14 to 0x17 since each byte equals its
			// index.
			Assert.Equal("14151617", new MessageIdByteCollection(splice[1]).ToString());

			// Cut points 46 and 68 on 70 bytes give pieces of 46, 22 and 2 bytes.
			Assert.Equal(new[] { 46, 22, 2 }, IdentifierResolver.Splice(longId, 46, 68).Select(s => s.Length));
			Assert.Equal(longId.Skip(46).Take(22), IdentifierResolver.Splice(longId, 46, 68)[1]);
			// Cut at 62 and 68, the third piece is bytes 62 to 67, which hold 162 to 167 because
			// the array starts at 100, in hex a2 to a7.
			Assert.Equal("a2a3a4a5a6a7", new MessageIdByteCollection(IdentifierResolver.Splice(longId, 46, 62, 68)[2]).ToString());

			// An offset past the end leaves the whole value as one piece.
			Assert.Single(IdentifierResolver.Splice(new byte[16], 20));
		}
	}
}
