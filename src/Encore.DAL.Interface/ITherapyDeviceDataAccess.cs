using System;
using Encore.DataContainers;

namespace Encore.DAL.Interface
{
    /// <summary>
    /// Devices that sent therapy data.
    /// </summary>
    public interface ITherapyDeviceDataAccess
    {
        /// <summary>
        /// Gets the device of the patient's latest download between the two UTC times.
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="dateBegin"></param>
        /// <param name="dateEnd"></param>
        /// <returns></returns>
        DeviceData GetLastDeviceModel(int patientId, DateTime dateBegin, DateTime dateEnd);

        /// <summary>
        /// Gets the device of the interaction's download.
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        DeviceData GetDeviceByInteraction(int interactionId);
    }
}
