namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// A contact with the patient.
    /// </summary>
    public class PatientContactInteraction : InteractionData
    {
        public string TypeDescription { get; set; }
        public string ReasonDescription { get; set; }
        public string Notes { get; set; }
    }
}
