using System;
using Encore.DAL.Interface;
using Encore.DataContainers;
using Encore.DI;

namespace Encore.BL.Facades
{
    /// <summary>
    /// Therapy devices of patients.
    /// </summary>
    public class DeviceFacade
    {
        /// <summary>
        /// A new DeviceFacade.
        /// </summary>
        public static DeviceFacade Factory()
        {
            return new DeviceFacade();
        }

        /// <summary>
        /// The last device that sent data for the patient between the two UTC times.
        /// </summary>
        public DeviceData GetLastDeviceModel(int patientId, DateTime dateBegin, DateTime dateEnd)
        {
            return ((ITherapyDeviceDataAccess)DIContext.GetObject("TherapyDeviceDataAccess")).GetLastDeviceModel(patientId, dateBegin, dateEnd);
        }
    }
}
