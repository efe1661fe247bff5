using System;
using Encore.DataContainers.BusinessUnits;
using Encore.SqlServer.Contract;

namespace Encore.BL
{
    /// <summary>
    /// Offices of the companies.
    /// </summary>
    public class OfficeManagement : DALBase
    {
        public Office GetOfficeInfo(int officeId)
        {
            throw new NotImplementedException();
        }
    }
}
