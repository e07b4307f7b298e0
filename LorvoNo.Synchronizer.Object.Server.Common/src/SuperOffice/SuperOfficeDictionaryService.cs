/*
 * Remotable service that creates and drops tables through DictionaryManager, chosen by name from
 * the default dictionary set. Login must run first: it opens the manager and fills the
 * name-to-table map the other methods use.
 */
using System;
using System.Linq;
using LorvoNo.Synchronizer.Object.Server.Interfaces.SuperOffice;
using System.Collections.Generic;
using LorvoNo.Connector.Agents.SuperOffice.DictionarySDK;

namespace LorvoNo.Synchronizer.Object.Server.Common.SuperOffice
{
    public class SuperOfficeDictionaryService : MarshalByRefObject, ISuperOfficeDictionaryService
    {
        private DictionaryManager manager;

        /// <summary>
        /// Sorted, so GetTables lists names in order; a repeated Login overwrites entries by name
        /// instead of adding duplicates.
        /// </summary>
        private SortedDictionary<String, DictionaryTable> tableMap = new SortedDictionary<String, DictionaryTable>();

        public String TablePrefix { get; set; }

        public void Login(String dsn, String uid, String pwd, String prefix)
        {
            manager = new DictionaryManager();
            manager.Login(dsn, uid, pwd, prefix);

            foreach (DictionaryTable table in DictionarySetDefault.GetDefault().Tables)
            {
                tableMap[table.Name] = table;
            }
        }

        public String[] GetTables()
        {
            return new List<string>(tableMap.Keys).ToArray();
        }

        public void DropTable(String tableName)
        {
            // An unknown name throws KeyNotFoundException; a null prefix is passed as empty.
            manager.DropTable(tableMap[tableName], TablePrefix ?? String.Empty);
        }

        public void CreateTable(String tableName, bool isSeven)
        {
            manager.CreateTable(tableMap[tableName], TablePrefix ?? String.Empty, isSeven);
        }

    }
}
