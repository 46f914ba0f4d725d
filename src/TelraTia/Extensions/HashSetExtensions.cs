/*
 * Adds every item of a sequence to a HashSet; items already present are ignored by HashSet.Add.
 */
using System.Collections.Generic;

namespace TelraTia.Extensions
{
    public static class HashSetExtensions
    {
        public static void AddRange<T>(this HashSet<T> list, IEnumerable<T> items)
        {
            foreach(T ti in items)
            {
                list.Add(ti);
            }
        }
    }
}
