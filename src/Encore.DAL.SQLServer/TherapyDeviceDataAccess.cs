using System;
using Encore.DAL.Interface;
using Encore.DataContainers;
using Encore.SqlServer.Contract;

namespace Encore.DAL.SQLServer
{
    /// <summary>
    /// Devices that sent therapy data, from the database.
    /// </summary>
    public class TherapyDeviceDataAccess : DALBase, ITherapyDeviceDataAccess
    {
        public DeviceData GetLastDeviceModel(int patientId, DateTime dateBegin, DateTime dateEnd)
        {
            throw new NotImplementedException();
        }
    }
}
