/*
 * Name-keyed store of message fields. Registering a name that is already present replaces the old
 * field, and unknown names return null rather than throwing.
 */
using System.Collections.Generic;

namespace LorvoNo.Connector.Plumbing
{
    public class FieldContainer
    {
        /// <summary>
        /// Uses the default string ordering, which is case-sensitive, so "Title" and "title" are
        /// separate entries.
        /// </summary>
        private IDictionary<string, IField> fields = new SortedDictionary<string, IField>();

        public IField GetField(string name)
        {
            IField field;
            if (fields.TryGetValue(name, out field))
            {
                return field;
            }

            return null;
        }

        public void RegisterField(IField field)
        {
            fields[field.Name] = field;
        }

    }
}
