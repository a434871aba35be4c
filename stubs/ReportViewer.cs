// Stand-in for Microsoft.Reporting.WebForms (the report viewer web control), which no package
// registry serves here. It is a plain renderer, not an RDLC engine: it shows the report's name,
// its parameters and each data source as an HTML table. Subreports loaded with
// LoadSubreportDefinition get their data through the SubreportProcessing event, as with the real
// control: the event names the data sets and parameters that the subreport's definition declares,
// with the values of the report's parameters of the same names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;

namespace Microsoft.Reporting.WebForms
{
    /// <summary>
    /// A web control that writes its LocalReport as plain HTML tables. The Show* toolbar settings
    /// are stored but never read in this stub, whereas the real viewer draws its toolbar from them.
    /// </summary>
    public class ReportViewer : WebControl
    {
        public ReportViewer()
        {
            LocalReport = new LocalReport();
        }

        public bool ShowRefreshButton { get; set; }
        public bool ShowBackButton { get; set; }
        public bool ShowZoomControl { get; set; }
        public bool ShowPrintButton { get; set; }
        public bool ShowFindControls { get; set; }
        public LocalReport LocalReport { get; private set; }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            LocalReport.Render(writer);
        }
    }

    public class LocalReport
    {
        private readonly Dictionary<string, string> subreports = new Dictionary<string, string>();
        private readonly List<ReportParameter> parameters = new List<ReportParameter>();

        public LocalReport()
        {
            DataSources = new ReportDataSourceCollection();
        }

        public string DisplayName { get; set; }
        public ReportDataSourceCollection DataSources { get; private set; }
        public event SubreportProcessingEventHandler SubreportProcessing;

        public void LoadReportDefinition(TextReader reader)
        {
            // The definition is parsed only to throw on malformed XML and is then discarded, so
            // its layout never shapes the output. The real LocalReport renders the report from
            // this definition.
            XDocument.Parse(reader.ReadToEnd());
        }

        public void LoadSubreportDefinition(string reportName, TextReader reader)
        {
            subreports[reportName] = reader.ReadToEnd();
        }

        public void SetParameters(ReportParameter parameter)
        {
            parameters.RemoveAll(p => p.Name == parameter.Name);
            parameters.Add(parameter);
        }

        internal void Render(HtmlTextWriter writer)
        {
            writer.Write("<h2>" + Encode(DisplayName) + "</h2>");
            if (parameters.Any())
            {
                RenderTable(writer, "Parameters", new[] { "Name", "Value" },
                            parameters.Select(p => new object[] { p.Name, string.Join(", ", p.Values.Cast<string>()) }));
            }
            foreach (var source in DataSources)
            {
                RenderSource(writer, source);
            }
            // Each loaded subreport raises SubreportProcessing once per render, whether or not the
            // main report uses it. The real control raises the event each time a subreport
            // instance is processed.
            foreach (var subreport in subreports)
            {
                var definition = XDocument.Parse(subreport.Value);
                var args = new SubreportProcessingEventArgs(
                    subreport.Key,
                    definition.Descendants().Where(e => e.Name.LocalName == "DataSet").Select(e => (string)e.Attribute("Name")).ToList(),
                    new ReportParameterInfoCollection(definition.Descendants().Where(e => e.Name.LocalName == "ReportParameter")
                        .Select(e => (string)e.Attribute("Name"))
                        .Select(name => new ReportParameterInfo(name, parameters.Where(p => p.Name == name).SelectMany(p => p.Values.Cast<string>()).ToList()))
                        .ToList()));
                if (SubreportProcessing != null)
                {
                    SubreportProcessing(this, args);
                }
                foreach (var source in args.DataSources)
                {
                    RenderSource(writer, source);
                }
            }
        }

        private static void RenderSource(HtmlTextWriter writer, ReportDataSource source)
        {
            var table = source.Value as DataTable;
            if (table != null)
            {
                RenderTable(writer, source.Name, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName),
                            table.Rows.Cast<DataRow>().Select(r => r.ItemArray));
                return;
            }
            var rows = (source.Value as IEnumerable ?? new object[0]).Cast<object>().ToList();
            var properties = rows.Any() ? rows[0].GetType().GetProperties() : new System.Reflection.PropertyInfo[0];
            RenderTable(writer, source.Name, properties.Select(p => p.Name),
                        rows.Select(r => properties.Select(p => p.GetValue(r, null)).ToArray()));
        }

        private static void RenderTable(HtmlTextWriter writer, string caption, IEnumerable<string> columns, IEnumerable<object[]> rows)
        {
            writer.Write("<table class=\"report-table\"><caption>" + Encode(caption) + "</caption><tr>");
            foreach (var column in columns)
            {
                writer.Write("<th>" + Encode(column) + "</th>");
            }
            writer.Write("</tr>");
            foreach (var row in rows)
            {
                writer.Write("<tr>" + string.Concat(row.Select(v => "<td>" + Encode(Convert.ToString(v)) + "</td>")) + "</tr>");
            }
            writer.Write("</table>");
        }

        private static string Encode(string text)
        {
            return System.Web.HttpUtility.HtmlEncode(text ?? string.Empty);
        }
    }

    public class ReportDataSource
    {
        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }

    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Values = new System.Collections.Specialized.StringCollection { value };
        }

        public string Name { get; set; }
        public System.Collections.Specialized.StringCollection Values { get; private set; }
    }

    public class ReportParameterInfo
    {
        internal ReportParameterInfo(string name, IList<string> values)
        {
            Name = name;
            Values = values;
        }

        public string Name { get; private set; }
        public IList<string> Values { get; private set; }
    }

    public class ReportParameterInfoCollection : ReadOnlyCollection<ReportParameterInfo>
    {
        internal ReportParameterInfoCollection(IList<ReportParameterInfo> parameters) : base(parameters)
        {
        }
    }

    public delegate void SubreportProcessingEventHandler(object sender, SubreportProcessingEventArgs e);

    public class SubreportProcessingEventArgs : EventArgs
    {
        internal SubreportProcessingEventArgs(string reportPath, IList<string> dataSourceNames, ReportParameterInfoCollection parameters)
        {
            ReportPath = reportPath;
            DataSourceNames = dataSourceNames;
            Parameters = parameters;
            DataSources = new ReportDataSourceCollection();
        }

        public string ReportPath { get; private set; }
        public IList<string> DataSourceNames { get; private set; }
        public ReportParameterInfoCollection Parameters { get; private set; }
        public ReportDataSourceCollection DataSources { get; private set; }
    }
}
