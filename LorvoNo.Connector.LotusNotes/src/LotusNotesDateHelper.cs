/*
 * Converts Notes date strings to DateTime values, formats DateTime values as round-trip strings
 * without fractional seconds, and strips control characters from text. Parse converts to local
 * time. ParseNoTimeZoneConversion keeps the clock time written in the string and falls back to
 * Parse when DateTimeOffset or its Parse(string) method cannot be found by reflection.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace LorvoNo.Connector.Lotus.Notes {
    public static class LotusNotesDateHelper {
        public static DateTime Parse(string date) {
            return DateTime.Parse(date);
        }

        public static DateTime ParseNoTimeZoneConversion(string date) {
            // DateTimeOffset is looked up by name, so each step that returns null leads to the
            // fallback call to Parse at the end.
            Type dateTimeOffset = Type.GetType("System.DateTimeOffset");
            if (dateTimeOffset != null) {
                var parse = dateTimeOffset.GetMethod("Parse", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static, null, new Type[] { typeof(string) }, null);
                if (parse != null) {
                    var dateTimeOffsetOfData = parse.Invoke(null, new object[] { date });
                    if (dateTimeOffsetOfData != null) {
                        // The DateTime property of a DateTimeOffset is the written clock time with
                        // the offset dropped and Kind Unspecified, so "10:00+05:00" gives 10:00
                        // whatever the machine's zone is.
                        DateTime dateTimeOfDate = (DateTime)dateTimeOffsetOfData.GetType().GetProperty("DateTime").GetValue(dateTimeOffsetOfData, null);
                        return dateTimeOfDate;
                    }
                }
            }
            return Parse(date);
        }

        public static String ToString(DateTime date) {
            // Unspecified values are relabelled as Local without changing ticks, so the "o" format
            // writes the machine's offset instead of none.
            if (date.Kind == DateTimeKind.Unspecified) date = new DateTime(date.Ticks, DateTimeKind.Local);
            // Removes the fractional seconds, so "…T10:00:00.1234567+01:00" becomes
            // "…T10:00:00+01:00".
            return Regex.Replace(date.ToString("o"), "\\.[0-9]+", "");
        }

        public static String CleanString(String value) {
            StringBuilder buffer;

            if (value == null) {
                return null;
            }

            buffer = new StringBuilder();
            foreach (var ch in value) {
                // Characters below 32 are dropped unless they are whitespace, such as tab, line
                // feed and carriage return.
                if (ch >= 32 || Char.IsWhiteSpace(ch)) {
                    buffer.Append(ch);
                }
            }
            return buffer.ToString();
        }
    }
}
