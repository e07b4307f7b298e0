/*
 * Serializes a TimeZoneEx into the layout TimeZoneReader parses. That is 12 bytes of biases, then
 * a 2-byte year and a 16-byte date for standard and again for daylight, 48 bytes in all.
 */
using System;
using LorvoNo.Connector.Exchange.Proxy.Common;

namespace LorvoNo.Connector.Agents.Exchange.Common
{
    public static class TimeZoneWriter
    {
        public static byte[] Write(TimeZoneEx timezone)
        {
            var writer = new BinaryWriter();
            writer.Write32(timezone.Bias);
            writer.Write32(timezone.StandardBias);
            writer.Write32(timezone.DaylightBias);
            writer.Write16(timezone.StandardYear);
            WriteDate(writer, timezone.StandardDate);
            writer.Write16(timezone.DaylightYear);
            WriteDate(writer, timezone.DaylightDate);

            return writer.GetData();
        }

        /// <summary>
        /// The field order must match TimeZoneReader.ParseDate, or values read back shift.
        /// </summary>
        private static void WriteDate(BinaryWriter writer, TimeZoneDate date)
        {
            writer.Write16(date.Year);
            writer.Write16(date.Month);
            writer.Write16(date.DayOfWeek);
            writer.Write16(date.Day);
            writer.Write16(date.Hour);
            writer.Write16(date.Minute);
            writer.Write16(date.Second);
            writer.Write16(date.MilliSeconds);
        }
    }
}
