using System;
using Encore.DataContainers;

namespace Encore.DAL.Interface
{
    /// <summary>
    /// Devices that sent therapy data.
    /// </summary>
    public interface ITherapyDeviceDataAccess
    {
        DeviceData GetLastDeviceModel(int patientId, DateTime dateBegin, DateTime dateEnd);

        DeviceData GetDeviceByInteraction(int interactionId);
    }
}
