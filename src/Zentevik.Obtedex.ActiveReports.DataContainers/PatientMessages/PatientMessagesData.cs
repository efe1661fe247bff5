using System.Collections.Generic;

namespace Zentevik.Obtedex.ActiveReports.DataContainers.PatientMessages
{
    /// <summary>
    /// Messages sent to the patient's device in an interaction.
    /// </summary>
    public class PatientMessagesData : InteractionData
    {
        public List<PatientBaseMessage> Messages { get; set; }
        public string DeliveryStatusTranslationKey { get; set; }
        public bool ClearFactoryMessages { get; set; }
    }
}
