/*
 * Static, lock-serialized logger that writes entries to the trace output and appends them to a
 * size-limited log file. Entries above LoggingLevel are dropped before any work. After Close,
 * entries still reach the trace output but not the file. The file opens lazily on the first kept
 * entry. A failed write drops the writer, and a failed open switches to a numbered file name for
 * the next attempt.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace LorvoNo.Connector
{
    public static class Logger
    {
        public static string LogFilePath { get; set; }
        /// <summary>
        /// With no suffix the name is "logfile.txt", and with suffix "2" it becomes
        /// "logfile.2.txt"; LogFilePath must be set first, because Path.Combine throws on null.
        /// </summary>
        public static string LogFileName { get { return Path.Combine(LogFilePath, (string.IsNullOrEmpty(LogFileNameSuffix)) ? @"logfile.txt" : @"logfile." + LogFileNameSuffix + ".txt"); } }
        public static string LogFileNameSuffix { get; set; } // Optional filename suffix to distinguish/sort files per session
        /// <summary>
        /// Incremented only when the file could not be opened, then copied into the suffix.
        /// </summary>
        public static int LogFileSuffixCounter { get; set; }  // Autoincrement
        /// <summary>
        /// An entry is kept when its level is at or below LoggingLevel, so the default Warning
        /// keeps warnings, errors and fatal entries.
        /// </summary>
        public enum Level
        {
            Fatal = -2, Error = -1, Warning = 0, Info = 1, Debug = 2
        };
        public static Level LoggingLevel = Level.Warning;

        private static object loglock = new object();
        /// <summary>
        /// 100 * 1024 * 1024 = 104,857,600 bytes.
        /// </summary>
        private static readonly long MaximumFileSize = 100 * 1024 * 1024;   // 100 Megabyte
        private static StreamWriter logfile = null;
        private static bool closed = false;


        public static void Close()
        {
            // Stays set, so later entries never reopen the file.
            closed = true;
            StreamWriter log = logfile;
            if (log != null)
            {
                log.Close();
                logfile = null;
            }
        }

        private static StreamWriter OpenLogFile()
        {
            string filename = LogFileName;
            try
            {
                FileInfo info = new FileInfo(filename);
                // A missing file makes Length throw, which the empty catch swallows, so the file
                // is simply created below.
                if (info.Length > MaximumFileSize)
                {
                    // Rollover; delete old file and rename current
                    string oldfilename = filename + ".old";
                    // Only one older generation is kept: the previous ".old" file is deleted
                    // before the current file takes its name.
                    if (File.Exists(oldfilename)) File.Delete(oldfilename);
                    File.Move(filename, oldfilename);
                }
            }
            catch { }
            return File.AppendText(filename);
        }

        public static void Log(Level level, string moduleMajor, string moduleMinor, string message)
        {
            // Example: with the default Warning (0), Info (1) and Debug (2) return here, while
            // Error (-1) and Fatal (-2) are kept.
            if(level>LoggingLevel) 
            {
                return;
            }
            lock (loglock)
            {
                try
                {
                    string modulename = string.Empty;
                    if (!string.IsNullOrEmpty(moduleMajor))
                    {
                        modulename += moduleMajor;
                    }
                    if (!string.IsNullOrEmpty(moduleMinor))
                    {
                        modulename += ("[" + moduleMinor + "]");
                    }

                    // The thread id is padded to eight digits, e.g. 1234 gives "00001234".
                    string threadname = AppDomain.GetCurrentThreadId().ToString("D8");

                    // Local time in the sortable "s" pattern, then thread, tier and module, e.g.
                    // "Engine[Start]" when both module parts are given.
                    string logentry = DateTime.Now.ToString("s") + " T" + threadname + " " + TierName(level) + " " + modulename + ": " + message;

                    Trace.WriteLine(logentry);

                    if (!closed)
                    {
                        if (logfile == null)
                        {
                            logfile = OpenLogFile();
                        }

                        logfile.WriteLine(logentry);
                        // Flushing after each entry keeps the file complete if the process stops
                        // abruptly.
                        logfile.Flush();
                    }
                }
                catch
                {
                    // A write failure disposes the current writer. An open failure, where no
                    // writer exists yet, moves to the next numbered file name, so the next entry
                    // tries a different file.
                    if (logfile != null)
                    {
                        logfile.Dispose();
                    }
                    else
                    {
                        LogFileSuffixCounter++;
                        LogFileNameSuffix = LogFileSuffixCounter.ToString();
                    }
                   
                   
                }
                
            }
        }

        private static string TierName(Level level)
        {
            // Any level at or below Fatal shows as FATAL, and any value above Info shows as DEBUG.
            return level <= Level.Fatal ? "FATAL" : level == Level.Error ? "ERROR" : level == Level.Warning ? "WARNING" : level == Level.Info ? "INFO" : "DEBUG";
        }

        public static void Log(Level level, string message)
        {
            Log(level, null, null, message);
        }

        public static void Log(Level level, string moduleMajor, string message)
        {
            Log(level, moduleMajor, null, message);
        }
    }
}
