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
        HL7OrderData GetHL7OrderByOrderID(int orderId);
        HL7OrderData GetHL7OrderByInteractionID(int interactionId);
        PatientMessagesData GetPatientMessagesData(int interactionId);
        PatientMessagesClearedData GetPatientMessagesClearedData(int interactionId);
        EquipmentInteraction GetEquipmentInteraction(int interactionId, int patientId, EquipmentType equipmentType);
        PatientActivationData GetPatientActivationData(int interactionId);
        PatientDeactivationData GetPatientDeactivationData(int interactionId);
        PatientContactInteraction GetPatientContacts(int patientId, int interactionId);
        PhonedInComplianceData GetPhonedInComplianceDataByInteractionID(int interactionId);
        ESSQuestionnaireData GetESSQuestionnaires(int interactionId);
        FOSQQuestionnaireData GetFOSQQuestionnaires(int interactionId);
        ShortFOSQQuestionnaireData GetShortFOSQQuestionnaires(int interactionId);
        FollowUpQuestionnaireData GetFollowUpQuestionnaires(int interactionId);
        CustomQuestionnaireInteractionData GetCustomQuestionaire(int interactionId);
        CustomQuestionnaireInteractionData GetBlankCustomQuestionaire(int questionnaireId);
        DeviceRxInteraction GetDeviceRxInteraction(int interactionId, int patientId);
        PatientHistoryData GetPatientHistoryData(int patientId, bool useNHS, Patient patient);
        PerformanceCheckData GetPerformanceCheckInteractionData(int interactionId, int patientId);
        ComplianceVICData GetComplianceVicDataByInteractionID(int interactionId);
        ComplianceVIC90Data GetComplianceVic90DataByInteractionID(int interactionId);
        IList<ComplianceVIC90Data> GetComplianceVIC90DataCurrentAndPreviousByInteraction(int patientId, int interactionId);
        PersonNameDC GetPersonName(int personId);
        Patient GetPatientData(int patientId);
    }
}
