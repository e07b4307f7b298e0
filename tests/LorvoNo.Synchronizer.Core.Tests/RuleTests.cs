using System;
using System.Diagnostics;
using System.Linq;
using LorvoNo.Connector;
using LorvoNo.Synchronizer.Administrator.Configuration.Entities;
using LorvoNo.Synchronizer.Administrator.Configuration.Provider;
using LorvoNo.Synchronizer.Configuration;
using Microsoft.Exchange.WebServices.StandIn;
using Xunit;

namespace LorvoNo.Synchronizer.Core.Tests
{
    public class RuleTests
    {
        [Fact]
        public void StartSaysWhenTheDatabaseOrTheSyncTablesAreMissing()
        {
            var missing = Rig.RunProgram("/DSN:NoSuchSource", "/UID:crm", "/PWD:crm", "/SCHEMA:crm7");
            Assert.StartsWith("Unable to login to the SuperOffice database", missing.Single());

            var noTables = Rig.RunProgram("/DSN:" + Rig.Dsn, "/UID:crm", "/PWD:crm", "/SCHEMA:public");
            Assert.Equal(new[] { "Required synchronizer tables don't exist in the SuperOffice CRM Database. Please run Synchronizer Admin to setup the synchronizer" }, noTables);
        }

        /// <summary>The service's start keeps its own registration check and reports where it ended.</summary>
        [Fact]
        public void ServiceEndsAtTheRegistrationCheck()
        {
            new Rig();
            int? exitCode = null;
            SynchronizerService.StopHandler = (code, ex) => exitCode = code;
            SynchronizerService.StartupFinishedHandler = () => Assert.True(false, "started without a registration");
            SynchronizerService.Main(Rig.ManualArguments);
            Assert.Equal(5, exitCode);
        }

        /// <summary>
        /// Started are the linked users of this server's rank whose associate is active, up to the
        /// licensed count; a user whose mailbox can't be opened is kept as unavailable. Each reads the
        /// system-wide settings where he has none of his own.
        /// </summary>
        [Fact]
        public void UsersOfTheRankWithinTheLicence()
        {
            var rig = new Rig().Ews();
            int bob = rig.AddAssociate("Bob", false), gone = rig.AddAssociate("Gone", true), other = rig.AddAssociate("Other", false), lost = rig.AddAssociate("Lost", false);
            ExchangeStandIn.AddUser("bob" + rig.Rank + "@core.test", Rig.Password, "Bob");
            rig.Link("bob" + rig.Rank + "@core.test", bob);
            rig.Link("gone" + rig.Rank + "@core.test", gone);
            rig.Link("other" + rig.Rank + "@core.test", other, rig.Rank + 1);
            rig.Link("nobody" + rig.Rank + "@core.test", lost);

            Assert.Equal(new[] { rig.AssociateId }, rig.Start().Users.Select(u => u.Id));
            SynchronizerManager.Instance.Stop();

            rig.Context.LicensedUsers = 10;
            new OptionsSettings(new UserPreferenceProvider(rig.Provider, bob, true)).DatabaseMutationInterval = 5;
            var users = rig.Start().Users;
            SynchronizerManager.Instance.Stop();
            Assert.Equal(new[] { rig.AssociateId, bob, lost }, users.Select(u => u.Id));
            Assert.Equal(new[] { false, false, true }, users.Select(u => u.Unavailable));
            // A user's own value, else the system-wide one (1, set by the rig), else the default (3).
            Assert.Equal(new[] { 1, 5, 1 }, users.Select(u => u.OptionsSettings.DatabaseMutationInterval));
        }

        /// <summary>/FORCEHOUSEKEEPING runs the housekeeping at the start and records the run in the settings.</summary>
        [Fact]
        public void ForcedHousekeepingRunsAndIsRecorded()
        {
            var rig = new Rig().Ews();
            rig.Context.ForceHousekeeping = true;
            int before = Rig.Unix(DateTime.UtcNow) - 1;
            var manager = rig.Start();
            try
            {
                Rig.Until(() => new UserConfig(new UserPreferenceProvider(rig.Provider, 0, true), 0).OptionsSettings.HouseKeepingLastRun >= before);
            }
            finally
            {
                manager.Stop();
            }
        }

        /// <summary>/STOP sets the close event of the running synchronizer, which stops it.</summary>
        [Fact]
        public void CloseEventStopsTheSynchronizer()
        {
            var manager = new Rig().Ews().Start();
            Assert.True(manager.Running);
            StartupContext.CloseRemoteSynchronizer(Process.GetCurrentProcess().Id);
            Rig.Until(() => manager.Status == "Stopped");
        }

        /// <summary>A fatal error of an earlier, stopped run's engine does not stop the run started after it.</summary>
        [Fact]
        public void FatalErrorOfAStoppedRunLeavesTheNextRunGoing()
        {
            var manager = new Rig().Ews().Start();
            Engine earlier = manager.Engine;
            manager.Stop();
            new Rig().Ews().Start();
            try
            {
                earlier.NotifyFatalError(new ApplicationException("late"));
                Assert.True(manager.Running);
            }
            finally
            {
                manager.Stop();
            }
        }
    }
}
