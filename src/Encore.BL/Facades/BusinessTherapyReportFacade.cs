using System.Data;
using System.IO;
using Encore.SqlServer.Contract;

namespace Encore.BL.Facades
{
    /// <summary>
    /// Business reports built from therapy usage.
    /// </summary>
    public class BusinessTherapyReportFacade : DALBase
    {
        /// <summary>
        /// A new BusinessTherapyReportFacade.
        /// </summary>
        public static BusinessTherapyReportFacade Factory()
        {
            return new BusinessTherapyReportFacade();
        }

        /// <summary>
        /// The company's active patients with a government id and their therapy usage (days used,
        /// hours), as a CSV spreadsheet.
        /// </summary>
        public MemoryStream GetCNAMBillingReport(int companyId)
        {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetCNAMBillingReport"))
            {
                command.AddInParameter("@CompanyID", SqlDbType.Int, companyId);
                using (DataTable table = DBEncore.GetDataTable(command))
                {
                    return CsvSpreadsheet.Write(table);
                }
            }
        }
    }
}
