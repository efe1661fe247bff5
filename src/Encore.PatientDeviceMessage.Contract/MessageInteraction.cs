using System;

namespace Encore.PatientDeviceMessage.Contract
{
    /// <summary>
    /// An interaction that sent or cleared patient messages.
    /// </summary>
    public class MessageInteraction
    {
        public int PatientID { get; set; }
        public int CreatedByPersonID { get; set; }
        public DateTime InteractionTime { get; set; }
        public MessageStatus DeliveryStatus { get; set; }
        public bool ClearFactoryMessages { get; set; }
    }
}
