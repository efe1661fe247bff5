namespace Encore.ReportTemplateManagement.Contract.Enumerations
{
    /// <summary>
    /// Template ids of the system templates.
    /// </summary>
    public enum TemplateTypes
    {
        SystemNoReport = 1,
        SystemDetailedReport = 2,
        SystemTrendReport = 3,
        SystemDetailedReportWithHistogram = 4,
        SystemTrendPlusReport = 5,
        SystemTrendPlusReportWithHistogram = 6
    }
}
