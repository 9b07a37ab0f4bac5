using Microsoft.Reporting.WinForms;

namespace AutoScale.Forms.ReportsForms
{
    /// <summary>
    /// The report viewer's own texts, set on every report form's viewer.
    /// </summary>
    public class ReportViewMessageClass : IReportViewerMessages
    {
    }
}
