using System;
using System.IO;
using System.Text;

namespace LorvoNo.Connector.Exchange.Proxy.Recurrence
{
	using Common;

	/// <summary>
	/// Recurrence pattern writer.
	/// </summary>
	public class RecurrencePatternWriter
	{
		/// <summary>
		/// The recurrence pattern.
		/// </summary>
		private RecurrencePattern pattern;

		/// <summary>
		/// The binary writer.
		/// </summary>
		private BinaryWriter writer;

		/// <summary>
		/// Initializes a new instance of the <see cref="RecurrencePatternWriter"/> class.
		/// </summary>
		/// <param name="pattern">Recurrence pattern.</param>
		public RecurrencePatternWriter(RecurrencePattern pattern)
		{
			this.pattern = pattern;
		}

		/// <summary>
		/// Serialize the recurrence pattern.
		/// </summary>
		/// <returns>The serialized recurrence pattern.</returns>
		public byte[] Serialize()
		{
			writer = new BinaryWriter();

			writer.Write32(0x30043004);

			writer.Write16((int)pattern.Frequency);
			writer.Write16((int)pattern.PatternType);
			writer.Write16((int)pattern.CalendarType);

			writer.Write32(pattern.FirstDateTime);
			writer.Write32(pattern.Period);

			writer.Write32(pattern.SlidingFlag);

			switch (pattern.PatternType)
			{
				case RecurrencePatternType.Week:
				case RecurrencePatternType.Month:
				case RecurrencePatternType.MonthEnd:
				case RecurrencePatternType.HjMonth:
				case RecurrencePatternType.HjMonthEnd:
					{
						writer.Write32(pattern.DateMask);
						break;
					}

				case RecurrencePatternType.MonthNth:
				case RecurrencePatternType.HjMonthNth:
					{
						writer.Write32(pattern.DateMask);
						writer.Write32((int)pattern.NthIndex);
						break;
					}
			}

			writer.Write32((int)pattern.EndType);
			writer.Write32(pattern.Occurrences);
			writer.Write32((int)pattern.FirstDayOfWeek);

			writer.Write32(pattern.DeletedInstanceDates.Count);
			foreach (var deletedDate in pattern.DeletedInstanceDates)
			{
				writer.Write32(deletedDate);
			}

			writer.Write32(pattern.ModifiedInstanceDates.Count);
			foreach (var modifiedDate in pattern.ModifiedInstanceDates)
			{
				writer.Write32(modifiedDate);
			}

			writer.Write32(pattern.StartDate);
			writer.Write32(pattern.EndDate);

			SerializeExceptions();

			return writer.GetData();
		}

		/// <summary>
		/// Serialize the recurrence pattern exceptions.
		/// </summary>
		private void SerializeExceptions()
		{
			// The writer always writes 0x3009. The reader therefore expects ChangeHighlight
			// blocks, which is why each exception below writes one.
			writer.Write32(0x3006); // Reserved - ifType = 0(32-bits)
			writer.Write32(0x3009); // Reader/Writer version - ifType = 0(32 - bits)

			// StartTime - ifType = 0 (32-bits) "The minute representation of the time"
			writer.Write32(pattern.StartTime);

			// EndTime - ifType = 0 (32-bits) "The minute representation of the time"
			writer.Write32(pattern.EndTime);

			// ExceptionCount - ifType = 0 (16-bits) "The number of exceptions in the ExceptionInfo array"
			// Exception structures - ExceptionCount occurrences - "Recurrence exception structures"
			writer.Write16(pattern.Exceptions.Count);
			foreach (var exception in pattern.Exceptions)
			{
				writer.Write32(exception.StartDateTime); // StartDateTime
				writer.Write32(exception.EndDateTime); // EndDateTime
				writer.Write32(exception.OriginalStartDate); // OriginalStartDate
				SerializeExceptionOverrides(exception);
			}

			// ReservedBlock1Size = 0
			writer.Write32(0);

			foreach (var exception in pattern.Exceptions)
			{
				// The fixed length of 4 matches the reader, which reads four bytes and skips the
				// length minus 4.
				writer.Write32(4); // ReservedBlockESize = 4
				writer.Write32(exception.ChangeHighlight.GetValueOrDefault()); // ChangeHighlight
				writer.Write32(0); // ReservedBlockE1Size = 0

				// This must test the same null conditions as DetermineExceptionOverrides, because
				// the reader uses the base flags to decide whether this section exists.
				if (exception.Subject != null || exception.Location != null)
				{
					writer.Write32(exception.StartDateTime); // StartDateTime
					writer.Write32(exception.EndDateTime); // EndDateTime
					writer.Write32(exception.OriginalStartDate); // OriginalStartDate

					if (exception.Subject != null)
					{
						SerializeExceptionStringUnicode(exception.Subject); // WideCharSubject
					}


					if (exception.Location != null)
					{
						SerializeExceptionStringUnicode(exception.Location); // WideCharLocation
					}

					writer.Write32(0); // ReservedBlockE2Size = 0
				}
			}

			writer.Write32(0); // ReservedBlockE3Size = 0
		}

