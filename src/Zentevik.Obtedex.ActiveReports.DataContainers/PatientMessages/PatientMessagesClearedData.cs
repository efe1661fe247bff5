namespace Zentevik.Obtedex.ActiveReports.DataContainers.PatientMessages
{
    /// <summary>
    /// Messages cleared from the patient's device.
    /// </summary>
    public class PatientMessagesClearedData : InteractionData
    {
        public DeliveryMedium DeliveryMedium { get; set; }
    }
}
