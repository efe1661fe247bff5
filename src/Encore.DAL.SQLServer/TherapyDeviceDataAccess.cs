using System;
using System.Data;
using Encore.DAL.Interface;
using Encore.DataContainers;
using Encore.SqlServer.Contract;
using Encore.Utilities;

namespace Encore.DAL.SQLServer
{
    /// <summary>
    /// Devices that sent therapy data, from the database.
    /// </summary>
    public class TherapyDeviceDataAccess : DALBase, ITherapyDeviceDataAccess
    {
        /// <summary>
        /// The device of the patient's latest download with sessions between the two UTC times;
        /// a device with no fields set when there is none.
        /// </summary>
        public DeviceData GetLastDeviceModel(int patientId, DateTime dateBegin, DateTime dateEnd)
        {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetLastDeviceModel"))
            {
                command.AddInParameter("@PatientID", SqlDbType.Int, patientId);
                command.AddInParameter("@DateBegin", SqlDbType.DateTime, dateBegin);
                command.AddInParameter("@DateEnd", SqlDbType.DateTime, dateEnd);
                return ReadDevice(command);
            }
        }

        /// <summary>
        /// The device of the interaction's download; a device with no fields set when there is none.
        /// </summary>
        public DeviceData GetDeviceByInteraction(int interactionId)
        {
            using (ISqlCommandWrapper command = DBEncore.CreateCommand("GetDeviceByInteraction"))
            {
                command.AddInParameter("@InteractionID", SqlDbType.Int, interactionId);
                return ReadDevice(command);
            }
        }

        private DeviceData ReadDevice(ISqlCommandWrapper command)
        {
            var device = new DeviceData();
            using (IDataReader reader = DBEncore.GetDataReader(command))
            {
                if (reader.Read())
                {
                    device.Model = Utility.GetSafeString(reader["DeviceModel"]);
                    device.Description = Utility.GetSafeString(reader["DeviceDescription"]);
                    device.SerialNumber = Utility.GetSafeString(reader["SerialNumber"]);
                    device.DeviceFirmwareVersion = Utility.GetSafeString(reader["FirmwareVersion"]);
                }
            }
            return device;
        }
    }
}
