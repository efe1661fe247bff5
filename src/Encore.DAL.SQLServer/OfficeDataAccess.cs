using System.Data;
using Encore.DAL.Interface;
using Encore.SqlServer.Contract;
using Encore.Utilities;

namespace Encore.DAL.SQLServer
{
    /// <summary>
    /// Offices of people, from the database.
    /// </summary>
    public class OfficeDataAccess : DALBase, IOfficeDataAccess
    {
        /// <summary>
        /// The office the user works for; 0 when the person is no user.
        /// </summary>
        public int GetOfficeIdByPersonId(int personId)
        {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetOfficeIdByPersonId"))
            {
                command.AddInParameter("@PersonID", SqlDbType.Int, personId);
                return Utility.GetSafeInt(DBEncore.ExecuteScalar(command));
            }
        }
    }
}
