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
        /// The sequence followed by one more element.
        /// </summary>
        public static IEnumerable<T> AddOne<T>(this IEnumerable<T> source, T item)
        {
            return source.Concat(new[] { item });
        }
    }
}
