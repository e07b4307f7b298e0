/*
 * Decodes a time zone blob into a TimeZoneEx. It reads three 32-bit biases, then for standard and
 * then daylight a 16-bit year followed by eight 16-bit date fields. TimeZoneWriter emits this same
 * layout.
 */
using System;
using LorvoNo.Connector.Exchange.Proxy.Common;

namespace LorvoNo.Connector.Agents.Exchange.Common
{
    public static class TimeZoneReader
    {
        public static TimeZoneEx Parse(byte[] timezoneData)
        {
            var reader = new BinaryReader(timezoneData);

            // Object initializers run in written order, so this property order is the byte order;
            // reordering misreads every later field.
            return new TimeZoneEx
            {
                Bias = reader.Read32(),
                StandardBias = reader.Read32(),
                DaylightBias = reader.Read32(),
                StandardYear = reader.Read16(),
                StandardDate = ParseDate(reader),
                DaylightYear = reader.Read16(),
                DaylightDate = ParseDate(reader),
            };
        }

        /// <summary>
        /// Consumes sixteen bytes.
        /// </summary>
        private static TimeZoneDate ParseDate(BinaryReader reader)
        {
            return new TimeZoneDate
            {
                Year = reader.Read16(),
                Month = reader.Read16(),
                DayOfWeek = reader.Read16(),
                Day = reader.Read16(),
                Hour = reader.Read16(),
                Minute = reader.Read16(),
                Second = reader.Read16(),
                MilliSeconds = reader.Read16(),
            };
        }
    }
}
