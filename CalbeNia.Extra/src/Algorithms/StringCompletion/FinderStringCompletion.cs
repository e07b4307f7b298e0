namespace CalbeNia.Extra.Algorithms.StringCompletion
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Prefix completion over a sorted list. When case is ignored, matches for a prefix sit next
    /// to each other in sort order.
    /// </summary>
    public class FinderStringCompletion : IStringCompletion
    {
        public string[] Values
        {
            get
            {
                return values;
            }
            // Replaces all entries. A duplicate string in the array throws from SortedList.Add. A
            // null array leaves the completion empty.
            set
            {
                entries.Clear();
                if (value != null)
                {
                    foreach (var val in value)
                    {
                        entries.Add(val, val);
                    }
                }
                MakeValues();
            }
        }

        public bool CaseSensitive
        {
            get
            {
                return caseSensitive;
            }
            set
            {
                caseSensitive = value;
            }
        }

        private string[] values;
        private bool caseSensitive = false;

        private SortedList<string, string> entries = new SortedList<string, string>();

        /// <summary>
        /// A string that is already present is ignored.
        /// </summary>
        public void Add(string text)
        {
            if (!entries.ContainsKey(text))
            {
                entries.Add(text, text);
                MakeValues();
            }
        }

        /// <summary>
        /// Returns all strings that start with text. When case is ignored, once a match is found,
        /// the first later miss ends the scan, because sorted matches are contiguous.
        /// </summary>
        public string[] Complete(string text)
        {
            List<string> retVal = new List<string>();
            bool found = false;
            foreach (var entry in entries)
            {
                if (entry.Key.Length >= text.Length)
                {
                    // The third argument is ignoreCase, hence the negation of CaseSensitive.
                    if (string.Compare(entry.Key.Substring(0, text.Length), text, !CaseSensitive) == 0)
                    {
                        found = true;
                        retVal.Add(entry.Key);
                    }
                    else if(found && !CaseSensitive)
                    {
                        break;
                    }
                }
            }
            return retVal.ToArray();
        }

        /// <summary>
        /// Rebuilds the Values array in sorted order.
        /// </summary>
        private void MakeValues()
        {
            values = new string[entries.Count];
            int cnt = 0;
            foreach(var entry in entries)
            {
                values[cnt++] = entry.Value;
            }
        }
    }
}
