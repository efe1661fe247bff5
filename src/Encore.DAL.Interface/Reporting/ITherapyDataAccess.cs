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
        DataSet GetCrossPatientStatistics(int companyId, DataTable patientIds, string entityType, DateTime startTime, DateTime endTime, int minutesPerDayToConsiderUsage, bool processAllData);

        DataSet GetCrossPatientPhonedInComplianceStatistics(string userName, int companyId, List<int> patientIds, string entityType, DateTime startTime, DateTime endTime);

        int GetPatientIDByInteraction(int interactionId);
    }
}
