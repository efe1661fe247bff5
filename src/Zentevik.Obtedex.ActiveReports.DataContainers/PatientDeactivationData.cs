namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Patient deactivation interaction.
    /// </summary>
    public class PatientDeactivationData : InteractionData
    {
    }
}
