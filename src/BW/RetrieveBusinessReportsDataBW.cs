namespace Encore.ReportsManagement.BW
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using Encore.Auditor;
    using Encore.BL;
    using Encore.BL.Facades;
    using Encore.DAL.Interface;
    using Encore.DataContainers;
    using Encore.DataContainers.People;
    using Encore.DataContainers.Security;
    using Encore.DI;
    using Encore.Exception;
    using Encore.ReportsManagement.BC;
    using Encore.ReportsManagement.Contract.Interfaces;
    using Zentevik.Obtedex.ActiveReports.DataContainers;
    using Zentevik.Obtedex.ActiveReports.DataContainers.CCBAudit;
    using Zentevik.Obtedex.ActiveReports.DataContainers.CrossPatient;
    using EquipmentType = Encore.DataContainers.EquipmentType;
    using Patient = Zentevik.Obtedex.ActiveReports.DataContainers.Patient;

    /// <summary>
    /// Encapsulates the Business Workflow for all the reports of the Business Reports (only by accessing the Business Logic Layer).
    /// </summary>
    /// <class>RetrieveBusinessReportsDataBW</class>
    /// <project>Encore.ReportsManagement.BW</project>
    /// <namespace>Encore.ReportsManagement.BW</namespace>
    /// <assembly>Encore.ReportsManagement</assembly>
    /// <reference>Encore_HLD_Reports</reference>
    public class RetrieveBusinessReportsDataBW : IRetrieveBusinessReportData
    {
        /// <summary>
        /// Delegates the grouping to the business component with no authorization check or audit
        /// logging at this level.
        /// </summary>
        public IList<CrossPatientOfficeGroup> BuildCrossPatientGroups(CrossPatientReportSettings reportParameters)
        {
            RetrieveBusinessReportsDataBC reportDataRetriever = new RetrieveBusinessReportsDataBC();
            return reportDataRetriever.BuildCrossPatientGroups(reportParameters);
        }

        /// <summary>
        /// Results are keyed by an integer as the business component returns them, with no further
        /// processing here.
        /// </summary>
        public IDictionary<int, CrossPatientPhonedInOfficeGroup> BuildCrossPatientPhonedInGroups(CrossPatientReportSettings reportParameters)
        {
            var retriever = new RetrieveBusinessReportsDataBC();
            return retriever.BuildCrossPatientPhonedInGroups(reportParameters);
        }

        /// <summary>
        /// Gets the data for the Mask Replacement Report
        /// </summary>
        /// <returns>The data</returns>
        public MaskReplacementData GetMaskReplacementData()
        {
            BusinessReportFacade facade = BusinessReportFacade.Factory();
            IList<MaskReplacementDetails> dataList = facade.GetMaskReplacementCandidates();

            List<MaskReplacementDetailsData> detailData = dataList.Select(d => new MaskReplacementDetailsData()
                {
                    DaysToExpire = d.DaysToExpire,
                    LastMaskPrescriptionDate = d.LastMaskPrescriptionDate,
                    InteractionID = d.InteractionID,
                    LastMaskPrescriptionMaskType = d.LastMaskPrescriptionMaskType,
                    MaskReplacementRate = d.MaskReplacementRate,
                    MaskReplacementMonths = d.MaskReplacementMonths,
                    InsuranceName = d.InsuranceName,
                    PlanName = d.PlanName,
                    ClinicianName = d.ClinicianName,
                    Email = d.Email,
                    HomePhone = d.HomePhone,
                    PostalCode = d.PostalCode,
                    State = d.State,
                    City = d.City,
                    Address1 = d.Address1,
                    Address2 = d.Address2,
                    LastName = d.LastName,
                    FirstName = d.FirstName,
                    Active = d.Active
                }).ToList();

            var data = new MaskReplacementData
                {
                    Details = detailData
                };

            return data;
        }

        /// <summary>
        /// Gets the full patient demographics
        /// </summary>
        /// <returns>The list of patients</returns>
        public List<Patient> GetFullPatientDemographics()
        {
            BusinessReportFacade facade = BusinessReportFacade.Factory();
            IList<FullDemographicsDetails> dataList = facade.GetFullDemographics();

            List<Patient> patientList = new List<Patient>();
            foreach (FullDemographicsDetails dataItem in dataList)
            {
                var patient = CoreReportUtilities.MapFulldemographicsDetailsToPatient(dataItem);
                patientList.Add(patient);
            }

            return patientList;
        }

        /// <summary>
        /// Gets the summary of the number of masks dispensed by each office for each equipment type
        /// </summary>
        /// <param name="startDate">The start date of the report</param>
        /// <param name="endDate">The end date of the report</param>
        /// <param name="offices">The list of offices to summarize</param>
        /// <param name="equipmentTypeList">The equipment type</param>
        /// <returns>The data</returns>
        public MemoryStream GetDispensingReportDetails(string softwareVersion, DateTime startDate, DateTime endDate, List<int> offices, List<EquipmentType> equipmentTypeList, bool currentPrescription, bool useNHSNumberFeature)
        {
            BusinessReportFacade facade = BusinessReportFacade.Factory();
            if (!SecurityFacade.IsAuthorized("BusinessReports"))
            {
                throw new SecurityException("Unauthorized access", MethodBase.GetCurrentMethod().DeclaringType);
            }

            // The identity is cast with "as", so a principal that is not an EncoreIdentity gives
            // null and fails where its members are first used.
            EncoreIdentity identity = Thread.CurrentPrincipal.Identity as EncoreIdentity;

            MemoryStream stream = facade.GetDispensingReportDetails(softwareVersion, startDate, endDate, offices, equipmentTypeList, currentPrescription, useNHSNumberFeature, identity);
            // The audit entry is written only after the stream is built, so a failed build is not
            // audited.
            AuditBL.LogAudit(UserAction.Dispensing, identity.CompanyId, GetOfficeIdByPersonId(identity.UserId), identity.UserId, 0, string.Empty);
            return stream;
        }

        /// <summary>
        /// This Method gets the data for Company User Report
        /// </summary>
        /// <param name="softwareVersion">Version of Encore.</param>
        /// <returns>Excel Report of the User Data.</returns>
        public MemoryStream GetCompanyUserReportDetails(string softwareVersion)
        {
            //Check usecase specific security
            if (!SecurityFacade.IsAuthorized("BusinessReports"))
            {
                throw new SecurityException("Unauthorized access", MethodBase.GetCurrentMethod().DeclaringType);
            }

            EncoreIdentity identity = Thread.CurrentPrincipal.Identity as EncoreIdentity;

            // get content
            BusinessReportFacade facade = BusinessReportFacade.Factory();
            MemoryStream stream = facade.GetCompanyUserReportDetails(softwareVersion, identity);
            // This report is audited with the same Dispensing action as the dispensing report.
            AuditBL.LogAudit(UserAction.Dispensing, identity.CompanyId, GetOfficeIdByPersonId(identity.UserId), identity.UserId, 0, string.Empty);
            return stream;
        }

        /// <summary>
        /// <para>Gets the CNAM Billing report</para>
        /// </summary>
        /// <param name="companyId">Provide Company Id.</param>
        /// <returns>MemoryStream</returns>
        public MemoryStream GetCNAMBillingReport(int companyId)
        {
            //Check usecase specific security
            if (!SecurityFacade.IsAuthorized("BusinessReports"))
            {
                throw new SecurityException("Unauthorized access", MethodBase.GetCurrentMethod().DeclaringType);
            }

            EncoreIdentity identity = Thread.CurrentPrincipal.Identity as EncoreIdentity;

            BusinessTherapyReportFacade facade = BusinessTherapyReportFacade.Factory();
            MemoryStream stream = facade.GetCNAMBillingReport(companyId);
            // The audit records the caller's company and office, not the companyId the report was
            // built for.
            AuditBL.LogAudit(UserAction.Dispensing, identity.CompanyId, GetOfficeIdByPersonId(identity.UserId), identity.UserId, 0, string.Empty);
            return stream;
        }

        /// <summary>
        /// Gets the data for the CCB Audit Report
        /// </summary>
        /// <param name="ccbNumber">The CCB ticket number</param>
        /// <returns>The device approval changes made under the ticket, with their country names</returns>
        public CCBAuditData GetCCBAuditData(string ccbNumber)
        {
            RetrieveBusinessReportsDataBC reportDataRetriever = new RetrieveBusinessReportsDataBC();
            return reportDataRetriever.GetCCBAuditData(ccbNumber);
        }

        /// <summary>
        /// Gets the Office Id for the person
        /// </summary>
        /// <param name="personId">The person's Id</param>
        /// <returns>The office ID the person is registered to</returns>
        private static int GetOfficeIdByPersonId(int personId)
        {
            IOfficeDataAccess accessor = (IOfficeDataAccess)DIContext.GetObject("OfficeDataAccess");
            return accessor.GetOfficeIdByPersonId(personId);
        }
    }
}
