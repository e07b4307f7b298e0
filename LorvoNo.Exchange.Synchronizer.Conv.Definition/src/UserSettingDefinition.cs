/*
 * Stores settings as section/key/value string triples, with typed Get and Set extensions over a
 * settings list; values stay text and are converted on each read.
 */
namespace LorvoNo.Exchange.Synchronizer.Conv.Definition
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    public class UserSettingDefinition
    {
        [XmlAttribute]
        public String Section { get; set; }
        [XmlAttribute]
        public String Key { get; set; }
        [XmlAttribute]
        public String Value { get; set; }
    }

    public static class UserSettingsExtensions
    {
        public static T Get<T>(this IEnumerable<UserSettingDefinition> settings, String section, String key, T defaultValue = default(T))
        {
            // Section and key match ignoring case under the current culture, and the first
            // duplicate in list order wins; Value "42" read as Int32 yields 42, while unparsable
            // text throws.
            var definition = settings.FirstOrDefault(setting =>
                String.Compare(setting.Key, key, true) == 0
                && String.Compare(setting.Section, section, true) == 0);
            // Only a missing entry or value yields defaultValue; a stored 0 or false is returned as saved.
            return definition == null || definition.Value == null ? defaultValue : (T)Convert.ChangeType(definition.Value, typeof(T));
        }

        public static void Set<T>(this IList<UserSettingDefinition> settings, String section, String key, T value)
        {
            // Set needs IList to append, and it uses the same case-insensitive lookup, so a
            // different-case key overwrites the existing entry rather than adding another.
            var definition = settings.FirstOrDefault(setting =>
                String.Compare(setting.Key, key, true) == 0
                && String.Compare(setting.Section, section, true) == 0);
            if (definition != null)
            {
                // Convert.ToString uses the current culture and turns a null value into an empty
                // string, so a later Get finds the entry and converts "" instead of returning the
                // default.
                definition.Value = Convert.ToString(value);
            }
            else
            {
                settings.Add(new UserSettingDefinition
                {
                    Section = section,
                    Key = key,
                    Value = Convert.ToString(value)
                });
            }
        }
    }
}
