/*
 * Decodes a recurrence blob in one forward pass. ParsePattern reads a header with validated enum
 * fields, the deleted and modified date lists and the series range, then hands the same reader
 * position to ParseExceptions. ParseExceptions reads one fixed record per exception, using
 * ParseExceptionOverrides for the flagged fields. For newer data versions it then makes a second
 * pass over an extended section that is matched to the exceptions by order. Every read advances
 * the shared reader, so call order and read order must match the data layout exactly; one wrong
 * read shifts every later field.
 */
using System;
using System.Linq;
using System.Text;
using LorvoNo.Connector.Agents.Exchange.Common;
using CalbeNia.Journalling;

namespace LorvoNo.Connector.Agents.Exchange.Recurrence
{
    /// <summary>
    /// Parses a binary blob as a recurrence pattern (includes exceptions etc)
    /// </summary>
    public class RecurrencePatternReader
    {
        /// <summary>
        /// Single cursor shared by all parse methods and never reset. Calling ParsePattern a second
        /// time on the same instance starts wherever the first call stopped.
        /// </summary>
        private BinaryReader reader;

        public RecurrencePatternReader(byte[] patternData)
        {
            this.reader = new BinaryReader(patternData);
        }

        public RecurrencePattern ParsePattern()
        {
            RecurrencePattern result = new RecurrencePattern();

            // The first 32-bit value must equal this fixed marker; otherwise parsing stops with an
            // exception before any field is filled.
            if (reader.Read32() != 0x30043004)
            {
                throw new Exception("Reader/Writer version incorrect");
            }

            int frequency = reader.Read16();
            // Each enum-typed field is read as a number and checked with Enum.IsDefined, so an
            // unknown value throws and aborts the whole parse rather than being stored.
            if (!Enum.IsDefined(typeof(RecurrencePatternFrequency), frequency))
            {
                throw new Exception("Unknown recurrence pattern frequency: " + frequency);
            }

            result.Frequency = (RecurrencePatternFrequency)frequency;

            int patternType = reader.Read16();
            if (!Enum.IsDefined(typeof(RecurrencePatternType), patternType))
            {
                throw new Exception("Unknown pattern type: " + patternType);
            }

            result.PatternType = (RecurrencePatternType)patternType;

            int calType = reader.Read16();
            if (!Enum.IsDefined(typeof(RecurrencePatternCalendarType), calType))
            {
                throw new Exception("Unknown recurrence calendar type: " + calType);
            }

            result.CalendarType = (RecurrencePatternCalendarType)calType;
            result.FirstDateTime = reader.Read32();
            result.Period = reader.Read32();
            result.SlidingFlag = reader.Read32();

            // How many values follow depends on the pattern type. Week and month-style types read
            // one date mask, and Nth-month types read a mask plus an Nth index. Minute, or any
            // type not listed, reads nothing extra.
            switch (result.PatternType)
            {
                case RecurrencePatternType.Week:
                case RecurrencePatternType.Month:
                case RecurrencePatternType.MonthEnd:
                case RecurrencePatternType.HjMonth:
                case RecurrencePatternType.HjMonthEnd:
                    result.DateMask = reader.Read32();
                    break;

                case RecurrencePatternType.MonthNth:
                case RecurrencePatternType.HjMonthNth:
                    result.DateMask = reader.Read32();

                    int nthIndex = reader.Read32();
                    if (!Enum.IsDefined(typeof(RecurrencePatternNthIndex), nthIndex))
                    {
                        throw new Exception("Unknown recurrence N index: " + nthIndex);
                    }

                    result.NthIndex = (RecurrencePatternNthIndex)nthIndex;
                    break;

                case RecurrencePatternType.Minute:
                    break;
            }

            int endType = reader.Read32();
            if (!Enum.IsDefined(typeof(RecurrencePatternEndType), endType))
            {
                throw new Exception("Unknown recurrence pattern end type: " + endType);
            }

            result.EndType = (RecurrencePatternEndType)endType;
            result.Occurrences = reader.Read32();

            int firstDayOfWeek = reader.Read32();
            // A value of -1 is not treated as an error: it is logged as a warning and replaced by
            // 1, which must still pass the enum check below.
            if (firstDayOfWeek == -1)
            {
                Logger.Log(Logger.Level.Warning, "Recurrence pattern has invalid first day of week: " + firstDayOfWeek + " defaulting to Monday");
                firstDayOfWeek = 1;
            }
            if (!Enum.IsDefined(typeof(RecurrencePatternFirstDayOfWeek), firstDayOfWeek))
            {
                throw new Exception("Unknown first day of week value: " + firstDayOfWeek);
            }

            result.FirstDayOfWeek = (RecurrencePatternFirstDayOfWeek)firstDayOfWeek;

            // Each list is prefixed by its 32-bit count; a count of 0 or a negative count adds
            // nothing.
            int delCount = reader.Read32();
            for (int x = 0; x < delCount; ++x)
            {
                result.DeletedInstanceDates.Add(reader.Read32());
            }

            int modCount = reader.Read32();
            for (int x = 0; x < modCount; ++x)
            {
                result.ModifiedInstanceDates.Add(reader.Read32());
            }

            result.StartDate = reader.Read32();
            result.EndDate = reader.Read32();

            this.ParseExceptions(result);

            return result;
        }

