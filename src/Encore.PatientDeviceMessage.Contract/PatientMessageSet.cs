using System.Collections.Generic;

namespace Encore.PatientDeviceMessage.Contract
{
    /// <summary>
    /// A message interaction and its messages.
    /// </summary>
    public class PatientMessageSet
    {
        public MessageInteraction MessageInteraction { get; set; }
        public List<Message> Messages { get; set; } = new List<Message>();
    }
}
