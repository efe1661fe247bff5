using System;
using Encore.DAL.Interface;
using Encore.SqlServer.Contract;

namespace Encore.DAL.SQLServer
{
    /// <summary>
    /// Offices of people, from the database.
    /// </summary>
    public class OfficeDataAccess : DALBase, IOfficeDataAccess
    {
        public int GetOfficeIdByPersonId(int personId)
        {
            throw new NotImplementedException();
        }
    }
}
