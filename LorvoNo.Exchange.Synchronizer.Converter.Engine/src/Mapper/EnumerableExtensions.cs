/*
 * Splits a sequence lazily into consecutive batches of batchSize items, with the shorter remainder
 * last: five items in batches of two give 2, 2, 1.
 */
namespace LorvoNo.Exchange.Synchronizer.Converter.Engine.Mapper
{
    using System;
    using System.Collections.Generic;

    public static class EnumerableExtensions
    {
        public static IEnumerable<IEnumerable<T>> InBatchesOf<T>(
            this IEnumerable<T> list, int batchSize)
        {
            var batch = new List<T>();
            foreach (T item in list)
            {
                batch.Add(item);
                if (batch.Count == batchSize)
                {
                    yield return batch;
                    batch = new List<T>();
                }
            }

            // With batchSize zero or less the count check never matches, so every item arrives
            // here as one batch.
            if (batch.Count > 0)
                yield return batch;
        }
    }
}
