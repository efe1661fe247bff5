using System.Data;
using Encore.DataContainers;
using Encore.BL.Facades;
using Encore.DataContainers.BusinessUnits;
using Encore.SqlServer.Contract;
using Encore.Utilities;

namespace Encore.BL
{
    /// <summary>
    /// Offices of the companies.
    /// </summary>
    public class OfficeManagement : DALBase
    {
        /// <summary>
        /// The office with its address; an empty office when there is none with that id.
        /// </summary>
        public Office GetOfficeInfo(int officeId)
        {
            var office = new Office { Address = new AddressData() };
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetOfficeByID"))
            {
                command.AddInParameter("@OfficeID", SqlDbType.Int, officeId);
                using (IDataReader reader = DBEncore.GetDataReader(command))
                {
                    if (reader.Read())
                    {
                        office.Name = Utility.GetSafeString(reader["Name"]);
                        office.Address = AppConfigFacade.ReadAddress(reader);
                    }
                }
            }
            return office;
        }
    }
}
