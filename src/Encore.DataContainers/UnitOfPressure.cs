namespace Encore.DataContainers
{
    /// <summary>
    /// Pressure unit setting.
    /// </summary>
    public enum UnitOfPressure
    {
        cmH2O,
        hPa,
        mmHg
    }
}
