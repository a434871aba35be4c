/*
 * Extensions for division with a zero guard and for paging sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    public static class Extensions
    {
        public static double SafeDivision(this double Numerator, double Denominator)
        {
            // A zero denominator returns 0 rather than infinity or NaN.
            if (Denominator != 0)
                return Numerator / Denominator;
            else
                return 0;
        }

        public static IEnumerable<TSource> Page<TSource>(this IEnumerable<TSource> source, int page, int pageSize)
        {
            // Pages are 1-based: page 2 with size 10 skips 10 items and takes the next 10.
            return source.Skip((page - 1) * pageSize).Take(pageSize);
        }

        public static int TotalPages<TSource>(this IEnumerable<TSource> source, int pageSize)
        {
            var count = source.Count();
            // This rounds up: 25 items at size 10 gives 2 + 1 = 3 pages. A pageSize of 0 throws
            // DivideByZeroException.
            return (count / pageSize) + ((count % pageSize) == 0 ? 0 : 1);
        }
    }
}
