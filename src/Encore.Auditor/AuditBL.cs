/*
 * Inserts one audit row through the InsertAuditLog stored procedure. The static LogAudit creates
 * an instance for each call and passes its arguments to the private Write. Write binds them as
 * typed parameters and runs the command.
 */
using System.Data;
using Encore.SqlServer.Contract;

namespace Encore.Auditor
{
    /// <summary>
    /// Writes audit rows.
    /// </summary>
    public class AuditBL : DALBase
    {
        /// <summary>
        /// Writes an audit row of the user's action on the patient.
        /// </summary>
        public static void LogAudit(UserAction action, int companyId, int officeId, int userId, int patientId, string details)
        {
            new AuditBL().Write(action, companyId, officeId, userId, patientId, details);
        }

        private void Write(UserAction action, int companyId, int officeId, int userId, int patientId, string details)
        {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("InsertAuditLog"))
            {
                // The action is bound as an Int, matching the numbers UserAction's members carry.
                command.AddInParameter("@UserActionID", SqlDbType.Int, action);
                command.AddInParameter("@CompanyID", SqlDbType.Int, companyId);
                command.AddInParameter("@OfficeID", SqlDbType.Int, officeId);
                command.AddInParameter("@UserID", SqlDbType.Int, userId);
                command.AddInParameter("@PatientID", SqlDbType.Int, patientId);
                command.AddInParameter("@Details", SqlDbType.NVarChar, details);
                // The insert runs here, and the using block disposes the command afterwards, also
                // when the call throws.
                DBEncore.ExecuteNonQuery(command);
            }
        }
    }
}
