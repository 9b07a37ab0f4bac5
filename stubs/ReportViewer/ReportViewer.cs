// Stand-in for Microsoft.Reporting.WinForms (the ReportViewer control), not served by any registry
// here. It renders no layout: RefreshReport shows the report's parameters and, for each bound data
// source, its rows in a grid. It refuses a data source whose name is no dataset of the loaded
// .rdlc (ReportPath or LoadReportDefinition), as the real control does.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    public enum DisplayMode { Normal, PrintLayout }

    public enum ZoomMode { FullPage, PageWidth, Percent }

    /// <summary>
    /// The texts of the viewer's own UI; this stand-in shows none of them.
    /// </summary>
    public interface IReportViewerMessages
    {
    }

    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Values = new List<string> { value };
        }

        public string Name { get; set; }

        public List<string> Values { get; private set; }
    }

    public class ReportDataSource
    {
        public ReportDataSource(string name, object dataSourceValue)
        {
            Name = name;
            Value = dataSourceValue;
        }

        public string Name { get; set; }

        /// <summary>
        /// A DataTable or a list of rows.
        /// </summary>
        public object Value { get; set; }
    }

    public class ReportDataSourceCollection : Collection<ReportDataSource>
    {
    }

    public class LocalReport
    {
        private string definition;
        private string reportPath;

        public LocalReport()
        {
            DataSources = new ReportDataSourceCollection();
            Parameters = new Dictionary<string, ReportParameter>();
        }

        public string DisplayName { get; set; }

        public ReportDataSourceCollection DataSources { get; private set; }

        internal Dictionary<string, ReportParameter> Parameters { get; private set; }

        /// <summary>
        /// The .rdlc file; read when the report is refreshed.
        /// </summary>
        public string ReportPath
        {
            get { return reportPath; }
            set { reportPath = value; definition = null; }
        }

        public void LoadReportDefinition(Stream report)
        {
            definition = new StreamReader(report).ReadToEnd();
            reportPath = null;
        }

        public void SetParameters(ReportParameter parameter)
        {
            Parameters[parameter.Name] = parameter;
        }

        public void SetParameters(IEnumerable<ReportParameter> parameters)
        {
            foreach (ReportParameter p in parameters)
                SetParameters(p);
        }

        /// <summary>
        /// The forms name their .rdlc under Application.StartupPath, the program's folder; in a host
        /// process (a test runner) that is the host's folder, so a file missing there is looked up
        /// under the same relative path next to the loaded assemblies (AppDomain base directory).
        /// </summary>
        private static string Locate(string path)
        {
            string start = Application.StartupPath;
            if (File.Exists(path) || !path.StartsWith(start, StringComparison.Ordinal))
                return path;
            string alt = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.Substring(start.Length).TrimStart('/', '\\'));
            return File.Exists(alt) ? alt : path;
        }

        /// <summary>
        /// Dataset names of the loaded definition; throws when none is loaded or a bound data
        /// source names no dataset.
        /// </summary>
        internal void Check()
        {
            string xml = definition ?? (reportPath != null ? File.ReadAllText(Locate(reportPath)) : null);
            if (xml == null)
                throw new InvalidOperationException("The report definition has not been specified");
            var dataSets = new HashSet<string>(XDocument.Parse(xml).Descendants().Where(e => e.Name.LocalName == "DataSet")
                .Select(e => (string)e.Attribute("Name")));
            foreach (ReportDataSource ds in DataSources)
                if (!dataSets.Contains(ds.Name))
                    throw new InvalidOperationException(string.Format("The report definition has no dataset named '{0}'", ds.Name));
        }
    }

    public class ReportViewer : UserControl
    {
        private readonly FlowLayoutPanel page = new FlowLayoutPanel
        {
            Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false, BackColor = Color.White,
        };

        public ReportViewer()
        {
            LocalReport = new LocalReport();
            ZoomMode = ZoomMode.Percent;
            ZoomPercent = 100;
            Controls.Add(page);
        }

        public LocalReport LocalReport { get; private set; }

        public IReportViewerMessages Messages { get; set; }

        public DisplayMode DisplayMode { get; private set; }

        public ZoomMode ZoomMode { get; set; }

        public int ZoomPercent { get; set; }

        public void SetDisplayMode(DisplayMode mode)
        {
            DisplayMode = mode;
        }

        /// <summary>
        /// Shows the parameters and the data sources' rows; a failed check is shown in place of
        /// the report, as the real control shows its errors inside the viewer.
        /// </summary>
        public void RefreshReport()
        {
            page.Controls.Clear();
            try
            {
                LocalReport.Check();
            }
            catch (Exception ex)
            {
                page.Controls.Add(new Label { Text = ex.Message, AutoSize = true, ForeColor = Color.Red });
                return;
            }
            if (!string.IsNullOrEmpty(LocalReport.DisplayName))
                page.Controls.Add(new Label { Text = LocalReport.DisplayName, AutoSize = true, Font = new Font(Font, FontStyle.Bold) });
            foreach (ReportParameter p in LocalReport.Parameters.Values)
                page.Controls.Add(new Label { Text = p.Name + ": " + string.Join(", ", p.Values), AutoSize = true });
            foreach (ReportDataSource ds in LocalReport.DataSources)
            {
                page.Controls.Add(new Label { Text = ds.Name, AutoSize = true, Font = new Font(Font, FontStyle.Bold) });
                var grid = new DataGridView
                {
                    ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false,
                    Width = Math.Max(200, ClientSize.Width - 30), Height = 200, DataSource = ds.Value,
                };
                page.Controls.Add(grid);
            }
        }
    }
}
