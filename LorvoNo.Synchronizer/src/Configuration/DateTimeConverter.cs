/*
 * Rebuilds a UTC DateTime from two 32-bit halves of a tick count, clamping any result below
 * DateTime.MinValue.
 */
using System;

namespace LorvoNo.Synchronizer.Configuration
{
    public static class DateTimeConverter
    {
        public static DateTime ToDateTime(int hi, int lo)
        {
            unchecked
            {
                // Casting through uint stops sign extension, so a negative lo adds its raw 32
                // bits.
                ulong x1 = (uint)hi;
                ulong x2 = (uint)lo;

                // For example, hi=1 and lo=5 give 4294967301 ticks, and a negative hi wraps
                // negative and is clamped.
                long value = (long)x1 * 4294967296L + (long)x2;

                if (value < DateTime.MinValue.Ticks)
                {
                    value = DateTime.MinValue.Ticks;
                }

                return new DateTime(value, DateTimeKind.Utc);
            }
        }
    }
}
