namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// How patient messages were cleared.
    /// </summary>
    public enum DeliveryMedium
    {
        DeviceRequest,
        PatientCleared,
        BatchCleared
    }
}
