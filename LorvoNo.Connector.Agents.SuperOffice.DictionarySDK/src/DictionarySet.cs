using System.Collections.Generic;

namespace LorvoNo.Connector.Agents.SuperOffice.DictionarySDK
{
    /// <summary>
    /// The synchronizer's table definitions, in the order they are registered.
    /// </summary>
    public class DictionarySet
    {
        private List<DictionaryTable> tables = new List<DictionaryTable>();

        public IEnumerable<DictionaryTable> Tables
        {
            get { return tables; }
        }

        public void RegisterTable(string name, DictionaryField[] fields)
        {
            tables.Add(new DictionaryTable(name, fields));
        }
    }
}
