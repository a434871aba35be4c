/*
 * Produces random sample data shaped like the insight chart models. Every number comes from one
 * shared Random through GetRandomNumber. Each generator fills a new array of the requested length,
 * and its dates count forward from the current moment, one day per item. GetChartData puts the
 * scale argument into its result tuple unchanged.
 */
using System;
using System.Collections.Generic;
using LANDETRO.WebMonitor.UI.Areas.Insights.Models;
using LANDETRO.WebMonitor.UI.Models;

namespace LANDETRO.WebMonitor.UI.Areas.Insights.Helper
{
    /// <summary>
    /// Mock to test chart data
    /// </summary>
    public static class MockFactory
    {
        /// <summary>
        /// Random.Next treats the upper bound as exclusive, so generated values run from 2000 to
        /// 5999.
        /// </summary>
        private const int Min = 2000;
        private const int Max = 6000;

        /// <summary>
        /// The tuple holds, in order: the dates, three series drawn independently with the same
        /// length, the scale, and one extra random number. With the default of 7, each array holds
        /// 7 entries.
        /// </summary>
        public static Tuple<DateTime[], long[], long[], long[], InsightTimeScale, long> GetChartData(InsightTimeScale scale, int nrOfItems = 7)
        {
            return new Tuple<DateTime[], long[], long[], long[], InsightTimeScale, long>(
                GetTimePoints(nrOfItems),
                GetSeriesData(nrOfItems),
                GetSeriesData(nrOfItems),
                GetSeriesData(nrOfItems),
                scale,
                GetRandomNumber(Min, Max)
            );
        }

        public static TopUserData[] GetTopChartData(InsightTimeScale scale, int nrOfItems = 7)
        {
            var result = new TopUserData[nrOfItems];

            for (int i = 0; i < nrOfItems; i++)
            {
                result[i] = new TopUserData()
                {
                    ID = GetRandomNumber(Min, Max),
                    UserName = string.Empty,
                    Values = new Tuple<long, long, long>(GetRandomNumber(Min, Max), GetRandomNumber(Min, Max), GetRandomNumber(Min, Max)),
                };
            }

            return result;
        }

        /// <summary>
        /// Each user gets four categories with IDs 0 to 3. The user's Value is drawn on its own, so
        /// it does not equal the sum of the category values.
        /// </summary>
        public static IEnumerable<TopUnproductiveUserData> GetTopUnproductiveChartData(InsightTimeScale scale, int nrOfItems = 6)
        {
            var result = new TopUnproductiveUserData[nrOfItems];

            for (int i = 0; i < nrOfItems; i++)
            {
                result[i] = new TopUnproductiveUserData()
                {
                    ID = GetRandomNumber(Min, Max),
                    Categories = GetRandomCategories(4),
                    UserName = string.Empty,
                    Value = GetRandomNumber(Min, Max),
                };
            }

            return result;
        }

        /// <summary>
        /// Keys are the current time plus i days. For example, item 0 is now and item 6 is six days
        /// ahead.
        /// </summary>
        public static TopStackedChartData[] GetColumnChartData(InsightTimeScale scale, int nrOfItems = 7)
        {

            var result = new TopStackedChartData[nrOfItems];
            for (int i = 0; i < nrOfItems; i++)
            {
                result[i] = new TopStackedChartData()
                {
                    Key = DateTime.Now.AddDays(i),
                    Values = new Tuple<long, long, long>(GetRandomNumber(Min, Max), GetRandomNumber(Min, Max), GetRandomNumber(Min, Max)),
                };
            }

            return result;
        }

        private static DateTime[] GetTimePoints(int nr)
        {
            var result = new DateTime[nr];
            for (int i = 0; i < nr; i++)
            {
                result[i] = DateTime.Now.AddDays(i);
            }

            return result;
        }
        private static long[] GetSeriesData(int nr)
        {
            var result = new long[nr];
            for (int i = 0; i < nr; i++)
            {
                result[i] = GetRandomNumber(Min, Max);
            }

            return result;
        }

        /// <summary>
        /// One static instance is shared by every method, so all draws continue a single sequence.
        /// </summary>
        private static readonly Random getrandom = new Random();
        private static int GetRandomNumber(int min, int max)
        {
            return getrandom.Next(min, max);
        }

        /// <summary>
        /// An nrOfItems of 0 returns an empty array. A negative count fails when the array is
        /// created.
        /// </summary>
        public static IEnumerable<Tuple<long, string, long>> GetRandomCategories(int nrOfItems = 4)
        {
            Tuple<long, string, long>[] result = new Tuple<long, string, long>[nrOfItems];

            for (int i = 0; i < nrOfItems; i++)
            {
                result[i] = new Tuple<long, string, long>(
                    i,
                    string.Empty,
                    GetRandomNumber(Min, Max)                     
                );
            }

            return result;
        }

    }
}
