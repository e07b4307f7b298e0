/*
 * Creates the five default synchronizer tables under the t_ prefix, which leaves the unprefixed
 * tables used by the other tests alone. It checks their columns in information_schema and drops
 * them in a finally block, even when a check fails.
 */
using System;
using System.Linq;
using LorvoNo.Connector.Agents.SuperOffice.DictionarySDK;
using Xunit;

namespace LorvoNo.Connector.Agents.SuperOffice.DAL.Tests
{
    public class SyncTableTests
    {
        [Fact]
        public void DictionaryManagerCreatesAndDropsTheSynchronizerTables()
        {
            var manager = new DictionaryManager();
            manager.Login(CrmDatabase.Dsn, CrmDatabase.User, CrmDatabase.Password, CrmDatabase.Schema);
            var tables = DictionarySetDefault.GetDefault().Tables.ToList();
            // The default set must keep these names in this order.
            Assert.Equal(new[] { "syncusers", "syncselection", "syncsoapp", "syncsocontact", "syncsotask" }, tables.Select(t => t.Name));

            foreach (var table in tables)
                manager.CreateTable(table, "t_", true);
            try
            {
                foreach (var table in tables)
                {
                    int columns = Convert.ToInt32(CrmDatabase.Scalar("SELECT COUNT(*) FROM information_schema.columns WHERE table_schema = ? AND table_name = ?", CrmDatabase.Schema, "t_" + table.Name));
                    // Each table has one more column than its Fields list.
                    Assert.Equal(table.Fields.Count + 1, columns);
                }
                // userstore_name in syncusers must hold 1300 characters.
                Assert.Equal(1300, Convert.ToInt32(CrmDatabase.Scalar("SELECT character_maximum_length FROM information_schema.columns WHERE table_schema = ? AND table_name = 't_syncusers' AND column_name = 'userstore_name'", CrmDatabase.Schema)));
            }
            finally
            {
                foreach (var table in tables)
                    manager.DropTable(table, "t_");
            }
            Assert.False(CrmDatabase.TableExists("t_syncusers"));
        }
    }
}
