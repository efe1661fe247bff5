using Encore.DAL.Interface;
using Encore.DataContainers;
using Encore.DI;
using Zentevik.Obtedex.ActiveReports.DataContainers;

namespace Encore.BL.Facades
{
    /// <summary>
    /// Devices of therapy data downloads.
    /// </summary>
    public static class PatientTherapyDataManagementFacade
    {
        /// <summary>
        /// The device of the interaction's therapy data download.
        /// </summary>
        public static DeviceInfo GetDeviceTypeAndModel(int interactionId)
        {
            var deviceDAO = (ITherapyDeviceDataAccess)DIContext.GetObject("TherapyDeviceDataAccess");
            return MapDeviceDataToDevice(deviceDAO.GetDeviceByInteraction(interactionId));
        }

        /// <summary>
        /// The device's name, model, serial number and firmware version as a DeviceInfo.
        /// </summary>
        public static DeviceInfo MapDeviceDataToDevice(DeviceData deviceData)
        {
            return new DeviceInfo
            {
                DeviceName = deviceData.Description,
                DeviceModel = deviceData.Model,
                DeviceSerialNumber = deviceData.SerialNumber,
                DeviceFirmwareVersion = deviceData.DeviceFirmwareVersion
            };
        }
    }
}
