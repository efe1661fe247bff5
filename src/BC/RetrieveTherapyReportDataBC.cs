namespace Encore.ReportsManagement.BC
{
    using Encore.DAL.SQLServer;
    using Encore.DI;
    using Encore.ReportsManagement.SqlDA;
    using System;

    /// <summary>
    /// Encapsulates the Business Functionality for all the reports of the Modality Treatment Management module (only by accessing the Data access Layer).
    /// </summary>
    /// <class>RetrieveTherapyReportDataBC.cs</class>
    /// <namespace>Encore.ReportsManagement.BC</namespace>
    /// <assembly>Encore.ReportsManagement</assembly>
    /// <reference>Encore_HLD_Reports</reference>
    internal class RetrieveTherapyReportDataBC
    {
        /// <summary>
        /// Get the Low Saturation Threshold.
        /// Document Number -Encore_HLD_Reports - Clause 5.17.5.8.5
        /// </summary>
        /// <param name="patientId">PatientId</param>
        /// <returns>Returns LowThreshold</returns>
        internal int GetLowSaturationThreshold(int patientId)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");

            return reportsDA.GetLowSaturationThreshold(patientId);
        }

        /// <summary>
        /// Get the Download Start and End Time.
        /// Document Number -Encore_HLD_Reports - Clause 8.9.3
        /// </summary>
        /// <param name="interactionId">InteractionId</param>
        /// <returns>Returns DownloadStart/End DateTime stored in TherapyMaster</returns>
        internal Tuple<DateTime, DateTime, bool> GetDownloadEndpointsByInteractionId(int interactionId)
        {
            IReportsManagementDA reportsDA = (IReportsManagementDA)DIContext.GetObject("ReportsManagementDA");

            return reportsDA.GetDownloadEndpointsByInteractionId(interactionId);
        }
    }
}
