namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Pressure unit shown on a report.
    /// </summary>
    public enum UnitOfPressure
    {
        cmH2O,
        hPa,
        mmHg
    }
}
