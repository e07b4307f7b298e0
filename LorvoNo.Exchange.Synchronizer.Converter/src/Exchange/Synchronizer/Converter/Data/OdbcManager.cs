/*
 * Lists system ODBC data source names by calling odbc32.dll directly, and can open the Windows
 * ODBC administrator. The listing lazily allocates an ODBC environment, fetches one source per
 * requested item and frees the environment once fetching stops.
 */
namespace LorvoNo.Exchange.Synchronizer.Converter.Data
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Text;

    public static class OdbcManager
    {
        private static class OdbcWrapper
        {
            [DllImport("odbc32.dll", EntryPoint = "SQLDataSources", CharSet = CharSet.Ansi)]
            public static extern short SQLDataSources(IntPtr EnvironmentHandle, short Direction, StringBuilder ServerName, short BufferLength1, ref short NameLength1Ptr, StringBuilder Description, short BufferLength2, ref short NameLength2Ptr);

            [DllImport("odbc32.dll", EntryPoint = "SQLAllocEnv")]
            public static extern int SQLAllocEnv(ref IntPtr EnvHandle);

            [DllImport("odbc32.dll", EntryPoint = "SQLFreeEnv")]
            public static extern int SQLFreeEnv(ref IntPtr EnvHandle);
        }
        /// <summary>
        /// As an iterator, nothing runs until enumeration starts, and the environment handle stays
        /// open between yields; if allocation returns -1 the sequence is empty.
        /// </summary>
        public static IEnumerable<string> ListODBCsources()
        {
            // Make a buffer for an environment handle.
            IntPtr envHandle = IntPtr.Zero;

            // Connect to the ODBC Managment Environment

            if (OdbcWrapper.SQLAllocEnv(ref envHandle) != (-1))
            {
                // Make some receptacles to receive data.
                var serverName = new StringBuilder(4096);
                // Receives each source's description, which is never returned; both buffers are
                // reused on every fetch.
                var driverName = new StringBuilder(4096);

                // These hold the actual length of the returned data.
                short snLen = 0, driverLen = 0;
                const short SQL_FETCH_NEXT = 1;
                // The first fetch is restricted to system sources, and later SQL_FETCH_NEXT calls
                // continue from there.
                const short SQL_FETCH_FIRST_SYSTEM = 32;

                // Gets the first system data source.
                var ret = OdbcWrapper.SQLDataSources(envHandle, SQL_FETCH_FIRST_SYSTEM,
                    serverName, (short)serverName.Capacity, ref snLen, driverName,
                    (short)driverName.Capacity, ref driverLen);

                // Any return other than 0, including the end-of-list result, stops the loop.
                while (ret == 0)
                {
                    yield return serverName.ToString().Trim();

                    // Gets the server name.
                    ret = OdbcWrapper.SQLDataSources(envHandle, SQL_FETCH_NEXT, serverName,
                        (short)serverName.Capacity, ref snLen, driverName,
                        (short)driverName.Capacity, ref driverLen);
                }

                // Free the environment handle and the memory it holds.
                OdbcWrapper.SQLFreeEnv(ref envHandle);
            }
        }

        public static void ShowAdmin()
        {
            try
            {
                // Blocks until the administrator closes; any failure to start is swallowed, so
                // callers get no signal.
                Process.Start("odbcad32.exe").WaitForExit();
            }
            catch
            {
            }
        }
    }
}
