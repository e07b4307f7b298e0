/*
 * Reads and writes key=value entries grouped under [section] headers in one INI file. On Windows
 * NT it calls the kernel32 profile functions; on other platforms it reads the whole file, locates
 * the entry with Find, and rewrites the file on every Set. No state is kept between calls besides
 * the file name, so every call goes to the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace LorvoNo.Synchronizer.Administrator.Configuration.Provider
{
    public class IniSettingsProvider
    {
        private string fileName;

        public IniSettingsProvider(string fileName)
        {
            this.fileName = fileName;
        }

        [DllImport("kernel32.dll", SetLastError = false)]
        private static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName);

        [DllImport("kernel32.dll")]
        private static extern bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

        // Where there is no Windows profile API (Mono on Linux), the file is read and written here.
        private static readonly bool profileApi = Environment.OSVersion.Platform == PlatformID.Win32NT;

        public string Get(string section, string key, string defaultValue)
        {
            if (!profileApi)
            {
                string[] lines = File.Exists(fileName) ? File.ReadAllLines(fileName) : new string[0];
                int index = Find(lines, section, key);
                // Everything after the first '=' is the value, so "Path = a=b" yields "a=b".
                return index < 0 ? defaultValue : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
            }
            // The value is copied into a 512-character buffer, so longer values come back cut
            // short.
            var value = new StringBuilder(512);
            GetPrivateProfileString(section, key, defaultValue, value, (uint)value.Capacity, fileName);
            return value.ToString();
        }

        public string Get(string section, string key)
        {
            // Missing keys read as an empty string.
            return Get(section, key, string.Empty);
        }

        public void Set(string section, string key, string value)
        {
            if (!profileApi)
            {
                List<string> lines = File.Exists(fileName) ? File.ReadAllLines(fileName).ToList() : new List<string>();
                int index = Find(lines.ToArray(), section, key);
                if (index >= 0)
                    lines[index] = key + "=" + value;
                else
                {
                    // The header must match exactly after trimming, ignoring case; inserting
                    // directly after it puts new keys first in their section.
                    int start = lines.FindIndex(l => string.Equals(l.Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase));
                    if (start < 0)
                        lines.Add("[" + section + "]");
                    // When no header exists, it was just appended, so lines.Count places the key
                    // right after it.
                    lines.Insert(start < 0 ? lines.Count : start + 1, key + "=" + value);
                }
                File.WriteAllLines(fileName, lines);
                return;
            }
            WritePrivateProfileString(section, key, value, fileName);
        }

        /// <summary>
        /// The line of the key in the section (both without case), or -1.
        /// </summary>
        private static int Find(string[] lines, string section, string key)
        {
            bool inSection = false;
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                else if (inSection && line.IndexOf('=') > 0 && string.Equals(line.Substring(0, line.IndexOf('=')).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        public int GetInt(string section, string key)
        {
            int result = 0;
            // TryParse leaves 0 on failure, so "12a" or a missing key both give 0.
            int.TryParse(Get(section, key, "0"), out result);
            return result;
        }

        public void SetInt(string section, string key, int value)
        {
            Set(section, key, value.ToString());
        }
    }
}
