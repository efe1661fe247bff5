namespace Encore.DataContainers
{
    /// <summary>
    /// Temperature unit setting.
    /// </summary>
    public enum UnitOfTemperature
    {
    }
}
