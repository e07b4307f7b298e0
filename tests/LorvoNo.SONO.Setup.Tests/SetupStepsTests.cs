/*
 * Runs the setup wizard's parts and SetupController's file methods on a private copy of notes.ini
 * and servlets.properties. The constructor walks up from the base directory to the stubs folder
 * and copies both files into a new temporary folder. It then points the controller's paths, and
 * SetupFormModule's shared controller, at that copy. Each test checks file contents on disk, and
 * Dispose removes the folder and the controller's log.
 */
using System;
using System.IO;
using System.Linq;
using LorvoNo.SONO.Setup;
using Xunit;

namespace LorvoNo.SONO.Setup.Tests
{
    // The wizard's steps on a copy of the Domino install folder stand-in (stubs/Domino/install).
    public class SetupStepsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds one instance per test, so each test gets its own folder and never sees
        /// another test's files.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "sono-setup-" + Guid.NewGuid().ToString("N"));
        readonly SetupController controller = new SetupController();

        public SetupStepsTests()
        {
            // Climbs one parent at a time until the install folder's stubs are found, so the tests
            // run from any output folder depth.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "Domino", "install"))) dir = Path.GetDirectoryName(dir);
            string install = Path.Combine(dir, "stubs", "Domino", "install");
            Directory.CreateDirectory(Path.Combine(root, "data"));
            File.Copy(Path.Combine(install, "notes.ini"), Path.Combine(root, "notes.ini"));
            File.Copy(Path.Combine(install, "data", "servlets.properties"), Path.Combine(root, "data", "servlets.properties"));
            // What APath and ADataPath read from HKLM\SOFTWARE\Lotus\Domino\1.
            controller._Path = root;
            controller._DataPath = Path.Combine(root, "data");
            SetupFormModule._SetupController = controller;
        }

        // The controller logs beside the entry exe, here the test runner's.
        public void Dispose() { Directory.Delete(root, true); File.Delete(controller.LogPath); }

        /// <summary>
        /// Read on every use, so each assertion sees the file as the last step left it.
        /// </summary>
        string NotesIni => File.ReadAllText(Path.Combine(root, "notes.ini"));
        string ServletsProperties => File.ReadAllText(Path.Combine(root, "data", "servlets.properties"));

        /// <summary>
        /// ToArray runs the parts one after another in the given order, and the statuses come back
        /// in that order.
        /// </summary>
        static ESetupPartStatus[] Run(params SetupPart[] parts) => parts.Select(p => p.Execute()).ToArray();

        // System check, the backups of the copy step and the configuration page, as the wizard runs them.
        void RunSetup()
        {
            Assert.All(Run(new ANotesIni(), new AServletsProperties(), new AHTTP(), new BNotesIni(), new BServletsProperties()), s => Assert.Equal(ESetupPartStatus.SOK, s));
            Assert.All(Run(new SetupPanelUpdateConfiguration().SetupParts.ToArray()), s => Assert.Equal(ESetupPartStatus.SOK, s));
        }

        [Fact]
        public void UpdatesBothConfigurationFilesAndASecondRunAddsNothing()
        {
            RunSetup();
            // Trim drops a trailing \r, so the comparison holds whichever line ending the file
            // uses.
            var servlets = ServletsProperties.Split('\n').Select(l => l.Trim()).ToList();
            Assert.Equal(new[] { "servlet.std.code=com.lorvono.sono.sotodom.SOToDom", "servlet.dts.code=com.lorvono.sono.domtoso.DomToSO" }, servlets.Take(2));
            Assert.Contains("servlets.startup=dts std", servlets);
            Assert.Contains("EXTMGR_ADDINS=obsavio.dll", NotesIni);
            Assert.Contains("SONO_Task_List=nserver.exe,nhttp.exe", NotesIni);
            // Checked after the first run only.
            Assert.Equal(2, Directory.GetFiles(Path.Combine(root, "data", "lorvono", "backup")).Length);

            // The second run must leave both files unchanged, so entries that are already present
            // are not added again.
            string notes = NotesIni, properties = ServletsProperties;
            RunSetup();
            Assert.Equal(notes, NotesIni);
            Assert.Equal(properties, ServletsProperties);
        }

        [Fact]
        public void DeployingTheDatabasesAgainKeepsTheFilesInSubfolders()
        {
            string source = Path.Combine(root, "files"), target = Path.Combine(root, "data", "lorvono");
            Directory.CreateDirectory(Path.Combine(source, "mail"));
            Directory.CreateDirectory(Path.Combine(target, "mail"));
            File.WriteAllText(Path.Combine(source, "mail", "sono.nsf"), "new");
            File.WriteAllText(Path.Combine(target, "mail", "sono.nsf"), "old");
            // With false as the last argument, a file already in a subfolder of the target keeps
            // its old content.
            controller.CopyFiles(source, target, false);
            Assert.Equal("old", File.ReadAllText(Path.Combine(target, "mail", "sono.nsf")));
        }

        [Fact]
        public void MissingNotesIniStopsAndMissingServletsPropertiesIsCreated()
        {
            File.Delete(Path.Combine(root, "notes.ini"));
            File.Delete(Path.Combine(root, "data", "servlets.properties"));
            var notesIni = new ANotesIni();
            // A missing notes.ini is an error with a message; a missing servlets.properties is
            // only a warning.
            Assert.Equal(new[] { ESetupPartStatus.SError, ESetupPartStatus.SWarning }, Run(notesIni, new AServletsProperties()));
            Assert.Contains("does not exist", notesIni.SetupPartMessage);

            // These parts then write the file from nothing. The \r characters are removed so that
            // only the lines themselves are compared.
            Run(new BServletsProperties(), new CServletAliases(), new CServletsStartup());
            Assert.Equal("servlet.std.code=com.lorvono.sono.sotodom.SOToDom\nservlet.dts.code=com.lorvono.sono.domtoso.DomToSO\nservlets.startup=dts std\n", ServletsProperties.Replace("\r", ""));
        }

        [Fact]
        public void ListEntriesMergeIntoAnExistingLineIgnoringCase()
        {
            string ini = Path.Combine(root, "notes.ini");
            File.WriteAllLines(ini, new[] { "[Notes]", "extmgr_addins=other.dll, OBSAVIO.DLL", "ServerTasks=Replica,Router" });
            // Keys and values are matched ignoring case. "EXTMGR_ADDINS=" finds the line
            // "extmgr_addins=", and obsavio.dll is found as OBSAVIO.DLL, while HTTP is absent from
            // ServerTasks.
            Assert.True(controller.ConfigGet(ini, "EXTMGR_ADDINS=", "obsavio.dll", ","));
            Assert.False(controller.ConfigGet(ini, "ServerTasks=", "HTTP", ","));
            controller.ConfigSet(ini, "EXTMGR_ADDINS=", "obsavio.dll", ",", false);
            controller.ConfigSet(ini, "ServerTasks=", "HTTP", ",", false);
            // ConfigSet writes the key as given and drops the space after the comma. It keeps a
            // value that is already there as it was written, and appends a missing one after a
            // comma.
            Assert.Equal(new[] { "[Notes]", "EXTMGR_ADDINS=other.dll,OBSAVIO.DLL", "ServerTasks=Replica,Router,HTTP" }, File.ReadAllLines(ini));
        }
    }
}
