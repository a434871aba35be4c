/*
 * Builds chart markup for views by turning each chart's inputs into a ChartModel and rendering a
 * named partial view with it through the wrapped HtmlHelper. Every chart method follows the same
 * path: serialize the series with JsonSerializer, splice them together with titles, names and
 * options into a format string, store that string in Data, and pass the model to Partial. Several
 * of these strings use unquoted keys and single-quoted values, so they are script object literals
 * rather than strict JSON. ActiveConnections and LiveBandwidth render their partials without
 * building a model.
 */
using LANDETRO.WebMonitor.UI.Models;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using System.Web.Mvc.Html;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    public class Charting
    {
        /// <summary>
        /// The only state the class holds; each method renders through it, so partials are resolved
        /// against that helper's view context.
        /// </summary>
        private HtmlHelper htmlHelper;

        public Charting(HtmlHelper htmlHelper)
        {
            this.htmlHelper = htmlHelper;
        }

        public MvcHtmlString BarChart(string title, IEnumerable<KeyValuePair<string, float>> data)
        {
            // Data is a two-element array, labels first and values second, shaped like
            // [[k1,k2],[v1,v2]]. Values are boxed to object so both halves go through the same
            // IEnumerable<object> serialization. Each Select walks data separately, so a lazily
            // built sequence is evaluated twice.
            ChartModel model = new ChartModel
            {
                Title = title,
                Data = string.Format("[{0},{1}]", JsonSerializer.SerializeObject(data.Select(c => c.Key), typeof(IEnumerable<object>)),
                                                  JsonSerializer.SerializeObject(data.Select(c => (object)c.Value), typeof(IEnumerable<object>)))
            };

            return htmlHelper.Partial("BarChart", model);
        }

        public MvcHtmlString PieChart(string title, IEnumerable<KeyValuePair<string, float>> data, int size = 170, int center = 165, bool legend = false)
        {
            // Each pair becomes a two-item array, so ("Web", 40) yields ["Web",40] inside Data.
            // Size and center are written as quoted strings. The legend flag is written as 'True'
            // or 'False' under the key LengendEnabled, spelled exactly as the partial receives it.
            // Size is also set on the model directly, apart from the literal.
            ChartModel model = new ChartModel
            {
                Title = title,
                Size = size,
                Data = string.Format("{{ Size: '{0}', Center: '{1}', LengendEnabled: '{2}', Data: {3} }}",
                    size,
                    center,
                    legend.ToString(),
                    JsonSerializer.SerializeObject(data.Select(i => new object[] { i.Key, i.Value }), typeof(IEnumerable<object[]>)))
            };

            return htmlHelper.Partial("PieChart", model);
        }

        public MvcHtmlString ColumnChart(string title, IEnumerable<KeyValuePair<string, float>> data)
        {
            // Same labels-then-values array as BarChart; only the partial name differs.
            ChartModel model = new ChartModel
            {
                Title = title,
                Data = string.Format("[{0},{1}]", JsonSerializer.SerializeObject(data.Select(c => c.Key), typeof(IEnumerable<object>)),
                                                  JsonSerializer.SerializeObject(data.Select(c => (object)c.Value), typeof(IEnumerable<object>)))
            };

            return htmlHelper.Partial("ColumnChart", model);
        }

        public MvcHtmlString DetailsGridColumnChart(string title, IEnumerable<KeyValuePair<string, float>> data)
        {
            // The same two arrays as the column chart, but wrapped in an object under a Data key,
            // giving { Data: [[labels],[values]] } rather than a bare array.
            ChartModel model = new ChartModel
            {
                Title = title,
                Data = string.Format("{{ Data: [{0},{1}] }}", JsonSerializer.SerializeObject(data.Select(c => c.Key), typeof(IEnumerable<object>)),
                                                  JsonSerializer.SerializeObject(data.Select(c => (object)c.Value), typeof(IEnumerable<object>)))
            };

            return htmlHelper.Partial("DetailsGridColumnChart", model);
        }

        public MvcHtmlString AreaChart(string title, IEnumerable<KeyValuePair<string, float>> data)
        {
            // Same labels-then-values array as BarChart, rendered by the AreaChart partial.
            ChartModel model = new ChartModel
            {
                Title = title,
                Data = string.Format("[{0},{1}]", JsonSerializer.SerializeObject(data.Select(c => c.Key), typeof(IEnumerable<object>)),
                                                  JsonSerializer.SerializeObject(data.Select(c => (object)c.Value), typeof(IEnumerable<object>)))
            };

            return htmlHelper.Partial("AreaChart", model);
        }

        public MvcHtmlString LineChart(string title, IEnumerable<KeyValuePair<string, float>> data)
        {
            // Same labels-then-values array as BarChart, rendered by the LineChart partial.
            ChartModel model = new ChartModel
            {
                Title = title,
                Data = string.Format("[{0},{1}]", JsonSerializer.SerializeObject(data.Select(c => c.Key), typeof(IEnumerable<object>)),
                                                  JsonSerializer.SerializeObject(data.Select(c => (object)c.Value), typeof(IEnumerable<object>)))
            };

            return htmlHelper.Partial("LineChart", model);
        }

        public MvcHtmlString ColumnNegativeStackChart(string title, IEnumerable<string> categories, string series1Name, IEnumerable<int> series1, string series2Name, IEnumerable<int> series2)
        {
            // Produces a five-item array: categories, first name, first series, second name,
            // negated second series. Negating makes the second series run below the axis, so
            // series2 [3,5] is sent as [-3,-5]. In the default unchecked context, negating
            // int.MinValue returns int.MinValue unchanged.
            ChartModel model = new ChartModel
            {
                Title = title,
                Data = string.Format("[{0},'{1}',{2},'{3}',{4}]", JsonSerializer.SerializeObject(categories, typeof(IEnumerable<string>)),
                                                                  series1Name,
                                                                  JsonSerializer.SerializeObject(series1, typeof(IEnumerable<int>)),
                                                                  series2Name,
                                                                  JsonSerializer.SerializeObject(series2.Select(i => -i).ToList(), typeof(IEnumerable<int>)))
            };

            return htmlHelper.Partial("ColumnNegativeStackChart", model);
        }

        public MvcHtmlString BandwidthChart(string title, IEnumerable<double> timePoints, IEnumerable<long> download, IEnumerable<long> upload, string type, string seriesName1, string seriesName2, string axisName, bool dashboardVersion = false)
        {
            // DataMatrix rows are ordered time points, download, upload, and the two series names
            // label download and upload in that order. The dashboardVersion flag is formatted by
            // bool.ToString, so it appears as 'True' or 'False'.
            ChartModel model = new ChartModel
            {
                Title = title,
                Data = string.Format("{{ ActivityType: '{0}', DashboardVersion: '{1}', DataMatrix: [{2},{3},{4}], SeriesNames: ['{5}','{6}'], AxisName:'{7}' }}",
                    type,
                    dashboardVersion,
                    JsonSerializer.SerializeObject(timePoints, typeof(IEnumerable<double>)),
                    JsonSerializer.SerializeObject(download, typeof(IEnumerable<long>)),
                    JsonSerializer.SerializeObject(upload, typeof(IEnumerable<long>)),
                    seriesName1,
                    seriesName2,
                    axisName)
            };

            return htmlHelper.Partial("BandwidthChart", model);
        }

        public MvcHtmlString ActivityChart(string title, IEnumerable<double> timePoints, IEnumerable<long> series1, IEnumerable<long> series2, string hourType, string series1Name, string series2Name, string filterType, string axisName, bool dashboardVersion = false)
        {
            // Placeholder order differs from parameter order: filterType fills ActivityType and
            // hourType fills TimeScale, even though hourType comes first in the signature.
            // DataMatrix holds the time points followed by the two series.
            ChartModel model = new ChartModel
            {
                Title = title,
                Data = string.Format("{{ ActivityType: '{0}', TimeScale: '{1}', DashboardVersion: '{2}', DataMatrix: [{3},{4},{5}], SeriesNames: ['{6}','{7}'], AxisName: '{8}' }}",
                    filterType,
                    hourType,
                    dashboardVersion,
                    JsonSerializer.SerializeObject(timePoints, typeof(IEnumerable<double>)),
                    JsonSerializer.SerializeObject(series1, typeof(IEnumerable<long>)),
                    JsonSerializer.SerializeObject(series2, typeof(IEnumerable<long>)),
                    series1Name,
                    series2Name,
                    axisName)
            };

            return htmlHelper.Partial("ActivityChart", model);
        }

        public MvcHtmlString ActivityChart(string title, IEnumerable<double> timePoints, IEnumerable<long> series1, IEnumerable<long> series2, IEnumerable<long> series3, IEnumerable<long> series4, string series1Name, string series2Name, string series3Name, string series4Name, string hourType, string filterType, string axisName)
        {
            // This overload sends four series, so DataMatrix has five rows instead of three, yet
            // it uses the same ActivityChart partial as the two-series overload. DashboardVersion
            // is always 'False' here. Because the format string is verbatim, its line break and
            // indentation become part of the literal.
            ChartModel model = new ChartModel
            {
                Title = title,
                Data = string.Format(@"{{ ActivityType: '{0}', TimeScale: '{1}', DashboardVersion: '{2}', DataMatrix: [{3},{4},{5},{6},{7}], 
                                          SeriesNames: ['{8}','{9}','{10}','{11}'] , AxisName: '{12}'}}",
                    filterType,
                    hourType,
                    false.ToString(),
                    JsonSerializer.SerializeObject(timePoints, typeof(IEnumerable<double>)),
                    JsonSerializer.SerializeObject(series1, typeof(IEnumerable<long>)),
                    JsonSerializer.SerializeObject(series2, typeof(IEnumerable<long>)),
                    JsonSerializer.SerializeObject(series3, typeof(IEnumerable<long>)),
                    JsonSerializer.SerializeObject(series4, typeof(IEnumerable<long>)),
                    series1Name,
                    series2Name,
                    series3Name,
                    series4Name,
                    axisName)
            };

            return htmlHelper.Partial("ActivityChart", model);
        }

        public MvcHtmlString SecurityChart(string title, IEnumerable<double> timePoints, IEnumerable<long> infectedFiles, IEnumerable<long> maliciousSites, IEnumerable<long> phishingSites, string hourType, string series1Name, string series2Name, string series3name, string axisName, bool dashboardVersion = false)
        {
            // There is no ActivityType key. DataMatrix rows are time points, infected files,
            // malicious sites and phishing sites, and the three names label those series in that
            // order.
            ChartModel model = new ChartModel
            {
                Title = title,
                Data = string.Format("{{TimeScale: '{0}',DashboardVersion: '{1}', DataMatrix: [{2},{3},{4},{5}], SeriesNames: ['{6}','{7}','{8}'], AxisName:'{9}' }}",
                    hourType,
                    dashboardVersion,
                    JsonSerializer.SerializeObject(timePoints, typeof(IEnumerable<double>)),
                    JsonSerializer.SerializeObject(infectedFiles, typeof(IEnumerable<long>)),
                    JsonSerializer.SerializeObject(maliciousSites, typeof(IEnumerable<long>)),
                    JsonSerializer.SerializeObject(phishingSites, typeof(IEnumerable<long>)),
                    series1Name,
                    series2Name,
                    series3name,
                    axisName)
            };

            return htmlHelper.Partial("SecurityChart", model);
        }

        public MvcHtmlString ActiveConnections()
        {
            // No model is passed, so the partial receives the calling view's ViewData.
            return htmlHelper.Partial("ActiveConnections");
        }

        public MvcHtmlString LiveBandwidth()
        {
            // Renders the LiveBandwidthChart partial with the calling view's ViewData and no
            // ChartModel.
            return htmlHelper.Partial("LiveBandwidthChart");
        }
    }
}
