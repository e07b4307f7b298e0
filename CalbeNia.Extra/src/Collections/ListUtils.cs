/*
 * Helpers that append to an existing list: AddMany appends its arguments in order, and
 * AddEnumerator appends every item a non-generic sequence yields.
 */
namespace CalbeNia.Extra.Collections
{
    using System.Collections;
    using System.Collections.Generic;

    public class ListUtils
    {
        public static void AddMany<T>(List<T> list, params T[] objects)
        {
            foreach (T val in objects)
            {
                list.Add(val);
            }
        }

        public static void AddEnumerator(IList list, IEnumerable enumerator)
        {
            foreach (object o in enumerator)
            {
                list.Add(o);
            }
        }
    }
}
