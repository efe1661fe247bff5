/*
 * Reads one patient's inactive days from the GetInactiveDaysByPatient procedure, one date per row,
 * and the facade passes this list straight to its callers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Encore.DAL.Interface;
using Encore.SqlServer.Contract;
using Encore.Utilities;

namespace Encore.DAL.SQLServer
{
    /// <summary>
    /// Days of a patient's therapy data, from the database.
    /// </summary>
    public class PatientTherapyDataDataAccess : DALBase, IPatientTherapyDataDataAccess
    {
        /// <summary>
        /// The patient's inactive days.
        /// </summary>
        public IList<DateTime> GetInactiveDaysByPatient(int patientId)
        {
            // When the procedure returns no rows, the method returns an empty list rather than
            // null.
            var days = new List<DateTime>();
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetInactiveDaysByPatient"))
            {
                command.AddInParameter("@PatientID", SqlDbType.Int, patientId);
                using (IDataReader reader = DBEncore.GetDataReader(command))
                {
                    // Rows keep the procedure's order, and nothing here sorts them or removes
                    // duplicates.
                    while (reader.Read())
                    {
                        days.Add(Utility.GetSafeDateTime(reader["InactiveDate"]));
                    }
                }
            }
            return days;
        }
    }
}
