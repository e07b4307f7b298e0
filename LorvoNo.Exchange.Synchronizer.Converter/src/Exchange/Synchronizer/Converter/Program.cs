using System;
using System.Windows.Forms;

namespace LorvoNo.Exchange.Synchronizer.Converter
{
    static class Program
    {
        /// <summary>
        /// The converter's start: the window reads its options (/P, /E, /S&lt;n&gt;, /TRACE) from
        /// the command line through <see cref="StartupContext"/>.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
