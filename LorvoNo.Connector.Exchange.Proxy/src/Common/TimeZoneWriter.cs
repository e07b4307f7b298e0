using System;

namespace LorvoNo.Connector.Exchange.Proxy.Common
{
	public static class TimeZoneWriter
	{
		/// <summary>
		/// Writes the same byte layout TimeZoneReader parses, 48 bytes in all; int fields are cut
		/// down to 16 or 32 bits.
		/// </summary>
		public static byte[] Write(TimeZoneEx timezone)
		{
			BinaryWriter writer = new BinaryWriter();

			writer.Write32(timezone.Bias);
			writer.Write32(timezone.StandardBias);
			writer.Write32(timezone.DaylightBias);
			
			writer.Write16(timezone.StandardYear);
			WriteDate(writer, timezone.StandardDate);

			writer.Write16(timezone.DaylightYear);
			WriteDate(writer, timezone.DaylightDate);

			return writer.GetData();
		}

		static void WriteDate(BinaryWriter writer, TimeZoneDate date)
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
