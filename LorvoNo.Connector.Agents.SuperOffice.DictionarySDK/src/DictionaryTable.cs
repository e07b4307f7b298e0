/*
 * Holds a table definition as a name plus an ordered, mutable field list. The params constructor
 * copies the given fields in order. Fields exposes the live list, so callers can add fields after
 * construction.
 */
using System.Collections.Generic;

namespace LorvoNo.Connector.Agents.SuperOffice.DictionarySDK
{
    public class DictionaryTable
    {
        string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public List<DictionaryField> Fields
        {
            get { return fields; }
        }
        List<DictionaryField> fields = new List<DictionaryField>();

        public DictionaryTable()
        {
        }

        public DictionaryTable(string name)
        {
            this.name = name;
        }

        public DictionaryTable(string name, params DictionaryField[] fields)
            : this(name)
        {
            // Calling with no fields leaves an empty list, and a null array makes the foreach
            // throw.
            foreach (var field in fields)this.fields.Add(field);
        }
    }
}
