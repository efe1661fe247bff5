using System;
using Encore.PatientDeviceMessage.Contract;
using Encore.SqlServer.Contract;

namespace Encore.PatientDeviceMessage
{
    /// <summary>
    /// Messages sent to patients' devices, from the database.
    /// </summary>
    public class RetrievePatientMessages : DALBase, IRetrievePatientMessages
    {
        public PatientMessageSet GetInteractionMessages(string username, int country, int interactionId)
        {
            throw new NotImplementedException();
        }

        public MessageInteraction GetPatientMessagesInteraction(int interactionId)
        {
            throw new NotImplementedException();
        }
    }
}
