/*
 * Appends debug lines to google_dbg.json under the configuration path, but only while the public
 * LoggingEnabled flag is set. LogMessage turns any object into one JSON line, and the lock keeps
 * concurrent appends within this process from interleaving.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace LorvoNo.Connector.Google.Logging
{
    public static class GoogleMessageLogger
    {
        public static bool LoggingEnabled = false;
        private static readonly Object _syncLock = new object();
        public static void LogMessageLine(string line)
        {
            if (LoggingEnabled)
            {
                lock (_syncLock)
                {
                    File.AppendAllLines(ConfigurationPathHelper.GetPath("google_dbg.json"), new[] { line });
                }
            }
        }
        public static void LogMessage<T>(T message)
        {
            if (LoggingEnabled)
            {
                LogMessageLine(JsonConvert.SerializeObject(message));
            }
        }
    }
}
