using System;
using System.Collections.Generic;
using System.Data;

namespace Encore.DAL.Interface.Reporting
{
    /// <summary>
    /// Therapy usage figures for reports.
    /// </summary>
    public interface ITherapyDataAccess
    {
        /// <summary>
        /// Gets each patient's days of use, average hours and percent compliant between the dates.
        /// </summary>
        /// <param name="companyId"></param>
        /// <param name="patientIds"></param>
        /// <param name="entityType"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="minutesPerDayToConsiderUsage"></param>
        /// <param name="processAllData"></param>
        /// <returns></returns>
        DataSet GetCrossPatientStatistics(int companyId, DataTable patientIds, string entityType, DateTime startTime, DateTime endTime, int minutesPerDayToConsiderUsage, bool processAllData);

        /// <summary>
        /// Gets the patients' phone-in records between the dates.
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="companyId"></param>
        /// <param name="patientIds"></param>
        /// <param name="entityType"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        DataSet GetCrossPatientPhonedInComplianceStatistics(string userName, int companyId, List<int> patientIds, string entityType, DateTime startTime, DateTime endTime);

        /// <summary>
        /// Gets the id of the interaction's patient.
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        int GetPatientIDByInteraction(int interactionId);
    }
}
