/*
 * Resolves a per-user settings folder under the roaming or local application data root, chosen by
 * UseLocalAppData and named by ConfigurationName, and creates the folder on demand so callers can
 * write files there at once.
 */
using System.IO;

namespace LorvoNo.Connector
{
    public static class ConfigurationPathHelper
    {
        public static string ConfigurationName = "Incorrect LorvoNo Path";
        /// <summary>
        /// When true, the folder is placed under the local application data root instead of the
        /// roaming one.
        /// </summary>
        public static bool UseLocalAppData = false;
        
        public static string GetPath()
        {
            var basePath = System.Environment.GetFolderPath(UseLocalAppData? System.Environment.SpecialFolder.LocalApplicationData: System.Environment.SpecialFolder.ApplicationData);
            basePath = Path.Combine(basePath, ConfigurationName);

            if (!Directory.Exists(basePath))
            {
                Directory.CreateDirectory(basePath);
            }

            return basePath;
        }

        /// <summary>
        /// Combines the ensured folder with the file name; the file itself is not created.
        /// </summary>
        public static string GetPath(string filename)
        {
            return Path.Combine(GetPath(),filename);
        }
    }
}