        private void ParseExceptions(RecurrencePattern pattern)
        {
            // The first value is read only to move past it. The second is kept as a data version
            // that decides below whether the extended section is read.
            reader.Read32(); // blob count
            int validation = reader.Read32();
            pattern.StartTime = reader.Read32();
            pattern.EndTime = reader.Read32();


            int exceptCount = reader.Read16();
            for (int x = 0; x < exceptCount; ++x)
            {
                // Each fixed exception record needs at least 14 bytes, e.g. 4+4+4+2 for three
                // 32-bit values plus the 16-bit override mask. The fields read by
                // ParseExceptionOverrides come after those 14 bytes and are not counted here.
                if (reader.Available < 14)
                {
                    throw new Exception("Recurrence pattern exception data incomplete: " + x);
                }
                RecurrencePatternException exception = new RecurrencePatternException();
                exception.StartDateTime = reader.Read32();
                exception.EndDateTime = reader.Read32();
                exception.OriginalStartDate = reader.Read32();

                RecurrencePatternOverride over = (RecurrencePatternOverride)reader.Read16();
                exception.OriginalFlags = over;
                this.ParseExceptionOverrides(exception, over);

                pattern.Exceptions.Add(exception);
            }

            // now parse in the blob
            if (validation > 0x3006 && !reader.Eof && pattern.Exceptions.Count > 0)
            {
                reader.Skip(reader.Read32());
                
                foreach (RecurrencePatternException exception in pattern.Exceptions)
                {
                    // The change highlight block is present from version 0x3009, and its size
                    // includes the 4-byte value. A size of 8 reads the value and skips 4 more
                    // bytes; a size below 4 reads nothing more and leaves ChangeHighlight null.
                    if (validation >= 0x3009) // at least
                    {
                        int chSize = reader.Read32();
                        if (chSize >= 4)
                        {
                            exception.ChangeHighlight = reader.Read32();
                            reader.Skip(chSize - 4);
                        }
                    }
                    
                    // skip reserved block 1
                    reader.Skip(reader.Read32());

                    // Subject and location blocks exist here only for exceptions whose override
                    // mask has either bit set.
                    if (this.IsSet(exception.OriginalFlags & (RecurrencePatternOverride.Subject | RecurrencePatternOverride.Location)))
                    {
                        reader.Skip(12); // skip reserved 2

                        if (this.IsSet(exception.OriginalFlags & RecurrencePatternOverride.Subject))
                        {
                            exception.Subject = this.ParseExceptionStringUnicode();
                        }

                        if (this.IsSet(exception.OriginalFlags & RecurrencePatternOverride.Location))
                        {
                            exception.Location = this.ParseExceptionStringUnicode();
                        }

                        reader.Skip(reader.Read32()); // skip node block
                    }
                }

                // following blocks skipped as they are not required for the types of recurrence we want to support
                // - Reserved block 2
                // - Start date wall offset
                // - End date wall offset / end area
                reader.Skip(reader.Read32()); // protect against bad alignment
            }
        }

        /// <summary>
        /// Takes the flags already masked with one or more override bits and reports whether any of
        /// those bits was set.
        /// </summary>
        private bool IsSet(RecurrencePatternOverride product)
        {
            return (uint)product != 0;
        }

        /// <summary>
        /// Fields are read in a fixed order that matches the data layout, each only when its bit is
        /// set. The ExceptionalBody bit only marks the exception and reads no bytes.
        /// </summary>
        private void ParseExceptionOverrides(RecurrencePatternException exception, RecurrencePatternOverride flags)
        {
            if (this.IsSet(flags & RecurrencePatternOverride.Subject))
            {
                exception.Subject = this.ParseExceptionString();
            }

            if (this.IsSet(flags & RecurrencePatternOverride.MeetingType))
            {
                exception.MeetingType = reader.Read32();
            }

            if (this.IsSet(flags & RecurrencePatternOverride.ReminderDelta))
            {
                exception.ReminderDelta = reader.Read32();
            }

            if (this.IsSet(flags & RecurrencePatternOverride.Reminder))
            {
                exception.Reminder = reader.Read32();
            }

            if (this.IsSet(flags & RecurrencePatternOverride.Location))
            {
                exception.Location = this.ParseExceptionString();
            }

            if (this.IsSet(flags & RecurrencePatternOverride.BusyStatus))
            {
                exception.BusyStatus = reader.Read32();
            }

            if (this.IsSet(flags & RecurrencePatternOverride.Attachment))
            {
                exception.Attachment = reader.Read32();
            }

            if (this.IsSet(flags & RecurrencePatternOverride.SubType))
            {
                exception.SubType = reader.Read32();
            }

            if (this.IsSet(flags & RecurrencePatternOverride.Color))
            {
                exception.Color = reader.Read32();
            }

            if (this.IsSet(flags & RecurrencePatternOverride.ExceptionalBody))
            {
                exception.HasExceptionalBody = true;
            }
        }

        /// <summary>
        /// Reads two 16-bit values and uses the second as the byte count, decoding that many bytes
        /// as ASCII. A count of 0 returns an empty string without reading further.
        /// </summary>
        private string ParseExceptionString()
        {
            int length2 = reader.Read16();
            int length = reader.Read16();

            if (length == 0)
            {
                return string.Empty;
            }

            return Encoding.ASCII.GetString(reader.Read(length));
        }

        /// <summary>
        /// The 16-bit prefix counts UTF-16 characters, so twice that many bytes are read; e.g. a
        /// length of 6 reads 12 bytes.
        /// </summary>
        private string ParseExceptionStringUnicode()
        {
            int length = reader.Read16();

            if (length == 0)
            {
                return string.Empty;
            }

            return Encoding.Unicode.GetString(reader.Read(length * 2));
        }
    }
}
