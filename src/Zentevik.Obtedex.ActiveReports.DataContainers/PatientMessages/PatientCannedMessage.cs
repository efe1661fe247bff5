/*
 * Predefined device message chosen by number, carrying the schedule fields inherited from
 * PatientBaseMessage.
 */
namespace Zentevik.Obtedex.ActiveReports.DataContainers.PatientMessages
{
    /// <summary>
    /// A predefined message.
    /// </summary>
    public class PatientCannedMessage : PatientBaseMessage
    {
        public int MessageID { get; set; }
        public bool PreemptiveMessage { get; set; }
    }
}
