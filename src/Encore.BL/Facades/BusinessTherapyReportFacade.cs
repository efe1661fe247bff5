using System;
using System.IO;
using Encore.SqlServer.Contract;

namespace Encore.BL.Facades
{
    /// <summary>
    /// Business reports built from therapy usage.
    /// </summary>
    public class BusinessTherapyReportFacade : DALBase
    {
        public static BusinessTherapyReportFacade Factory()
        {
            return new BusinessTherapyReportFacade();
        }

        public MemoryStream GetCNAMBillingReport(int companyId)
        {
            throw new NotImplementedException();
        }
    }
}
