using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Common {
    
    
    /// <summary>
    /// Handles list values that carry several languages as CODE:"text" pairs, for example
    /// US:"Yes";NO:"Ja".
    /// </summary>
    public static class ListInternationalizationSupport {
        
        public static string DefaultLanguage = "US";
        
        /// <summary>
        /// When set, this takes precedence over DefaultLanguage for calls that pass no language.
        /// </summary>
        public static string SelectedLanguage = null;
        
        /// <summary>
        /// Get all items in a list respecting the language format if present.
        /// </summary>
        /// <param name="value">String value max 1024 characters, or NULL if no value are stored.</param>
        public static IEnumerable<string> GetAllItems(string value) {
            // Null, empty or plain text without a language pair is returned as a single item
            // unchanged.
            if ((string.IsNullOrEmpty(value) || !value.Contains(":\""))) {
                yield return value;
                yield break;
            }
            // Codes must be uppercase letters or digits; a text cannot contain a double quote,
            // since it ends at the next one.
            foreach (Match match in Regex.Matches(value, "([A-Z0-9]+)\\s*:\\s*\"([^\"]*)\"\\s*(;|)")) {
                if ((match.Groups.Count >= 3)) {
                    yield return match.Groups[2].Value;
                }
            }
        }
        
        /// <summary>
        /// Convert an internationalized item to the supplied language.
        /// </summary>
        /// <param name="value">String value max 1024 characters, or NULL if no value are stored.</param>
        /// <param name="language">Language code (two characters ISO).</param>
        public static string ConvertItem(string value, string language = null) {
            if ((string.IsNullOrEmpty(value) || !value.Contains(":\""))) {
                return value;
            }
            try {
                if ((string.IsNullOrEmpty(language) == true)) {
                    language = (SelectedLanguage ?? DefaultLanguage);
                }
                // Codes are compared in lowercase, so "us" and "US" match.
                language = language.ToLower();
                string defaultLanguage = DefaultLanguage.ToLower();
                string defaultText = null;
                foreach (Match match in Regex.Matches(value, "([A-Z0-9]+)\\s*:\\s*\"([^\"]*)\"\\s*(;|)")) {
                    if ((match.Groups.Count >= 3)) {
                        string foundLanguage = match.Groups[1].Value.Trim().ToLower();
                        if ((foundLanguage == language)) {
                            return match.Groups[2].Value;
                        }
                        else if ((foundLanguage == defaultLanguage)) {
                            defaultText = match.Groups[2].Value;
                        }
                    }
                }
                // An exact language match wins; otherwise the default language's text; otherwise
                // the raw stored string.
                return (defaultText ?? value);
            }
            catch {
                return value;
            }
        }
    }
}
