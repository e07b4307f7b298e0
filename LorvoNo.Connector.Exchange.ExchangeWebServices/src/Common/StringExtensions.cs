using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices
{
    /// <summary>
    /// Body text conversions for items written as HTML, and the clean-up of text sent in requests
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Encodes plain text as HTML, line breaks as br
        /// </summary>
        public static string ToHtml(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            return WebUtility.HtmlEncode(text).Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "<br/>");
        }

        /// <summary>
        /// Turns an HTML body into plain text: block ends and br become line breaks, tags are dropped
        /// and entities decoded
        /// </summary>
        public static string ToTextFromHtml(this string html)
        {
            if (string.IsNullOrEmpty(html))
                return string.Empty;

            string text = Regex.Replace(html, @"<(head|style|script)[^>]*>.*?</\1\s*>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, @"<br\s*/?>|</p\s*>|</div\s*>|</tr\s*>|</li\s*>", "\r\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]*>", string.Empty);
            text = Regex.Replace(text, @"[ \t]*\r?\n", "\r\n");
            return WebUtility.HtmlDecode(text).Trim();
        }

        /// <summary>
        /// Drops the characters that XML 1.0 does not allow
        /// </summary>
        public static string SanitizeXmlString(this string value)
        {
            if (value == null)
                return null;

            var buffer = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (char.IsHighSurrogate(c) && i + 1 < value.Length && char.IsLowSurrogate(value[i + 1]))
                {
                    buffer.Append(c).Append(value[++i]);
                }
                else if (c == 0x9 || c == 0xA || c == 0xD || (c >= 0x20 && c <= 0xD7FF) || (c >= 0xE000 && c <= 0xFFFD))
                {
                    buffer.Append(c);
                }
            }
            return buffer.ToString();
        }
    }
}
