namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Patient activation (setup) interaction.
    /// </summary>
    public class PatientActivationData : InteractionData
    {
    }
}
