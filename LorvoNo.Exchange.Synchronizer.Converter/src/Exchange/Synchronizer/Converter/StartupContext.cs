using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace LorvoNo.Exchange.Synchronizer.Converter
{
    /// <summary>
    /// Parses command line arguments to give startup options
    /// to filter which records will be migrated.
    /// </summary>
    public class StartupContext
    {
        /// <summary>
        /// Indicates if we are converting the Personal edition or the Enterprise edition.
        /// </summary>
        public bool PersonalEdition;

        /// <summary>
        /// The server ID to convert, or null
        /// </summary>
        public int? ServerId;

        public static StartupContext ParseArguments(string[] args)
        {
            StartupContext ctx = new StartupContext();

            // A null array gives the default context: Enterprise edition, no server ID.
            if (args == null)
                return ctx;

            // List of arguments that were not recognized
            var unparsed = new List<string>();

            // Loop and extract options that we want. Collect anything that we 
            // don't recognize
            for(int i=0; i<args.Length; )
            {
                string value = null;

                // Each branch advances i only when it matches, so the loop always moves forward.
                // The last /P or /E given wins, and Personal is false (Enterprise) when neither
                // appears.
                if (ParseParameter(args, ref i, "/P"))
                {
                    // Convert personal edition
                    ctx.PersonalEdition = true;
                }
                else if (ParseParameter(args, ref i, "/E"))
                {
                    // Convert enterprise edition
                    ctx.PersonalEdition = false;
                }
                else if (ParseArgument(args, ref i, "/S", out value))
                {
                    int number = 0;
                    // A missing or non-numeric value after /S is ignored and leaves ServerId as it
                    // was; a later valid /S overrides an earlier one.
                    if (Int32.TryParse(value, out number))
                        ctx.ServerId = number;
                }
                else if (ParseParameter(args, ref i, "/TRACE"))
                {
                    // The trace file goes in the program's own folder, not the working directory.
                    Trace.Listeners.Add(new TextWriterTraceListener(Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), "converter.trace.txt")));
                    Trace.AutoFlush = true;
                    Trace.WriteLine("Conversion trace started @ " + DateTime.Now.ToString());
                }
                else if (args[i] == "--")
                {
                    // Unparsed parameters after --
                    ++i;
                    // Everything after "--" is collected as is, even if it looks like a known
                    // switch.
                    for (; i < args.Length; ++i)
                        unparsed.Add(args[i]);
                }
                else
                {
                    // Unparsed parameter
                    unparsed.Add(args[i]);
                    ++i;
                }
            }

            return ctx;
        }

        private static bool ParseParameter(string[] args, ref int index, string match)
        {
            // Switches are matched case-insensitively and must equal the whole argument.
            if (args[index].ToUpper() == match.ToUpper())
            {
                ++index;
                return true;
            }

            return false;
        }

        private static bool ParseArgument(string[] args, ref int index, string match, out string value)
        {
            value = String.Empty;

            // Prefix match, so "/S12" and "/s12" both match; the number follows the switch in the
            // same argument, with no space or separator.
            if (args[index].ToUpper().StartsWith(match.ToUpper()))
            {
                value = args[index].Substring(match.Length);
                ++index;
                return true;
            }

            return false;
        }
    }
}
