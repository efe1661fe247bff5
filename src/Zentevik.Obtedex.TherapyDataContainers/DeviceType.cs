namespace Zentevik.Obtedex.TherapyDataContainers
{
    /// <summary>
    /// Device families by their id.
    /// </summary>
    public enum DeviceType
    {
    }
}
