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
        ReportTemplate GetReportTemplateByID(int templateID);
        DeviceRxInteraction GetPrescriptionFromPSTD(PatientSummarizedTherapyData pstd, int patientId);
        WaveformReportSettings GetWaveformReportData(int patientId, Patient patient, DateTime selectedDate);
        WaveformReportSettings GetWaveformReportData(int patientId, Patient patient, DateTime selectedDate, PatientSummarizedTherapyDataView view);
        TherapyReportSettings GetTherapyReportSettings(string softwareVersion, int patientID, Patient patient, DateTime startDate, DateTime endDate, bool reportComplianceByBlowerTime, int maxDetailDays);
        TherapyReportSettings GetTherapyReportSettings(int patientID, DateTime startDate, DateTime endDate, int maxDetailDays);
        TherapyReportSettings GetTherapyReportSettings(int patientID, DateTime startDate, DateTime endDate);
        TherapyReportSettings GetTherapyReportSettings(string softwareVersion, int interactionID, Patient patient, bool reportComplianceByBlowerTime, int maxDetailDays);
        TherapyReportSettings GetTherapyReportSettings(string softwareVersion, PatientTherapyDeviceData ptd, PatientSummarizedTherapyDataView view, PatientDemographics patDemographics, DeviceData deviceData, int minHoursPerDay, UnitOfPressure unitOfPressure, LeakDisplayed leakDisplayed, Country country, int maxDetailDays);
        TherapyReportSettings GetTherapyReportSettings(string softwareVersion, PatientTherapyDeviceData ptd, PatientSummarizedTherapyDataView view, PatientDemographics patDemographics, DeviceData deviceData, int minHoursPerDay, UnitOfPressure unitOfPressure, LeakDisplayed leakDisplayed, Country country, DateTime selectionStartDate, DateTime selectionEndDate, int maxDetailDays);
        TherapyReportSettings GetTherapyReportSettings(string softwareVersion, int patientID, Patient patient, DateTime startDate, DateTime endDate, bool IncludeInActiveDays, int minimumHours, bool reportComplianceByBlowerTime, int maxDetailDays);
        TherapyReportSettings GetTherapyReportSettings(string softwareVersion, int patientID, Patient patient, DateTime startDate, DateTime endDate, bool includeInActiveDays, int minimumHours, bool reportComplianceByBlowerTime, int maxDetailDays, bool useUKFeatureNHSNumber);
        TherapyReportSettings GetTherapyReportSettings(int patientID, DateTime startDate, DateTime endDate, bool includeInActiveDays, int minimumHours, int maxDetailDays);
        TherapyReportSettings GetTherapyReportSettings(int patientID, DateTime startDate, DateTime endDate, bool IncludeInActiveDays, int minimumHours, bool reportComplianceByBlowerTime, int maxDetailDays);
        TherapyReportSettings GetTherapyReportSettings(int patientID, DateTime startDate, DateTime endDate, bool includeInActiveDays, bool reportComplianceByBlowerTime, int maxDetailDays);
        TherapyReportSettings GetTherapyReportSettings(string softwareVersion, int patientID, Patient patient, DateTime startDate, DateTime endDate, bool reportComplianceByBlowerTime, int maxDetailDays, bool useUKFeatureNHSNumber);
        TherapyReportSettings GetTherapyReportSettings(string softwareVersion, PatientTherapyDeviceData ptd, PatientSummarizedTherapyDataView view, DeviceData deviceData, DateTime startDate, DateTime endDate, TherapyDataReportParameters reportParams);
        TherapyReportSettings GetTherapyReportSettings(string softwareVersion, int refPatientId, byte[] data, ReferralPatient referralPatient, double tzOffset);
        Tuple<DateTime, DateTime, bool> GetDownloadEndpointsByInteractionId(int interactionId);
        int GetTemplateIDNumber(int patientID, TherapyDataReportType reportType);
        int HandleVentTemplates(int templateID, SortedList<DateTime, DataModeSourceSpan> spans);
    }
}
