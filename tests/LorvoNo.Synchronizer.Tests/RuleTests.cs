/*
 * Checks configuration rules: argument parsing edge cases, reading the start language from an ini
 * file, when preference defaults are written, preference lists, service options, and a helper
 * built from embedded source. The database tests call Crm.Ready first. They use random owner ids
 * or unique section names so that rows left by other runs don't change their counts.
 */
using System;
using System.IO;
using System.Linq;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using LorvoNo.Synchronizer.Configuration;
using LorvoNo.Synchronizer.Object.Server.Common.SuperOffice;
using Xunit;

namespace LorvoNo.Synchronizer.Tests
{
    public class RuleTests
    {
        [Fact]
        public void ArgumentsThatLookAlike()
        {
            // Switches that share a prefix. /STOP and /STATS set their own flags, /Sx leaves
            // ServerId at 0, and a malformed @SDK@ value leaves SdkParameters null. After -- the
            // next two words become user and password, even though /P looks like a switch.
            var sc = StartupContext.ParseArguments(new[] { "/STOP", "/STATS", "/SCHEMA:s1", "/Sx", "@SDK@broken", "--", "/P", "pw" });
            Assert.True(sc.StopSynchronizer && sc.ShowStatistics);
            Assert.Equal("s1", sc.DatabasePrefix);
            Assert.Equal(0, sc.ServerId);
            Assert.Null(sc.SdkParameters);
            Assert.False(sc.PersonalEdition);
            Assert.Equal(new[] { "/P", "pw" }, new[] { sc.User, sc.Password });
            // Loading null parameters gives null rather than throwing.
            Assert.Null(StartupParameters.Load(null));
        }

        /// <summary>The start language comes from SoUser.ini in the Windows folder, read without the Windows profile API here.</summary>
        [Fact]
        public void StartupLanguageFromSoUserIni()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            // The key in [startup] is found despite its case and surrounding spaces. The same key
            // in another section is ignored.
            File.WriteAllLines(Path.Combine(folder, "SoUser.ini"), new[] { "[Other]", "Language=XX", "[startup]", " language = NO " });
            string before = Environment.GetEnvironmentVariable("SystemRoot");
            try
            {
                // SystemRoot is pointed at the temporary folder so the parser reads this
                // SoUser.ini. The finally restores the old value.
                Environment.SetEnvironmentVariable("SystemRoot", folder);
                Assert.Equal("NO", StartupContext.ParseArguments(new string[0]).StartupLanguage);
                File.Delete(Path.Combine(folder, "SoUser.ini"));
                // With the file gone the language falls back to US, and a null argument array is
                // accepted.
                Assert.Equal("US", StartupContext.ParseArguments(null).StartupLanguage);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SystemRoot", before);
                Directory.Delete(folder, true);
            }
        }

        /// <summary>A writable provider stores a default when it is first read; a read-only one leaves the table alone.</summary>
        [Fact]
        public void DefaultsAreStoredOnlyByAWritableProvider()
        {
            Crm.Ready();
            var provider = StartupContext.ParseArguments(Crm.ManualArguments).CreateDatabaseConnection();
            // A random owner id above 200000, so the rows counted below belong to this run.
            int owner = 200000 + new Random().Next(100000000);

            // With the third argument true, reading DaysInPast returns the default 30 and writes
            // no row. With false, the same read stores one row at user level.
            Assert.Equal(30, new FollowUpSettings(new UserPreferenceProvider(provider, owner, true)).DaysInPast);
            Assert.Equal(0, Rows(owner, FollowUpSettings.SectionName));
            Assert.Equal(30, new FollowUpSettings(new UserPreferenceProvider(provider, owner, false)).DaysInPast);
            Assert.Equal(1, Rows(owner, FollowUpSettings.SectionName));
            Assert.Equal((short)UserPreferenceProvider.UserLevel, Convert.ToInt16(Crm.Scalar("SELECT deflevel FROM crm7.userpreference WHERE owner_id = ?", owner)));

            var ews = new TechnicalEwsSettings(new UserPreferenceProvider(provider, owner, false), 0) { Url = "u" };
            // Settings made without an index reject Delete with ArgumentException. ews, with index
            // 0, deletes its own section and leaves the follow-up row alone.
            Assert.Throws<ArgumentException>(() => new TechnicalEwsSettings(new UserPreferenceProvider(provider, owner, false)).Delete());
            ews.Delete();
            Assert.Equal(0, Rows(owner, "SO.Synchronizer.Ews.0"));
            Assert.Equal(1, Rows(owner, FollowUpSettings.SectionName));
        }

