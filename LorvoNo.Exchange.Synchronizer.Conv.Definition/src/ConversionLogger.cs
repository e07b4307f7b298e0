using System;

namespace LorvoNo.Exchange.Synchronizer.Conv
{
    /// <summary>
    /// The converter's log: each message goes to <see cref="OnLogMessage"/>, which the converter's
    /// window points at its log box.
    /// </summary>
    public static class ConversionLogger
    {
        public static Action<string> OnLogMessage { get; set; }

        /// <summary>
        /// Formats the message with <paramref name="args"/> when any are given; a message without
        /// arguments is passed on as it is.
        /// </summary>
        public static void Log(string fmt, params object[] args)
        {
            Action<string> handler = OnLogMessage;
            if (handler != null)
                handler(args != null && args.Length > 0 ? string.Format(fmt, args) : fmt);
        }
    }
}
