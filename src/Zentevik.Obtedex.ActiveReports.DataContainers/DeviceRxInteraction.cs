namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Device prescription printout.
    /// </summary>
    public class DeviceRxInteraction : InteractionData
    {
        public Prescription Prescription { get; set; }
    }
}
