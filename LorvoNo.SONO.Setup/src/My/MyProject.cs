using System;
using System.Reflection;
using Microsoft.VisualBasic.ApplicationServices;

[assembly: AssemblyDescription("Lotus Notes Domino Synchronizer Set-up")]

namespace LorvoNo.SONO.Setup.My
{
    /// <summary>
    /// The members of the VB application framework's My project that the code calls, and the start
    /// that the framework generated: SetupForm sets SetupFormModule._SetupForm and _SetupController.
    /// </summary>
    internal static class MyProject
    {
        internal static readonly ApplicationBase Application = new ApplicationBase();

        [STAThread]
        private static void Main()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.Run(new SetupForm());
        }
    }
}
