using System;
using Encore.DataContainers;
using Zentevik.Obtedex.ActiveReports.DataContainers;

namespace Encore.BL.Facades
{
    /// <summary>
    /// Devices of therapy data downloads.
    /// </summary>
    public static class PatientTherapyDataManagementFacade
    {
        public static DeviceInfo GetDeviceTypeAndModel(int interactionId)
        {
            throw new NotImplementedException();
        }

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
