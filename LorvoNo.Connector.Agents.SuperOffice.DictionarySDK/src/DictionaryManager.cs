/*
 * Wraps a single SuperOffice Dictionary SDK object to log in and then drop or create prefixed
 * tables from DictionaryTable definitions. The constructor activates the SDK object. Login must
 * run before any table call so that SetDatabase has set up the connection. Each table operation
 * commits its own changes. Login also probes for a helper assembly beside the executable, and that
 * helper can replace the credentials that were passed in.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace LorvoNo.Connector.Agents.SuperOffice.DictionarySDK
{
    public class DictionaryManager
    {
        global::SuperOffice.COM.DictionarySDK.Dictionary dictionary;

        public DictionaryManager()
        {
            // Activation class ID of the Dictionary COM component, resolved to a Type below.
            Guid clsid = new Guid("01CECC00-DB6A-4015-8AC7-D9E591F4457F");
            Type type;
            try
            {
                type = System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(clsid);
            }
            catch (PlatformNotSupportedException)
            {
                // No COM activation (Mono): the managed Dictionary class is created directly.
                type = typeof(global::SuperOffice.COM.DictionarySDK.Dictionary);
            }
            // Both activation paths end here, and the created object is the only SDK instance this
            // manager uses.
            this.dictionary = (global::SuperOffice.COM.DictionarySDK.Dictionary)Activator.CreateInstance(type);
        }

        public void Login(string dsn, string userId, string password, string prefix)
        {
            // Stays false unless the helper file loads, the helper type exists and its IsSeven
            // method returns true.
            bool isSeven = false;

            try
            {
                var exe = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
                var path = System.IO.Directory.GetParent(exe).ToString();
                var assembly = System.IO.Path.Combine(path, "LorvoNo.Synchronizer.SuperOfficeSevenHelper.dll");
                var helperAssembly = System.Reflection.Assembly.LoadFile(assembly);
                var helperType = helperAssembly.GetType("LorvoNo.Synchronizer.SuperOfficeSevenHelper.Helper");
                if (helperType != null)
                {
                    isSeven = (bool)helperType.GetMethod("IsSeven", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).Invoke(null, null);
                }
                if (isSeven)
                {
                    helperType.GetMethod("LoadSevenUser", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).Invoke(null, null);
                    // In this mode the user ID comes from the helper's static SafeCredentials
                    // field and the password is emptied, so the caller's user and password are not
                    // used.
                    userId = (string)helperType.GetField("SafeCredentials", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).GetValue(null);
                    password = "";
                }
            }
            catch (Exception e)
            {
                // Any failure, including a missing helper file, is only traced. Login still
                // continues with whatever credentials are set at that point, so an error before
                // the replacement leaves the caller's values in place.
                System.Diagnostics.Trace.WriteLine("Error: " + e);
            }

            // Runs on every path, with the possibly replaced user and password and the caller's
            // dsn and prefix.
            dictionary.SetDatabase(dsn, userId, password, prefix);
        }

        public void DropTable(DictionaryTable table, string prefix)
        {
            // The deleted table is prefix plus the stored name, so prefix "x_" and name
            // "syncusers" delete "x_syncusers". The caller must pass the same prefix that was used
            // at creation.
            dictionary.DeleteTable(prefix + table.Name);
            dictionary.CommitChanges();
        }

        /// <summary>
        /// Creates one prefixed table with a field for each definition entry, in list order, and
        /// then commits once. The isSeven argument comes from the caller and is separate from the
        /// flag that Login computes for itself.
        /// </summary>
        public void CreateTable(DictionaryTable tableDefinition, string prefix, bool isSeven)
        {
            global::SuperOffice.COM.DictionarySDK.Table table = dictionary.CreateTable(prefix + tableDefinition.Name);
            foreach (var field in tableDefinition.Fields)
            {
                // Starts from the declared length, and only String fields overwrite it.
                int length = field.Length;
                global::SuperOffice.COM.DictionarySDK.EDataFieldType type;
                if (field.Type == DictionaryFieldType.Integer)
                {
                    type = global::SuperOffice.COM.DictionarySDK.EDataFieldType.enInt;
                }
                else if (field.Type == DictionaryFieldType.Float)
                {
                    type = global::SuperOffice.COM.DictionarySDK.EDataFieldType.enFloat;
                }
                else if (field.Type == DictionaryFieldType.DateTime)
                {
                    type = global::SuperOffice.COM.DictionarySDK.EDataFieldType.enDatetime;
                }
                else if (field.Type == DictionaryFieldType.String)
                {
                    type = global::SuperOffice.COM.DictionarySDK.EDataFieldType.enVarchar;
                    // The definition's string lengths are ignored here: every varchar column gets
                    // 1300 when isSeven is true and 254 otherwise.
                    if (isSeven)
                    {
                        length = 1300;
                    }
                    else
                    {
                        length = 254;
                    }
                }
                else
                {
                    // An unmapped enum value is cast by number, so (DictionaryFieldType)5 becomes
                    // EDataFieldType value 5.
                    type = (global::SuperOffice.COM.DictionarySDK.EDataFieldType)field.Type;
                }
                var created = table.CreateField(field.Name, type, length);
                created.SetFlags(false, false, false);
            }
            // Replication flags are set once for the table after all its fields exist, and before
            // the single commit.
            table.SetReplicationFlags(true, true, true);
            dictionary.CommitChanges();
        }

        public delegate void ProgressCallbackDelegate(DictionaryTable table, int index, int count);
    }
}
