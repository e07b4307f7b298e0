using System;
using System.IO;
using System.Text;

namespace LorvoNo.Connector.Exchange.Proxy.Recurrence
{
	using Common;

	/// <summary>
	/// Recurrence pattern reader.
	/// </summary>
	public class RecurrencePatternReader
	{
		/// <summary>
		/// The reader.
		/// </summary>
		private BinaryReader reader;

		/// <summary>
		/// Initializes a new instance of the <see cref="RecurrencePatternReader"/> class.
		/// </summary>
		/// <param name="patternData">Pattern data.</param>
		public RecurrencePatternReader(byte[] patternData)
		{
			this.reader = new BinaryReader(patternData);
		}

		/// <summary>
		/// Parses the reccurence pattern.
		/// </summary>
		/// <returns>The parsed pattern.</returns>
		public RecurrencePattern ParsePattern()
		{
			RecurrencePattern recurrence = new RecurrencePattern();

			// The fixed version word must match exactly, or parsing stops before any field is
			// read.
			if (reader.Read32() != 0x30043004)
			{
				throw new Exception("Reader/Writer version incorrect");
			}

			int tmp = reader.Read16();
			if (!Enum.IsDefined(typeof(RecurrencePatternFrequency), tmp))
			{
				throw new Exception("Unknown recurrence pattern frequency: " + tmp);
			}
			recurrence.Frequency = (RecurrencePatternFrequency)tmp;

			tmp = reader.Read16();
			if (!Enum.IsDefined(typeof(RecurrencePatternType), tmp))
			{
				throw new Exception("Unknown pattern type: " + tmp);
			}
			recurrence.PatternType = (RecurrencePatternType)tmp;

			tmp = reader.Read16();
			if (!Enum.IsDefined(typeof(RecurrencePatternCalendarType), tmp))
			{
				throw new Exception("Unknown recurrence calendar type: " + tmp);
			}
			recurrence.CalendarType = (RecurrencePatternCalendarType)tmp;

			recurrence.FirstDateTime = reader.Read32();
			recurrence.Period = reader.Read32();
			recurrence.SlidingFlag = reader.Read32();

			// Only these pattern types carry a date mask; the other types carry no extra word
			// here, so a wrong branch shifts every field after it.
			if (recurrence.PatternType == RecurrencePatternType.Week
				|| recurrence.PatternType == RecurrencePatternType.Month
				|| recurrence.PatternType == RecurrencePatternType.MonthEnd
				|| recurrence.PatternType == RecurrencePatternType.HjMonth
				|| recurrence.PatternType == RecurrencePatternType.HjMonthEnd)
			{
				recurrence.DateMask = reader.Read32();
			}
			else if (recurrence.PatternType == RecurrencePatternType.MonthNth
				|| recurrence.PatternType == RecurrencePatternType.HjMonthNth)
			{
				recurrence.DateMask = reader.Read32();
				int nth = reader.Read32();
				if (!Enum.IsDefined(typeof(RecurrencePatternNthIndex), nth))
				{
					throw new Exception("Unknown recurrence N index: " + nth);
				}
				recurrence.NthIndex = (RecurrencePatternNthIndex)nth;
			}

			int endType = reader.Read32();
			if (!Enum.IsDefined(typeof(RecurrencePatternEndType), endType))
			{
				throw new Exception("Unknown recurrence pattern end type: " + endType);
			}
			recurrence.EndType = (RecurrencePatternEndType)endType;

			recurrence.Occurrences = reader.Read32();

			int firstDayOfWeek = reader.Read32();
			// Minus one is accepted and replaced with Monday instead of failing; any other value
			// outside the enum still throws.
			if (firstDayOfWeek == -1)
			{
				Logger.Log(Logger.Level.Warning, "Recurrence pattern has invalid first day of week: " + firstDayOfWeek + " defaulting to Monday");
				firstDayOfWeek = 1; // Monday
			}

			if (!Enum.IsDefined(typeof(RecurrencePatternFirstDayOfWeek), firstDayOfWeek))
			{
				throw new Exception("Unknown first day of week value: " + firstDayOfWeek);
			}
			recurrence.FirstDayOfWeek = (RecurrencePatternFirstDayOfWeek)firstDayOfWeek;

			// The counts are taken as written, with no upper bound, so a corrupt count reads until
			// the data runs out.
			int count = reader.Read32();
			for (int i = 0; i < count; i++)
			{
				recurrence.DeletedInstanceDates.Add(reader.Read32());
			}

			count = reader.Read32();
			for (int i = 0; i < count; i++)
			{
				recurrence.ModifiedInstanceDates.Add(reader.Read32());
			}

			recurrence.StartDate = reader.Read32();
			recurrence.EndDate = reader.Read32();

			// The exception block follows the series end date directly.
			ParseExceptions(recurrence);

			return recurrence;
		}

