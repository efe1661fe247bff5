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
        /// <summary>
        /// Per patient of the table's PatientId column: the days with usage between the dates, the
        /// average hours a day and the percent of days whose usage reaches the minimum minutes.
        /// </summary>
        public DataSet GetCrossPatientStatistics(int companyId, DataTable patientIds, string entityType, DateTime startTime, DateTime endTime, int minutesPerDayToConsiderUsage, bool processAllData)
        {
            var ids = new List<int>();
            foreach (DataRow row in patientIds.Rows)
            {
                ids.Add(Utility.GetSafeInt(row["PatientId"]));
            }

            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetCrossPatientStatistics"))
            {
                command.AddInParameter("@CompanyID", SqlDbType.Int, companyId);
                command.AddInParameter("@PatientIDs", SqlDbType.NVarChar, string.Join(",", ids));
                command.AddInParameter("@StartTime", SqlDbType.DateTime, startTime);
                command.AddInParameter("@EndTime", SqlDbType.DateTime, endTime);
                command.AddInParameter("@MinutesPerDay", SqlDbType.Int, minutesPerDayToConsiderUsage);
                command.AddInParameter("@ProcessAllData", SqlDbType.Bit, processAllData);
                return DBEncore.GetDataSet(command);
            }
        }

        /// <summary>
        /// The phone-in records of the patients taken between the dates, one row per record.
        /// </summary>
        public DataSet GetCrossPatientPhonedInComplianceStatistics(string userName, int companyId, List<int> patientIds, string entityType, DateTime startTime, DateTime endTime)
        {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetCrossPatientPhonedInComplianceStatistics"))
            {
                command.AddInParameter("@UserName", SqlDbType.NVarChar, userName);
                command.AddInParameter("@CompanyID", SqlDbType.Int, companyId);
                command.AddInParameter("@PatientIDs", SqlDbType.NVarChar, string.Join(",", patientIds));
                command.AddInParameter("@StartTime", SqlDbType.DateTime, startTime);
                command.AddInParameter("@EndTime", SqlDbType.DateTime, endTime);
                return DBEncore.GetDataSet(command);
            }
        }

        /// <summary>
        /// The id of the interaction's patient, 0 when none.
        /// </summary>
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