		/// <summary>
		/// Serializes exception overrides.
		/// </summary>
		/// <param name="exception">The exception.</param>
		private void SerializeExceptionOverrides(RecurrencePatternException exception)
		{
			// The flag word is written before the payloads, and the payloads follow in flag order;
			// the reader depends on both.
			RecurrencePatternOverride overrides = DetermineExceptionOverrides(exception);

			writer.Write16((int)overrides);
			if (exception.Subject != null)
			{
				SerializeExceptionString(exception.Subject);
			}

			if (exception.MeetingType.HasValue)
			{
				writer.Write32(exception.MeetingType.Value);
			}

			if (exception.ReminderDelta.HasValue)
			{
				writer.Write32(exception.ReminderDelta.Value);
			}

			if (exception.Reminder.HasValue)
			{
				writer.Write32(exception.Reminder.Value);
			}

			if (exception.Location != null)
			{
				SerializeExceptionString(exception.Location);
			}

			if (exception.BusyStatus.HasValue)
			{
				writer.Write32(exception.BusyStatus.Value);
			}

			if (exception.Attachment.HasValue)
			{
				writer.Write32(exception.Attachment.Value);
			}

			if (exception.SubType.HasValue)
			{
				writer.Write32(exception.SubType.Value);
			}

			if (exception.Color.HasValue)
			{
				writer.Write32(exception.Color.Value);
			}

			// No data for ExceptionalBody
		}

		/// <summary>
		/// Determines overrides for the exception.
		/// </summary>
		/// <returns>The exception overrides.</returns>
		/// <param name="exception">Exception.</param>
		private RecurrencePatternOverride DetermineExceptionOverrides(RecurrencePatternException exception)
		{
			RecurrencePatternOverride overrides = RecurrencePatternOverride.Null;

			if (exception.Subject != null)
			{
				overrides |= RecurrencePatternOverride.Subject;
			}
			if (exception.MeetingType != null)
			{
				overrides |= RecurrencePatternOverride.MeetingType;
			}
			if (exception.ReminderDelta.HasValue)
			{
				overrides |= RecurrencePatternOverride.ReminderDelta;
			}
			if (exception.Reminder.HasValue)
			{
				overrides |= RecurrencePatternOverride.Reminder;
			}
			if (exception.Location != null)
			{
				overrides |= RecurrencePatternOverride.Location;
			}
			if (exception.BusyStatus.HasValue)
			{
				overrides |= RecurrencePatternOverride.BusyStatus;
			}
			if (exception.Attachment.HasValue)
			{
				overrides |= RecurrencePatternOverride.Attachment;
			}
			if (exception.SubType.HasValue)
			{
				overrides |= RecurrencePatternOverride.SubType;
			}
			if (exception.Color.HasValue)
			{
				overrides |= RecurrencePatternOverride.Color;
			}
			if (exception.HasExceptionalBody)
			{
				overrides |= RecurrencePatternOverride.ExceptionalBody;
			}

			return overrides;
		}

		/// <summary>
		/// Serializes a 2 byte length prefixed string, twice.
		/// </summary>
		/// <param name="value">The string.</param>
		private void SerializeExceptionString(string value)
		{
			// The outer size is one more than the inner length. Non-ASCII characters become '?'
			// and the lengths count the encoded bytes.
			byte[] bytes = Encoding.ASCII.GetBytes(value);
			writer.Write16(bytes.Length + 1);
			writer.Write16(bytes.Length);
			writer.Write(bytes);
		}

		/// <summary>
		/// Serializes a 2 byte length prefixed UNICODE string.
		/// </summary>
		/// <param name="value">The string.</param>
		private void SerializeExceptionStringUnicode(string value)
		{
			// This writes a character count; the reader doubles it to get the byte count.
			writer.Write16(value.Length);
			writer.Write(Encoding.Unicode.GetBytes(value));
		}
	}
}
