using System.Collections.Generic;
using Encore.Utilities.DataContainers;
using Zentevik.Obtedex.ActiveReports.DataContainers;
using Zentevik.Obtedex.ActiveReports.DataContainers.PatientMessages;
using Zentevik.Obtedex.ActiveReports.DataContainers.Questionnaires;
using EquipmentType = Encore.DataContainers.EquipmentType;

namespace Encore.ReportsManagement.Contract.Interfaces
{
    /// <summary>
    /// Printouts of single patient interactions and the patient history.
    /// </summary>
    public interface IRetrieveInteractionReportData
    {
        /// <summary>
        /// Get the print data needed for the HL7OrderData
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        HL7OrderData GetHL7OrderByOrderID(int orderId);

        /// <summary>
        /// Get the print data needed for the HL7OrderData
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        HL7OrderData GetHL7OrderByInteractionID(int interactionId);

        /// <summary>
        /// Get the print data needed for the PatientMessages Interaction
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        PatientMessagesData GetPatientMessagesData(int interactionId);

        /// <summary>
        /// Get the data needed for the Patient Cleared Messages Interaction
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        PatientMessagesClearedData GetPatientMessagesClearedData(int interactionId);

        /// <summary>
        /// Gets the equipment interaction
        /// </summary>
        /// <param name="interactionId"></param>
        /// <param name="patientId"></param>
        /// <param name="equipmentType"></param>
        /// <returns></returns>
        EquipmentInteraction GetEquipmentInteraction(int interactionId, int patientId, EquipmentType equipmentType);

        /// <summary>
        /// Returns the patient activation data for the interaction.
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        PatientActivationData GetPatientActivationData(int interactionId);

        /// <summary>
        /// Returns the patient deactivation data for the interaction.
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        PatientDeactivationData GetPatientDeactivationData(int interactionId);

        /// <summary>
        /// Returns the patient contacts for the patient and interaction.
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        PatientContactInteraction GetPatientContacts(int patientId, int interactionId);

        /// <summary>
        /// Returns the phoned-in compliance data for the interaction.
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        PhonedInComplianceData GetPhonedInComplianceDataByInteractionID(int interactionId);

        /// <summary>
        /// Returns the ESS questionnaire data for the interaction.
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        ESSQuestionnaireData GetESSQuestionnaires(int interactionId);

        /// <summary>
        /// Returns the FOSQ questionnaire data for the interaction.
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        FOSQQuestionnaireData GetFOSQQuestionnaires(int interactionId);

        /// <summary>
        /// Returns the short FOSQ questionnaire data for the interaction.
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        ShortFOSQQuestionnaireData GetShortFOSQQuestionnaires(int interactionId);

        /// <summary>
        /// Returns the follow-up questionnaire data for the interaction.
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        FollowUpQuestionnaireData GetFollowUpQuestionnaires(int interactionId);

        /// <summary>
        /// Returns the custom questionnaire data for the interaction.
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        CustomQuestionnaireInteractionData GetCustomQuestionaire(int interactionId);

        /// <summary>
        /// Returns the blank custom questionnaire data for the questionnaire.
        /// </summary>
        /// <param name="questionnaireId"></param>
        /// <returns></returns>
        CustomQuestionnaireInteractionData GetBlankCustomQuestionaire(int questionnaireId);

        /// <summary>
        /// Returns a DeviceRxInteraction for any Prescribe (Device Rx) Interaction that was tagged with the provided interaction ID.
        /// </summary>
        /// <param name="interactionId"></param>
        /// <param name="patientId"></param>
        /// <returns></returns>
        DeviceRxInteraction GetDeviceRxInteraction(int interactionId, int patientId);

        /// <summary>
        /// Get Patient History
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="useNHS"></param>
        /// <param name="patient"></param>
        /// <returns></returns>
        PatientHistoryData GetPatientHistoryData(int patientId, bool useNHS, Patient patient);

        /// <summary>
        /// Get PerformanceCheck Interaction Data by InteractionID
        /// </summary>
        /// <param name="interactionId"></param>
        /// <param name="patientId"></param>
        /// <returns></returns>
        PerformanceCheckData GetPerformanceCheckInteractionData(int interactionId, int patientId);

        /// <summary>
        /// Get ComplianceVIC Data by InteractionID
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        ComplianceVICData GetComplianceVicDataByInteractionID(int interactionId);

        /// <summary>
        /// Returns the ComplianceVIC90 data for the interaction.
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        ComplianceVIC90Data GetComplianceVic90DataByInteractionID(int interactionId);

        /// <summary>
        /// Returns the current and previous ComplianceVIC90 data for the patient and interaction.
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        IList<ComplianceVIC90Data> GetComplianceVIC90DataCurrentAndPreviousByInteraction(int patientId, int interactionId);

        /// <summary>
        /// Get the person's name.
        /// </summary>
        /// <param name="personId"></param>
        /// <returns></returns>
        PersonNameDC GetPersonName(int personId);

        /// <summary>
        /// Gets the patient data directly from patient view
        /// </summary>
        /// <param name="patientId"></param>
        /// <returns></returns>
        Patient GetPatientData(int patientId);
    }
}
