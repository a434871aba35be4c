using System;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.WebMonitor.UI.Common.Extensions
{
    /// <summary>
    /// Null-safe helpers on sequences.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// True for a null or empty sequence.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return source == null || !source.Any();
        }

        /// <summary>
        /// True when the sequence has no element.
        /// </summary>
        public static bool None<T>(this IEnumerable<T> source)
        {
            return !source.Any();
        }

        /// <summary>
        /// The sequence with one more item at its end.
        /// </summary>
        public static IEnumerable<T> AddOne<T>(this IEnumerable<T> source, T item)
        {
            return source.Concat(new[] { item });
        }

        /// <summary>
        /// The items for which the predicate is false.
        /// </summary>
        public static IEnumerable<T> Exclude<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return source.Where(item => !predicate(item));
        }

        /// <summary>
        /// Each item passed through the decoding function; null for a null sequence.
        /// </summary>
        public static IEnumerable<string> Decode(this IEnumerable<string> source, Func<string, string> decode)
        {
            return source == null ? null : source.Select(decode).ToList();
        }
    }
}
