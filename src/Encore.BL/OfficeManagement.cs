using System.Data;
using Encore.DataContainers;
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
            var office = new Office { Id = officeId, Address = new AddressData() };
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetOfficeByID"))
            {
                command.AddInParameter("@OfficeID", SqlDbType.Int, officeId);
                using (IDataReader reader = DBEncore.GetDataReader(command))
                {
                    if (reader.Read())
                    {
                        office.Name = Utility.GetSafeString(reader["Name"]);
                        office.Address.Street1 = Utility.GetSafeString(reader["Address1"]);
                        office.Address.Street2 = Utility.GetSafeString(reader["Address2"]);
                        office.Address.City = Utility.GetSafeString(reader["City"]);
                        office.Address.State = Utility.GetSafeString(reader["State"]);
                        office.Address.PostalCode = Utility.GetSafeString(reader["PostalCode"]);
                        office.Address.Country = Utility.GetSafeString(reader["Country"]);
                    }
                }
            }
            return office;
        }
    }
}
