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
        IList<CrossPatientOfficeGroup> BuildCrossPatientGroups(CrossPatientReportSettings reportParameters);
        IDictionary<int, CrossPatientPhonedInOfficeGroup> BuildCrossPatientPhonedInGroups(CrossPatientReportSettings reportParameters);
        MaskReplacementData GetMaskReplacementData();
        List<Patient> GetFullPatientDemographics();
        MemoryStream GetDispensingReportDetails(string softwareVersion, DateTime startDate, DateTime endDate, List<int> offices, List<EquipmentType> equipmentTypeList, bool currentPrescription, bool useNHSNumberFeature);
        MemoryStream GetCompanyUserReportDetails(string softwareVersion);
        MemoryStream GetCNAMBillingReport(int companyId);
        CCBAuditData GetCCBAuditData(string ccbNumber);
    }
}
