/*
 * Maps the interaction type ids stored in the database to names. Every value is explicit, from 1
 * to 19, so each member must keep the number of its database id.
 */
namespace Encore.DataContainers
{
    /// <summary>
    /// Interaction type ids of the database.
    /// </summary>
    public enum InteractionTypes
    {
        /// <summary>
        /// No member is 0, so a default InteractionTypes value matches no name.
        /// </summary>
        PrescribeDeviceRx = 1,
        PAPInventory = 2,
        ETInventory = 3,
        PatientManagement = 4,
        PatientInformationUpdate = 5,
        GetFosqQuestionnaireResults = 6,
        GetShortFOSQQuestionnaireResults = 7,
        GetEssQuestionnaireResults = 8,
        GetFollowUpQuestionnaireData = 9,
        GetInCenterComplianceData = 10,
        GetComplianceVicData = 11,
        GetVIC90ComplianceData = 12,
        PatientActivation = 13,
        PatientDeactivation = 14,
        ReceiveCustomQuestionnaireResponses = 15,
        PerformanceCheck = 16,
        PatientMessages = 17,
        PatientMessagesCleared = 18,
        OrderData = 19
    }
}
