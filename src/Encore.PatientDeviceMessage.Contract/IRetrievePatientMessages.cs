namespace Encore.PatientDeviceMessage.Contract
{
    /// <summary>
    /// Messages sent to patients' devices.
    /// </summary>
    public interface IRetrievePatientMessages
    {
        PatientMessageSet GetInteractionMessages(string username, int country, int interactionId);

        MessageInteraction GetPatientMessagesInteraction(int interactionId);
    }
}
