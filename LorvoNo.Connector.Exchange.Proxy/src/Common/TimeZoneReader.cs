/*
 * Decodes a binary time zone record into TimeZoneEx: three 32-bit biases, then for standard time
 * and daylight time a 16-bit year followed by an eight-field date, 48 bytes in all.
 */
namespace LorvoNo.Connector.Exchange.Proxy.Common
{
	public static class TimeZoneReader
	{
		public static TimeZoneEx Parse(byte[] timezoneData)
		{
			BinaryReader reader = new BinaryReader(timezoneData);
			TimeZoneEx timezone = new TimeZoneEx();

			// The read order is fixed; reading any field out of order would shift every field
			// after it.
			timezone.Bias = reader.Read32();
			timezone.StandardBias = reader.Read32();
			timezone.DaylightBias = reader.Read32();
			timezone.StandardYear = reader.Read16();
			timezone.StandardDate = ParseDate(reader);
			timezone.DaylightYear = reader.Read16();
			timezone.DaylightDate = ParseDate(reader);

			return timezone;
		}

		/// <summary>
		/// Reads 16 bytes as eight 16-bit values in this field order, which matches the order
		/// TimeZoneWriter writes.
		/// </summary>
		static TimeZoneDate ParseDate(BinaryReader reader)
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
