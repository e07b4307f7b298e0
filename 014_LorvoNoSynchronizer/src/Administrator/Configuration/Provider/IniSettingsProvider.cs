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

        /// <summary>
        /// Both calls go to the Windows profile API, which reads and writes the file itself each
        /// time; nothing is cached here.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = false)]
        private static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName);

        [DllImport("kernel32.dll")]
        private static extern bool WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

        public string Get(string section, string key, string defaultValue)
        {
            // The buffer holds at most 511 characters plus the terminator; longer values come back
            // cut short without any error.
            var value = new StringBuilder(512);
            GetPrivateProfileString(section, key, defaultValue, value, (uint)value.Capacity, fileName);
            return value.ToString();
        }

        public string Get(string section, string key)
        {
            return Get(section, key, string.Empty);
        }

        public void Set(string section, string key, string value)
        {
            // The return value is ignored, so a failed write goes unreported.
            WritePrivateProfileString(section, key, value, fileName);
        }

        public int GetInt(string section, string key)
        {
            int result = 0;
            // Unparsable text leaves the result at 0, so a bad entry reads the same as a missing
            // key.
            int.TryParse(Get(section, key, "0"), out result);
            return result;
        }

        public void SetInt(string section, string key, int value)
        {
            Set(section, key, value.ToString());
        }
    }
}
