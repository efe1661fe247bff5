using System;
using System.Collections.Generic;
using Encore.BL.Summarization.PTD.View;
using Encore.DataContainers;
using Zentevik.Obtedex.ActiveReports.DataContainers;
using Zentevik.Obtedex.TherapyDataContainers.Base;
using Zentevik.Obtedex.TherapyDataContainers.PSTD;
using Zentevik.Obtedex.TherapyDataContainers.PTD;
using UnitOfPressure = Encore.DataContainers.UnitOfPressure;

namespace Encore.ReportsManagement.Contract.Interfaces
{
    /// <summary>
    /// Therapy and waveform report settings, templates and prescriptions.
    /// </summary>
    public interface IRetrieveTherapyReportData
    {
        /// <summary>
        /// This function returns the report template by template ID.
        /// </summary>
        /// <param name="templateID"></param>
        /// <returns></returns>
        ReportTemplate GetReportTemplateByID(int templateID);

        /// <summary>
        /// Returns the device prescription from the patient summarized therapy data.
        /// </summary>
        /// <param name="pstd"></param>
        /// <param name="patientId"></param>
        /// <returns></returns>
        DeviceRxInteraction GetPrescriptionFromPSTD(PatientSummarizedTherapyData pstd, int patientId);

        /// <summary>
        /// retrieve waveform report information
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="patient"></param>
        /// <param name="selectedDate"></param>
        /// <returns></returns>
        WaveformReportSettings GetWaveformReportData(int patientId, Patient patient, DateTime selectedDate);

        /// <summary>
        /// retrieve waveform report information
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="patient"></param>
        /// <param name="selectedDate"></param>
        /// <param name="view"></param>
        /// <returns></returns>
        WaveformReportSettings GetWaveformReportData(int patientId, Patient patient, DateTime selectedDate, PatientSummarizedTherapyDataView view);

        /// <summary>
        /// This function returns the Therapy report settings for the given interaction and patient
        /// </summary>
        /// <param name="softwareVersion"></param>
        /// <param name="patientID"></param>
        /// <param name="patient"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="reportComplianceByBlowerTime"></param>
        /// <param name="maxDetailDays"></param>
        /// <returns></returns>
        TherapyReportSettings GetTherapyReportSettings(string softwareVersion, int patientID, Patient patient, DateTime startDate, DateTime endDate, bool reportComplianceByBlowerTime, int maxDetailDays);

        /// <summary>
        /// Returns the therapy report settings for the patient and date range.
        /// </summary>
        /// <param name="patientID"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="maxDetailDays"></param>
        /// <returns></returns>
        TherapyReportSettings GetTherapyReportSettings(int patientID, DateTime startDate, DateTime endDate, int maxDetailDays);

        /// <summary>
        /// Returns the therapy report settings for the patient and date range.
        /// </summary>
        /// <param name="patientID"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        TherapyReportSettings GetTherapyReportSettings(int patientID, DateTime startDate, DateTime endDate);

        /// <summary>
        /// Returns the therapy report settings for the interaction and patient.
        /// </summary>
        /// <param name="softwareVersion"></param>
        /// <param name="interactionID"></param>
        /// <param name="patient"></param>
        /// <param name="reportComplianceByBlowerTime"></param>
        /// <param name="maxDetailDays"></param>
        /// <returns></returns>
        TherapyReportSettings GetTherapyReportSettings(string softwareVersion, int interactionID, Patient patient, bool reportComplianceByBlowerTime, int maxDetailDays);

        /// <summary>
        /// This function returns the Therapy report settings for PTD
        /// </summary>
        /// <param name="softwareVersion"></param>
        /// <param name="ptd"></param>
        /// <param name="view"></param>
        /// <param name="patDemographics"></param>
        /// <param name="deviceData"></param>
        /// <param name="minHoursPerDay"></param>
        /// <param name="unitOfPressure"></param>
        /// <param name="leakDisplayed"></param>
        /// <param name="country"></param>
        /// <param name="maxDetailDays"></param>
        /// <returns></returns>
        TherapyReportSettings GetTherapyReportSettings(string softwareVersion, PatientTherapyDeviceData ptd, PatientSummarizedTherapyDataView view, PatientDemographics patDemographics, DeviceData deviceData, int minHoursPerDay, UnitOfPressure unitOfPressure, LeakDisplayed leakDisplayed, Country country, int maxDetailDays);

        /// <summary>
        /// Returns the therapy report settings for PTD over the selection date range.
        /// </summary>
        /// <param name="softwareVersion"></param>
        /// <param name="ptd"></param>
        /// <param name="view"></param>
        /// <param name="patDemographics"></param>
        /// <param name="deviceData"></param>
        /// <param name="minHoursPerDay"></param>
        /// <param name="unitOfPressure"></param>
        /// <param name="leakDisplayed"></param>
        /// <param name="country"></param>
        /// <param name="selectionStartDate"></param>
        /// <param name="selectionEndDate"></param>
        /// <param name="maxDetailDays"></param>
        /// <returns></returns>
        TherapyReportSettings GetTherapyReportSettings(string softwareVersion, PatientTherapyDeviceData ptd, PatientSummarizedTherapyDataView view, PatientDemographics patDemographics, DeviceData deviceData, int minHoursPerDay, UnitOfPressure unitOfPressure, LeakDisplayed leakDisplayed, Country country, DateTime selectionStartDate, DateTime selectionEndDate, int maxDetailDays);

