namespace Encore.PatientDeviceMessage.Contract
{
    /// <summary>
    /// Messages sent to patients' devices.
    /// </summary>
    public interface IRetrievePatientMessages
    {
        /// <summary>
        /// Gets the message interaction with all its messages.
        /// </summary>
        /// <param name="username"></param>
        /// <param name="country"></param>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        PatientMessageSet GetInteractionMessages(string username, int country, int interactionId);

        /// <summary>
        /// Gets the message interaction.
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        MessageInteraction GetPatientMessagesInteraction(int interactionId);
    }
}
