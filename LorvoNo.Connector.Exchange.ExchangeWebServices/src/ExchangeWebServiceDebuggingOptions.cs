/*
 * Holds process-wide diagnostic switches, set once by the static constructor on first use of the
 * class. Marker files placed beside the running executable turn on property logging and HTML-body
 * forcing.
 */
using System.Diagnostics;
using System.IO;

namespace LorvoNo.Connector.Exchange.ExchangeWebServices
{
    public static class ExchangeWebServiceDebuggingOptions
    {
        static public bool CheckOptionsOnLoad = true;

        static public bool LogPropertySets = false;

        static public bool LogPropertyGets = false;

        static public bool DoNotSetTimeZone = false;
        static public bool ForceHtmlBody = false;

        static ExchangeWebServiceDebuggingOptions()
        {
            // Field initializers run before this body, so this flag is always true here.
            if (CheckOptionsOnLoad)
            {
                // Any failure while reading the process path or probing the files is swallowed,
                // which leaves the initializer defaults in place.
                try
                {
                    string processPath = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                    LogPropertySets = File.Exists(Path.Combine(processPath, @"log.props"));
                    // Both logging switches follow the single log.props marker file.
                    LogPropertyGets = LogPropertySets;
                    ForceHtmlBody = File.Exists(Path.Combine(processPath, @"html.body"));
                }
                catch
                {
                }
            }
        }
    }
}
