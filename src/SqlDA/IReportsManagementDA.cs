using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Zentevik.Obtedex.ActiveReports.DataContainers;
using Zentevik.Obtedex.ActiveReports.DataContainers.Questionnaires;
using Zentevik.Obtedex.ActiveReports.DataContainers.CCBAudit;
using Encore.Utilities.DataContainers;
using Encore.DataContainers;
using EquipmentType = Encore.DataContainers.EquipmentType;

namespace Encore.ReportsManagement.SqlDA
{
    /// <summary>
    /// Defines Report management data access methods
    /// </summary>
    public interface IReportsManagementDA
    {

        #region Device Interaction Data Fetch methods

        /// <summary>
        /// Gets the device interactions based on the patient and interaction id
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="interactionId"></param>
        /// <param name="eType"></param>
        /// <returns></returns>
        EquipmentInteraction GetEquipmentByInteraction(int patientId, int interactionId, EquipmentType eType);


        /// <summary>
        /// Fetches data required for generation of  ESS questionnaire report
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        ESSQuestionnaireData GetESSQuestionnaires(int interactionId);


        /// <summary>
        /// Fetches data required for generation of FOSQ questionnaire report
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        FOSQQuestionnaireData GetFOSQuestionnaires(int interactionId);

        /// <summary>
        /// Fetches data required for generation of Followup questionnaire report
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        FollowUpQuestionnaireData GetFollowUpQuestionnaires(int interactionId);

        /// <summary>
        /// Fetches data required for generation of Short FOSQ questionnaire report
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        ShortFOSQQuestionnaireData GetShortFOSQuestionnaires(int interactionId);

        /// <summary>
        /// Gets Device begin and end date and if patient had a full day on therapy for a given interaction id
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        Tuple<DateTime, DateTime, bool> GetDownloadEndpointsByInteractionId(int interactionId);

        /// <summary>
        /// Fetches data required to run custom questionnaire report
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        CustomQuestionnaireInteractionData GetCustomQuestionaire(int interactionId);

        /// <summary>
        /// Fetches custom Questionnaire template for the given id
        /// </summary>
        /// <param name="questionnaireTemplateId"></param>
        /// <returns></returns>
        CustomQuestionnaireInteractionData GetBlankCustomQuestionaire(int questionnaireTemplateId);

        #endregion Device Interaction Data Fetch methods

        #region PatientContactInteraction Methods

        /// <summary>
        /// Gets all Patient contacts based on patient Id and Interaction Id
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        PatientContactInteraction GetPatientContacts(int patientId, int interactionId);

        /// <summary>
        /// Gets all Patient Interactions of a given patient
        /// Tuple carries Interaction Id, Person Id
        /// </summary>
        /// <param name="patientId"></param>
        /// <returns></returns>
        List<Tuple<int, int>> GetPatientInteractions(int patientId);

        /// <summary>
        /// Gets patient data
        /// </summary>
        /// <param name="patientId"></param>
        /// <returns></returns>
        Patient GetPatientData(int patientId);
        #endregion

        #region CCB Audit

        /// <summary>
        /// Gets Data from the ccb history table
        /// </summary>
        /// <param name="ccbNumber"></param>
        /// <returns></returns>
        List<DeviceApprovalAuditEntryData> GetCCBAuditData(string ccbNumber);

        #endregion

        #region Compliance VIC

        /// <summary>
        /// Fetches data required to generate Compliance report VIC card
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        ComplianceVICData GetComplianceVICDataByInteraction(int interactionId);

        #endregion

        /// <summary>
        /// Fetches Device Performance check testing results
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        PerformanceCheckData GetDevicePerformanceCheckByInteractionID(int interactionId);

        /// <summary>
        /// Fetches Cross-patient data
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="offices"></param>
        /// <param name="orderBy"></param>
        /// <param name="filterBy"></param>
        /// <param name="includeInactive"></param>
        /// <param name="includePatientSetupDate"></param>
        /// <param name="patientSetupDateStart"></param>
        /// <param name="patientSetupDateEnd"></param>
        /// <returns></returns>
        DataSet GetCrossPatientData(int companyId, string offices, string orderBy, string filterBy, string includeInactive, bool includePatientSetupDate, DateTime patientSetupDateStart, DateTime patientSetupDateEnd);

        /// <summary>
        /// Returns Patient setup info.
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        PatientActivationData GetPatientActivationData(int interactionId);

        /// <summary>
        /// Returns Patient deactivation info.
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        PatientDeactivationData GetPatientDeactivationData(int interactionId);

        /// <summary>
        /// Returns last 30 days phoned in compliance information.
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        PhonedInComplianceData GetPhonedInComplianceDataByInteractionID(int interactionId);

        /// <summary>
        /// Returns Cross-patient compliance data
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="companyId"></param>
        /// <param name="offices"></param>
        /// <param name="orderBy"></param>
        /// <param name="filterBy"></param>
        /// <param name="includeInactive"></param>
        /// <returns></returns>
        DataTable GetCrossPatientPhonedInComplianceData(string userName, int companyId, string offices, string orderBy, string filterBy, string includeInactive);

        /// <summary>
        /// Gets the person name based on person id
        /// </summary>
        /// <param name="personId"></param>
        /// <returns></returns>
        PersonNameDC GetPersonName(int personId);

        /// <summary>
        /// Returns Number of low saturation events for patient
        /// </summary>
        /// <param name="patientId"></param>
        /// <returns></returns>
        int GetLowSaturationThreshold(int patientId);

        /// <summary>
        /// Returns Number of months min to replace the mask for a patient
        /// </summary>
        /// <param name="patientId"></param>
        /// <returns></returns>
        int GetMaskReplacementMonths(int patientId);

        /// <summary>
        /// Returns 1yr, current and previous phonedincompliancedatacontainers for the current interaction.
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        IList<ComplianceVIC90Data> GetComplianceVIC90DataCurrentAndPreviousByInteractionID(int patientId, int interactionId);

        /// <summary>
        /// Returns ComplianceVIC90 data.
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        ComplianceVIC90Data GetComplianceVIC90DataByInteractionID(int interactionId);
    }
}
