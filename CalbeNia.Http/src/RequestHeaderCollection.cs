using System;
using System.Collections.Generic;

namespace CalbeNia.Http
{
    /// <summary>
    /// Request HTTP Headers
    /// </summary>
    public class RequestHeaderCollection : SortedDictionary<string, string>
    {
        /// <summary>
        /// Construction
        /// </summary>
        public RequestHeaderCollection()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>
        /// Set default value to requested header if not exists
        /// </summary>
        /// <param name="name">Header name</param>
        /// <param name="value">Value</param>
        public void SetDefault(string name, string value)
        {
            if (ContainsKey(name) == false)
                this[name] = value;
        }
        
        /// <summary>
        /// Enumerate all headers that starting with "name"
        /// </summary>
        /// <param name="name">Header name</param>
        /// <returns>Array of KeyValuePair</returns>
        public IEnumerable<KeyValuePair<string, string>> StartsWith(string name)
        {
            name = name.ToLower();
            using (Enumerator it = GetEnumerator())
            {
                while (it.MoveNext())
                {
                    KeyValuePair<string, string> pair = it.Current;
                    if (pair.Key.ToLower().StartsWith(name))
                        yield return pair;
                }
            }
        }
    }
}