		/// <summary>
		/// Parses the exceptions.
		/// </summary>
		/// <param name="pattern">The recurrence pattern.</param>
		private void ParseExceptions(RecurrencePattern pattern)
		{
			// Reserved - 0x00003006
			reader.Read32();

			// ReaderWriterVersion2 - 0x00003008
			int readerVersion2 = reader.Read32();

			pattern.StartTime = reader.Read32();
			pattern.EndTime = reader.Read32();

			// Exception Count
			int count = reader.Read16();
			for (int i = 0; i < count; ++i)
			{
				// Fourteen bytes is the fixed part of a record, three 32-bit times and a 16-bit
				// flag word; the variable overrides are not covered by this check.
				if (reader.Available < 14)
				{
					throw new Exception("Recurrence pattern exception data incomplete: " + i);
				}

				RecurrencePatternException ex = new RecurrencePatternException();
				ex.StartDateTime = reader.Read32();
				ex.EndDateTime = reader.Read32();
				ex.OriginalStartDate = reader.Read32();

				// An override flag that is set according to the fields in the schedule plus recurrence attachment
				// that have been changed by the user including the Body
				RecurrencePatternOverride originalFlags = (RecurrencePatternOverride)reader.Read16();
				ex.OriginalFlags = originalFlags;

				ParseExceptionOverrides(ex, originalFlags);
				pattern.Exceptions.Add(ex);
			}

			// Extended exceptions
			// The extended attachment property 0x8220 contains extended exception information. This
			// extended information is contained in extended exception structures (section 2.2.5.3) in
			// the exception information array.
			if (readerVersion2 > 0x3007 && reader.Available >= 8 && pattern.Exceptions.Count > 0)
			{
				// ReservedBlock1Size
				reader.Skip(reader.Read32());

				// Array of extended exception structures (section 2.2.5.3). The number of elements in the
				// array is equal to the value of the ExceptionCount (section 2.2.5.1) field in the
				// recurrence pattern
				foreach (RecurrencePatternException ex in pattern.Exceptions)
				{
					// If the ReaderWriterVersion or ReaderWriterVersion2 (section 2.2.5.1) field is greater
					// than or equal to 0x3009 { set ChangeHighlightExist to 1; }
					if (readerVersion2 >= 0x3009)
					{
						// The block length is read first so that any ChangeHighlight data beyond
						// the first four bytes is skipped; a length under 4 leaves ChangeHighlight
						// null.
						int changeHLen = reader.Read32();
						if (changeHLen >= 4)
						{
							ex.ChangeHighlight = reader.Read32();
							reader.Skip(changeHLen - 4);
						}
					}

					// ReservedBlockEE1Size
					reader.Skip(reader.Read32()); // = 0

					// The repeated times and the Unicode strings appear only when the base record
					// flagged a subject or location.
					if ((ex.OriginalFlags & (RecurrencePatternOverride.Subject | RecurrencePatternOverride.Location)) != 0)
					{
						// StartDateTime
						// EndDateTime
						// OriginalStartDate
						reader.Skip(12);

						if ((ex.OriginalFlags & RecurrencePatternOverride.Subject) != 0)
						{
							ex.Subject = ParseExceptionStringUnicode();
						}

						if ((ex.OriginalFlags & RecurrencePatternOverride.Location) != 0)
						{
							ex.Location = ParseExceptionStringUnicode();
						}

						// ReservedBlockEE2Size
						reader.Skip(reader.Read32()); // = 0
					}
				}

				// ReservedBlock2Size
				reader.Skip(reader.Read32()); // = 0
			}
		}

		/// <summary>
		/// Determines whether the specified flag is set.
		/// </summary>
		/// <returns><c>true</c> if the flag is set; otherwise, <c>false</c>.</returns>
		/// <param name="flags">The flags.</param>
		private bool IsSet(RecurrencePatternOverride flags)
		{
			// The caller masks out a single bit first, so a nonzero result means that bit is
			// present.
			return (int)flags != 0;
		}

		/// <summary>
		/// Parses the exception overrides.
		/// </summary>
		/// <param name="exception">The exception.</param>
		/// <param name="flags">Flags.</param>
		private void ParseExceptionOverrides(RecurrencePatternException exception, RecurrencePatternOverride flags)
		{
			if (IsSet(flags & RecurrencePatternOverride.Subject))
			{
				exception.Subject = ParseExceptionString();
			}

			if (IsSet(flags & RecurrencePatternOverride.MeetingType))
			{
				exception.MeetingType = reader.Read32();
			}

			if (IsSet(flags & RecurrencePatternOverride.ReminderDelta))
			{
				exception.ReminderDelta = reader.Read32();
			}
			if (IsSet(flags & RecurrencePatternOverride.Reminder))
			{
				exception.Reminder = reader.Read32();
			}
			if (IsSet(flags & RecurrencePatternOverride.Location))
			{
				exception.Location = ParseExceptionString();
			}
			if (IsSet(flags & RecurrencePatternOverride.BusyStatus))
			{
				exception.BusyStatus = reader.Read32();
			}
			if (IsSet(flags & RecurrencePatternOverride.Attachment))
			{
				exception.Attachment = reader.Read32();
			}
			if (IsSet(flags & RecurrencePatternOverride.SubType))
			{
				exception.SubType = reader.Read32();
			}
			if (IsSet(flags & RecurrencePatternOverride.Color))
			{
				exception.Color = reader.Read32();
			}
			if (IsSet(flags & RecurrencePatternOverride.ExceptionalBody))
			{
				exception.HasExceptionalBody = true;
			}
		}

		/// <summary>
		/// Parses a single byte character string.
		/// The length is a 2 byte integer length prefix.
		/// There is an additional 2 byte length prefix inside of this.
		/// </summary>
		private string ParseExceptionString()
		{
			// ExceptionStringSize, usually just one more than the following
			int len1 = reader.Read16();

			// Size of the string, not including terminating character
			int len2 = reader.Read16();

			// The first length prefix is read only to advance past it; the second one gives the
			// byte count to read.
			if (len2 == 0)
			{
				return string.Empty;
			}

			// The actual value
			return Encoding.ASCII.GetString(reader.Read(len2));
		}

		/// <summary>
		/// Parses a 2 byte length prefixed UNICODE string.
		/// </summary>
		private string ParseExceptionStringUnicode()
		{
			// The prefix is a count of characters, not bytes, so the read length is doubled; for
			// example, 5 gives 10 bytes.
			int length = reader.Read16();

			if (length == 0)
			{
				return string.Empty;
			}

			// Unicode is 2 bytes per character.
			return Encoding.Unicode.GetString(reader.Read(length * 2));
		}
	}
}
