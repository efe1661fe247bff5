namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Kind of therapy report asked for.
    /// </summary>
    public enum TherapyDataReportType
    {
        Detail,
        Trend,
        TrendPlus
    }
}
