namespace Zentevik.Obtedex.TherapyDataContainers
{
    /// <summary>
    /// Device families by their id.
    /// </summary>
    public enum DeviceType
    {
        CPAP = 1,
        AutoCPAP = 2,
        BiLevel = 3
    }
}
