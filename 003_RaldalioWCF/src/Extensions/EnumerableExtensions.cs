using System;
using System.Collections.Generic;
using System.Linq;

namespace Raldalio.WCF.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The items of first whose key no item of second has. Unlike a set difference it keeps
        /// items of first that share a key (several new rows all have Id 0).
        /// </summary>
        public static IEnumerable<T> Except<T, TKey>(this IEnumerable<T> first, IEnumerable<T> second, Func<T, TKey> key)
        {
            var keys = new HashSet<TKey>(second.Select(key));
            return first.Where(p => !keys.Contains(key(p)));
        }

        /// <summary>
        /// The first item of each key, in order.
        /// </summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> key)
        {
            var seen = new HashSet<TKey>();
            return source.Where(p => seen.Add(key(p)));
        }
    }
}