        /// <summary>
        /// This function returns the Therapy report settings for the given interaction and patient
        /// </summary>
        /// <param name="softwareVersion"></param>
        /// <param name="patientID"></param>
        /// <param name="patient"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="IncludeInActiveDays"></param>
        /// <param name="minimumHours"></param>
        /// <param name="reportComplianceByBlowerTime"></param>
        /// <param name="maxDetailDays"></param>
        /// <returns></returns>
        TherapyReportSettings GetTherapyReportSettings(string softwareVersion, int patientID, Patient patient, DateTime startDate, DateTime endDate, bool IncludeInActiveDays, int minimumHours, bool reportComplianceByBlowerTime, int maxDetailDays);

        /// <summary>
        /// Returns the therapy report settings for the patient and date range.
        /// </summary>
        /// <param name="softwareVersion"></param>
        /// <param name="patientID"></param>
        /// <param name="patient"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="includeInActiveDays"></param>
        /// <param name="minimumHours"></param>
        /// <param name="reportComplianceByBlowerTime"></param>
        /// <param name="maxDetailDays"></param>
        /// <param name="useUKFeatureNHSNumber"></param>
        /// <returns></returns>
        TherapyReportSettings GetTherapyReportSettings(string softwareVersion, int patientID, Patient patient, DateTime startDate, DateTime endDate, bool includeInActiveDays, int minimumHours, bool reportComplianceByBlowerTime, int maxDetailDays, bool useUKFeatureNHSNumber);

        /// <summary>
        /// Returns the therapy report settings for the patient and date range.
        /// </summary>
        /// <param name="patientID"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="includeInActiveDays"></param>
        /// <param name="minimumHours"></param>
        /// <param name="maxDetailDays"></param>
        /// <returns></returns>
        TherapyReportSettings GetTherapyReportSettings(int patientID, DateTime startDate, DateTime endDate, bool includeInActiveDays, int minimumHours, int maxDetailDays);

        /// <summary>
        /// Returns the therapy report settings for the patient and date range.
        /// </summary>
        /// <param name="patientID"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="IncludeInActiveDays"></param>
        /// <param name="minimumHours"></param>
        /// <param name="reportComplianceByBlowerTime"></param>
        /// <param name="maxDetailDays"></param>
        /// <returns></returns>
        TherapyReportSettings GetTherapyReportSettings(int patientID, DateTime startDate, DateTime endDate, bool IncludeInActiveDays, int minimumHours, bool reportComplianceByBlowerTime, int maxDetailDays);

        /// <summary>
        /// Returns the therapy report settings for the patient and date range.
        /// </summary>
        /// <param name="patientID"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="includeInActiveDays"></param>
        /// <param name="reportComplianceByBlowerTime"></param>
        /// <param name="maxDetailDays"></param>
        /// <returns></returns>
        TherapyReportSettings GetTherapyReportSettings(int patientID, DateTime startDate, DateTime endDate, bool includeInActiveDays, bool reportComplianceByBlowerTime, int maxDetailDays);

        /// <summary>
        /// Returns the therapy report settings for the patient and date range.
        /// </summary>
        /// <param name="softwareVersion"></param>
        /// <param name="patientID"></param>
        /// <param name="patient"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="reportComplianceByBlowerTime"></param>
        /// <param name="maxDetailDays"></param>
        /// <param name="useUKFeatureNHSNumber"></param>
        /// <returns></returns>
        TherapyReportSettings GetTherapyReportSettings(string softwareVersion, int patientID, Patient patient, DateTime startDate, DateTime endDate, bool reportComplianceByBlowerTime, int maxDetailDays, bool useUKFeatureNHSNumber);

        /// <summary>
        /// This function returns the Therapy report settings for PTD
        /// </summary>
        /// <param name="softwareVersion"></param>
        /// <param name="ptd"></param>
        /// <param name="view"></param>
        /// <param name="deviceData"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="reportParams"></param>
        /// <returns></returns>
        TherapyReportSettings GetTherapyReportSettings(string softwareVersion, PatientTherapyDeviceData ptd, PatientSummarizedTherapyDataView view, DeviceData deviceData, DateTime startDate, DateTime endDate, TherapyDataReportParameters reportParams);

        /// <summary>
        /// This function returns the Therapy report settings for PTD
        /// </summary>
        /// <param name="softwareVersion"></param>
        /// <param name="refPatientId"></param>
        /// <param name="data"></param>
        /// <param name="referralPatient"></param>
        /// <param name="tzOffset"></param>
        /// <returns></returns>
        TherapyReportSettings GetTherapyReportSettings(string softwareVersion, int refPatientId, byte[] data, ReferralPatient referralPatient, double tzOffset);

        /// <summary>
        /// This function returns the End Points of the therapy data downloads
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        Tuple<DateTime, DateTime, bool> GetDownloadEndpointsByInteractionId(int interactionId);

        /// <summary>
        /// Return the report template based on the report type and whether or not to include the histogram and pareto charts
        /// </summary>
        /// <param name="patientID"></param>
        /// <param name="reportType"></param>
        /// <returns></returns>
        int GetTemplateIDNumber(int patientID, TherapyDataReportType reportType);

        /// <summary>
        /// Check report type and source span of data in order to determine whether to report "vent" data or normal PAP
        /// </summary>
        /// <param name="templateID"></param>
        /// <param name="spans"></param>
        /// <returns></returns>
        int HandleVentTemplates(int templateID, SortedList<DateTime, DataModeSourceSpan> spans);
    }
}
