namespace CalbeNia.Extra.Algorithms
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Iterator class.
    /// </summary>
    public class Iterator
    {
        /// <summary>
        /// Skip an array and continue. :)
        /// </summary>
        ///
        /// <returns>The iterator results.</returns>
        public static IEnumerable<TType> Skip<TType>(TType[] data, int nSkips)
        {
            // Yields elements from index nSkips on. A negative nSkips counts as 0. When nSkips >=
            // Length, nothing is yielded.
            if (data.Length > nSkips)
            {
                for (int i = Math.Max(nSkips, 0); i < data.Length; i++)
                {
                    yield return data[i];
                }
            }
        }
    }
}
