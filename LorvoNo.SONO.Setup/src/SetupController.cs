/*
 * Performs an installer's file work: it copies files or directory trees, backs up a configuration
 * file before it changes, and reads or merges separator-delimited values in keyed lines of text
 * configuration files. Each step reports through the SetupLog property, whose setter stamps the
 * message with the time, keeps it in memory and appends it to a log file beside the executable.
 * BackupFileIfExists creates a missing file as an empty one, so calling it before ConfigSet gives
 * ConfigSet, which reads the whole file first, a file to open. Backups go under the folder callers
 * place in _DataPath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace LorvoNo.SONO.Setup {

    public class SetupController {

        public readonly string LogPath;
        public readonly string FilesPath;

        /// <summary>
        /// Holds every timestamped entry, so the in-memory log survives even when writing the log
        /// file fails.
        /// </summary>
        private readonly System.Text.StringBuilder _SetupLog;

        public const string DominoRegKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Lotus\Domino\1";
        public const string NotesIniFile = @"notes.ini";
        public const string ServletsPropertiesFile = @"servlets.properties";

        public string _Path;
        /// <summary>
        /// Root for lorvono\backup in BackupFileIfExists; left empty, Path.Combine yields a path
        /// relative to the current directory.
        /// </summary>
        public string _DataPath;
        public string _NotesIniPath;
        public string _ServletsPropertiesPath;
        public bool _DeployAs64Bit;

        /// <summary>
        /// LogPath and FilesPath can only be assigned here; if Application.StartupPath throws they
        /// stay empty.
        /// </summary>
        public SetupController() {

            LogPath = string.Empty;
            FilesPath = string.Empty;

            _SetupLog = new System.Text.StringBuilder();

            _Path = string.Empty;
            _DataPath = string.Empty;
            _NotesIniPath = string.Empty;
            _ServletsPropertiesPath = string.Empty;

            _DeployAs64Bit = false;

            try {
                LogPath = Path.Combine(Application.StartupPath, "LorvoNo.SONO.Setup.log");
            } catch {
            }


            try {
                FilesPath = Path.Combine(Application.StartupPath, "Files");
            } catch {
            }


            // Assigning the property writes the first entry through the setter.
            SetupLog = "Start.";
        }


        public string SetupLog {
            get {
                // Read Setup Log
                return _SetupLog.ToString();
            }
            // Reading returns all entries so far; assigning appends one entry rather than
            // replacing the log.
            set {
                // Create Log Time
                value = string.Format("{0}: {1}", DateTime.Now.ToString(), value);

                // Create Log in Memory
                _SetupLog.AppendLine(value);

                // Create Log File
                try {
                    // File errors, including an empty LogPath, are swallowed, so logging never
                    // stops the setup.
                    File.AppendAllText(LogPath, value + Environment.NewLine);
                } catch {
                }
            }
        }


        public string CopyFiles(string Source, string Target, bool Overwrite) {

            string strDetails = string.Format("Copy from '{0}' to '{1}'.", Source, Target);

            // Source counts as a file only when its name has an extension; any other path is
            // walked as a directory.
            if (Path.HasExtension(Source)) {

                // Copy File
                if (!Overwrite && File.Exists(Target)) {

                    // Skip Existing
                    strDetails = string.Format("The file '{0}' already exists and will not be overwritten.", Target);
                    SetupLog = strDetails;

                } else {

                    // Copy
                    SetupLog = strDetails;
                    // Any exception from the copy propagates to the caller, unlike log-file
                    // failures.
                    File.Copy(Source, Target, Overwrite);
                }

            } else {

                // Create Folder
                if (!Directory.Exists(Target)) {
                    SetupLog = string.Format("Create directory '{0}'.", Target);
                    Directory.CreateDirectory(Target);
                }

                // Open Directory
                DirectoryInfo dirInfo = new DirectoryInfo(Source);

                // Process - Child Directories
                foreach (DirectoryInfo dir in dirInfo.GetDirectories()) {
                    // Subdirectories are copied before the files at the same level; the strings
                    // returned by the recursive calls are discarded, so only the top-level details
                    // are returned.
                    CopyFiles(dir.FullName, Path.Combine(Target, dir.Name), Overwrite);
                }

                // Process - Child Files
                foreach (FileInfo file in dirInfo.GetFiles()) {
                    CopyFiles(file.FullName, Path.Combine(Target, file.Name), Overwrite);
                }

                // Close Directory
                dirInfo = null;

            }

            // Result
            return strDetails;
        }


        public string BackupFileIfExists(string Source) {

            string strDetails;

            // With an existing file, the backup name is the file name, a date part and a time part
            // joined by underscores, plus the extension without its dot, so notes.ini becomes
            // notes_<date>_<time>.ini.
            if (File.Exists(Source)) {

                // Create Backup Directory
                string strTarget = Path.Combine(Path.Combine(_DataPath, "lorvono"), "backup");
                if (!Directory.Exists(strTarget)) {
                    SetupLog = string.Format("Create directory '{0}'.", strTarget);
                    Directory.CreateDirectory(strTarget);
                }

                // Create Backup File
                strTarget = Path.Combine(strTarget, string.Format("{0}_{1}_{2}.{3}"
                    , Path.GetFileNameWithoutExtension(Source)
                    , DateAndTime.Now.Year.ToString() + DateAndTime.Now.Month.ToString() + DateAndTime.Now.Day.ToString()
                    , DateAndTime.Now.Hour.ToString() + DateAndTime.Now.Minute.ToString() + DateAndTime.Now.Second.ToString()
                    , Path.GetExtension(Source).Trim(new char[] { '.' })));

                // Copy File
                strDetails = CopyFiles(Source, strTarget, true);

            } else {

                // New Empty File
                File.AppendAllText(Source, string.Empty);
                // A missing file is created empty instead of backed up, so later ConfigGet or
                // ConfigSet calls can read it.
                strDetails = string.Format("Create file '{0}'.", Source);

            }

            // Result
            return strDetails;
        }


        /// <summary>
        /// Only the first line whose start matches Key case-insensitively is checked. For example,
        /// with Key "A=" and Separator ",", the line "a=x, Y" and Value " y " give true, because
        /// each piece and Value are trimmed and lowercased before comparing.
        /// </summary>
        public bool ConfigGet(string Target, string Key, string Value, string Separator) {
            // Read Configuration file
            List<string> lstString = new List<string>(File.ReadAllLines(Target));
            for (int i = 0; i <= lstString.Count - 1; i++) {
                if (lstString[i].ToLower().StartsWith(Key.ToLower())) {
                    // Split Key Value
                    string strPart = lstString[i].Substring(Key.Length);
                    string[] strValueV = strPart.Split(Conversions.ToChar(Separator));
                    foreach (string s in strValueV) {
                        if (s.ToLower().Trim().Equals(Value.ToLower().Trim())) {
                            // Found
                            return true;
                        }
                    }
                    // Stops at the first matching line even when Value was not in it.
                    break;
                }
            }
            // Not Found
            return false;
        }


        /// <summary>
        /// Merges Value into the first line starting with Key, keeping the existing values. For
        /// example, line "a=x, y", Key "A=", Value "z" and Separator "," give "A=x,y,z"; the Key
        /// text passed in replaces the line's original prefix casing. The whole file is rewritten.
        /// </summary>
        public string ConfigSet(string Target, string Key, string Value, string Separator, bool InsertBefore) {
            // Setup New Line
            string strResult;
            List<string> lstString =
                        new List<string>(File.ReadAllLines(Target));
            int intLine = -1;
            string strLine = Key;
            List<string> lstValue = new List<string>();
            for (int i = 0; i <= (lstString.Count - 1); i++) {
                if (lstString[i].ToLower().StartsWith(Key.ToLower())) {
                    // Found: Copy Existing Value
                    intLine = i;
                    string strPart =
                    lstString[i].Substring(Key.Length);
                    string[] strValueV =
                    strPart.Split(Conversions.ToChar(Separator));
                    foreach (string s in strValueV) {
                        ConfigSetValue(ref lstValue, s);
                    }
                    break;
                }
            }
            // Value is added last, and only when no existing piece already matches it.
            ConfigSetValue(ref lstValue, Value);
            strLine = strLine + string.Join(Separator, lstValue.ToArray());

            // Set New Value
            if (intLine > -1) {
                // Update
                strResult = string.Format("Update line '{0}'.", strLine);
                lstString[intLine] = strLine;
            } else if (InsertBefore) {
                // Insert
                strResult = string.Format("Insert line '{0}'.", strLine);
                // Without a matching line, InsertBefore puts the new line at the top of the file;
                // otherwise it goes at the end.
                lstString.Insert(0, strLine);
            } else {
                // Append
                strResult = string.Format("Add line '{0}'.", strLine);
                lstString.Add(strLine);
            }
            File.WriteAllLines(Target, lstString.ToArray());

            return strResult;
        }
        /// <summary>
        /// Adds the trimmed Value unless an equal item ignoring case is present, so the first-seen
        /// spelling wins.
        /// </summary>
        private void ConfigSetValue(ref List<string> LineV, string Value) {

            Value = Value.Trim();

            // Set Value
            bool blnFound = false;
            foreach (string Item in LineV) {
                if (Item.ToLower().Equals(Value.ToLower())) {
                    blnFound = true;
                }
            }

            if (!blnFound) {
                LineV.Add(Value);
            }
        }

        public bool Detect64Bit() {
            try {
            } catch {
            }
       
            return false;
        }

    }
}