        /// <summary>
        /// Counts one owner's preference rows in one section.
        /// </summary>
        static int Rows(int owner, string section)
        {
            return Convert.ToInt32(Crm.Scalar("SELECT COUNT(*) FROM crm7.userpreference WHERE owner_id = ? AND prefsection = ?", owner, section));
        }

        /// <summary>The Domino server lists: one row a value, system-wide, edited in place.</summary>
        [Fact]
        public void PreferenceListAddsUpdatesAndDeletes()
        {
            Crm.Ready();
            var provider = StartupContext.ParseArguments(Crm.ManualArguments).CreateDatabaseConnection();
            // A new section name per run, so the list starts empty.
            string section = "SO.Synchronizer.Test." + Guid.NewGuid().ToString("N");
            var list = new UserPreferenceList(new UserPreferenceProvider(provider, 5, false), section, "ServerName", true);

            list.Add("1|first");
            list.Add("2|second");
            // A second list in the same section under another key, with provider owner 0; its row
            // must not appear in the first list.
            new UserPreferenceList(new UserPreferenceProvider(provider, 0, false), section, "Other", true).Add("x");
            UserPreferenceList.ListItem item = list.First();
            item.Value = "1|renamed";
            list.UpdateItem(item);
            // Deleting the last item removes 2|second, leaving only the renamed first value.
            list.Delete(list.Last());

            Assert.Equal(new[] { "1|renamed" }, list.Select(i => i.Value).ToArray());
            // With non-negative ids, MIN plus MAX of owner_id is 0 only when every row in the
            // section has owner 0, including those added through provider owner 5.
            Assert.Equal(0, Convert.ToInt32(Crm.Scalar("SELECT MIN(owner_id) + MAX(owner_id) FROM crm7.userpreference WHERE prefsection = ?", section)));
        }

        [Fact]
        public void ServiceOptionsAreKeptBesideTheProgram()
        {
            // Each object stores the values it is given. The second one overwrites ServerId and
            // keeps the values it doesn't set, so a fresh read returns the merge, with the
            // never-set password empty.
            new ServiceOptionsSettings { DatabaseDSN = "LorvoNoCRM", DatabasePrefix = "crm7", ServerId = 3 };
            new ServiceOptionsSettings { DatabaseUID = "crm", ServerId = 4 };
            var read = new ServiceOptionsSettings();
            Assert.Equal(new object[] { "LorvoNoCRM", "crm7", "crm", "", 4 }, new object[] { read.DatabaseDSN, read.DatabasePrefix, read.DatabaseUID, read.DatabasePWD, read.ServerId });
        }

        /// <summary>The SuperOffice 7 helper is compiled from the embedded source; with no SuperOffice 7 client here it finds none.</summary>
        [Fact]
        public void SevenHelperCompiles()
        {
            // Builds the helper type from source embedded in the assembly and instantiates it.
            // IsSeven is static, hence the null target, and returns false here.
            object helper = SuperOfficeComponentAccessor.BuildAndInstantiate();
            Assert.Equal("LorvoNo.Synchronizer.SuperOfficeSevenHelper.Helper", helper.GetType().FullName);
            Assert.False((bool)helper.GetType().GetMethod("IsSeven").Invoke(null, null));
        }
    }
}
