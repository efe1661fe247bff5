/*
 * Reads a patient's current mask prescription from the GetCurrentMaskPrescriptionByPatient
 * procedure. Only the equipment description of the first returned row is kept.
 */
using System.Data;
using Encore.DataContainers.Inventory;
using Encore.DataContainers.Prescription;
using Encore.SqlServer.Contract;
using Encore.Utilities;

namespace Encore.DAL.SQLServer.Prescription
{
    /// <summary>
    /// Mask prescriptions, from the database.
    /// </summary>
    public class MaskPrescriptionDataAccess : DALBase
    {
        /// <summary>
        /// The patient's current (latest) mask prescription; null when there is none.
        /// </summary>
        public MaskPrescriptionData LoadByPatientID(int patientId)
        {
            // Stays null unless a row comes back, so callers must check for null before they use
            // Equipment.
            MaskPrescriptionData mask = null;
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetCurrentMaskPrescriptionByPatient"))
            {
                command.AddInParameter("@PatientID", SqlDbType.Int, patientId);
                using (IDataReader reader = DBEncore.GetDataReader(command))
                {
                    // Later rows are never read, and only the Description column is mapped, so
                    // every other member of MaskPrescriptionData keeps its default.
                    if (reader.Read())
                    {
                        mask = new MaskPrescriptionData
                        {
                            Equipment = new Equipment { Description = Utility.GetSafeString(reader["Description"]) }
                        };
                    }
                }
            }
            return mask;
        }
    }
}
