/*
 * Reads a patient's therapy records: the inactive days come through the data access object that
 * the DI context builds by name, and the latest phone-in, compliance card and 90-day card come
 * from stored procedures called through the inherited DBEncore. The three latest-record methods
 * share one shape. Each builds a command with @PatientID, opens a reader and maps only the first
 * row, so a call with no row returns null. No state is kept between calls, so each call stands
 * alone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Encore.DAL.Interface;
using Encore.DI;
using Encore.SqlServer.Contract;
using Encore.Utilities;
using Zentevik.Obtedex.ActiveReports.DataContainers;

namespace Encore.BL.Facades
{
    /// <summary>
    /// A patient's inactive days and patient-entered compliance.
    /// </summary>
    public class PatientTherapyDataFacade : DALBase
    {
        /// <summary>
        /// A new PatientTherapyDataFacade.
        /// </summary>
        public static PatientTherapyDataFacade Factory()
        {
            return new PatientTherapyDataFacade();
        }

        /// <summary>
        /// The patient's inactive days.
        /// </summary>
        public IList<DateTime> GetInactiveDaysByPatient(int patientId)
        {
            // The DI context builds a new object on each call, and an unknown name makes its
            // dictionary lookup throw. The cast holds only while that name maps to a type
            // implementing IPatientTherapyDataDataAccess.
            var patientTherapyDataDAO = (IPatientTherapyDataDataAccess)DIContext.GetObject("PatientTherapyDataDataAccess");
            return patientTherapyDataDAO.GetInactiveDaysByPatient(patientId);
        }

        /// <summary>
        /// The patient's latest phoned-in compliance (UTC times); null when there is none.
        /// </summary>
        public PhonedInComplianceData GetPhoneInData(int patientId)
        {
            // Stays null unless the procedure returns a row, and that null is how callers learn
            // nothing was phoned in.
            PhonedInComplianceData phoneIn = null;
            // The using blocks dispose the command and the reader even when reading throws.
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetLatestPhoneInComplianceByPatient"))
            {
                command.AddInParameter("@PatientID", SqlDbType.Int, patientId);
                using (IDataReader reader = DBEncore.GetDataReader(command))
                {
                    // Only the first row is read, and any later rows are left unread.
                    if (reader.Read())
                    {
                        // Columns are read by name, so a column missing from the procedure's
                        // result makes this throw at run time.
                        phoneIn = new PhonedInComplianceData
                        {
                            InteractionTime = Utility.GetSafeDateTime(reader["InteractionTime"]),
                            TherapyStartDate = Utility.GetSafeDateTime(reader["TherapyStartDate"])
                        };
                    }
                }
            }
            return phoneIn;
        }

        /// <summary>
        /// The patient's latest compliance card (UTC times); null when there is none.
        /// </summary>
        public ComplianceVICData GetComplianceVICDataByPatient(int patientId)
        {
            // Follows the same steps as GetPhoneInData, but maps the device's start date instead
            // of the therapy start date.
            ComplianceVICData vic = null;
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetLatestComplianceVICByPatient"))
            {
                command.AddInParameter("@PatientID", SqlDbType.Int, patientId);
                using (IDataReader reader = DBEncore.GetDataReader(command))
                {
                    if (reader.Read())
                    {
                        vic = new ComplianceVICData
                        {
                            InteractionTime = Utility.GetSafeDateTime(reader["InteractionTime"]),
                            StartDateFromDevice = Utility.GetSafeDateTime(reader["StartDateFromDevice"])
                        };
                    }
                }
            }
            return vic;
        }

        /// <summary>
        /// The patient's latest 90-day compliance card (UTC times); null when there is none.
        /// </summary>
        public ComplianceVIC90Data GetComplianceVIC90DataLatestByPatient(int patientId)
        {
            ComplianceVIC90Data vic90 = null;
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetLatestComplianceVIC90ByPatient"))
            {
                command.AddInParameter("@PatientID", SqlDbType.Int, patientId);
                using (IDataReader reader = DBEncore.GetDataReader(command))
                {
                    if (reader.Read())
                    {
                        // The 90-day card carries both ends of its period, so it maps one more
                        // column than the other two cards.
                        vic90 = new ComplianceVIC90Data
                        {
                            InteractionTime = Utility.GetSafeDateTime(reader["InteractionTime"]),
                            StartDate = Utility.GetSafeDateTime(reader["StartDate"]),
                            EndDate = Utility.GetSafeDateTime(reader["EndDate"])
                        };
                    }
                }
            }
            return vic90;
        }
    }
}
