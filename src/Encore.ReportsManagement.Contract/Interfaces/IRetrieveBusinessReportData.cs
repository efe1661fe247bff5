using System;
using System.Collections.Generic;
using System.IO;
using Zentevik.Obtedex.ActiveReports.DataContainers;
using Zentevik.Obtedex.ActiveReports.DataContainers.CCBAudit;
using Zentevik.Obtedex.ActiveReports.DataContainers.CrossPatient;
using EquipmentType = Encore.DataContainers.EquipmentType;

namespace Encore.ReportsManagement.Contract.Interfaces
{
    /// <summary>
    /// Business reports across the company's patients.
    /// </summary>
    public interface IRetrieveBusinessReportData
    {
        /// <summary>
        /// Builds the cross-patient office groups for the given report settings.
        /// </summary>
        /// <param name="reportParameters"></param>
        /// <returns></returns>
        IList<CrossPatientOfficeGroup> BuildCrossPatientGroups(CrossPatientReportSettings reportParameters);

        /// <summary>
        /// Builds the cross-patient phoned-in office groups, keyed by an integer.
        /// </summary>
        /// <param name="reportParameters"></param>
        /// <returns></returns>
        IDictionary<int, CrossPatientPhonedInOfficeGroup> BuildCrossPatientPhonedInGroups(CrossPatientReportSettings reportParameters);

        /// <summary>
        /// Gets the data for the Mask Replacement Report
        /// </summary>
        /// <returns></returns>
        MaskReplacementData GetMaskReplacementData();

        /// <summary>
        /// Gets the full patient demographics
        /// </summary>
        /// <returns></returns>
        List<Patient> GetFullPatientDemographics();

        /// <summary>
        /// Gets the summary of the number of masks dispensed by each office for each equipment type
        /// </summary>
        /// <param name="softwareVersion"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="offices"></param>
        /// <param name="equipmentTypeList"></param>
        /// <param name="currentPrescription"></param>
        /// <param name="useNHSNumberFeature"></param>
        /// <returns></returns>
        MemoryStream GetDispensingReportDetails(string softwareVersion, DateTime startDate, DateTime endDate, List<int> offices, List<EquipmentType> equipmentTypeList, bool currentPrescription, bool useNHSNumberFeature);

        /// <summary>
        /// This Method gets the data for Company User Report
        /// </summary>
        /// <param name="softwareVersion"></param>
        /// <returns></returns>
        MemoryStream GetCompanyUserReportDetails(string softwareVersion);

        /// <summary>
        /// Gets the CNAM Billing report
        /// </summary>
        /// <param name="companyId"></param>
        /// <returns></returns>
        MemoryStream GetCNAMBillingReport(int companyId);

        /// <summary>
        /// Gets the data for the CCB Audit Report
        /// </summary>
        /// <param name="ccbNumber"></param>
        /// <returns></returns>
        CCBAuditData GetCCBAuditData(string ccbNumber);
    }
}
