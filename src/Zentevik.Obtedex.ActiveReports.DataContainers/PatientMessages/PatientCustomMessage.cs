namespace Zentevik.Obtedex.ActiveReports.DataContainers.PatientMessages
{
    /// <summary>
    /// A message with free text.
    /// </summary>
    public class PatientCustomMessage : PatientBaseMessage
    {
        public string MessageText { get; set; }
    }
}
