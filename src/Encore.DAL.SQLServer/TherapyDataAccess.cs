using System;
using System.Collections.Generic;
using System.Data;
using Encore.DAL.Interface.Reporting;
using Encore.SqlServer.Contract;
using Encore.Utilities;

namespace Encore.DAL.SQLServer
{
    /// <summary>
    /// Therapy usage figures for reports, from the database.
    /// </summary>
    public class TherapyDataAccess : DALBase, ITherapyDataAccess
    {
        public DataSet GetCrossPatientStatistics(int companyId, DataTable patientIds, string entityType, DateTime startTime, DateTime endTime, int minutesPerDayToConsiderUsage, bool processAllData)
        {
            throw new NotImplementedException();
        }

        public DataSet GetCrossPatientPhonedInComplianceStatistics(string userName, int companyId, List<int> patientIds, string entityType, DateTime startTime, DateTime endTime)
        {
            throw new NotImplementedException();
        }

        public int GetPatientIDByInteraction(int interactionId)
        {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetPatientIDByInteraction"))
            {
                command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);
                return Utility.GetSafeInt(DBEncore.ExecuteScalar(command));
            }
        }
    }
}
