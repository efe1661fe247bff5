// Stand-in for the device-format prescription converter. The device's own prescription format is
// not read: the prescription in force is taken as the one the device ran, for the patient, timed
// at the session's end.
using Encore.DataContainers.Prescription;
using Zentevik.Obtedex.TherapyDataContainers.PSTD;

namespace Encore.BL.PrescriptionConversion
{
    /// <summary>
    /// Stand-in: turns the prescription a device ran into an Encore prescription.
    /// </summary>
    public static class PrescriptionConverter
    {
        /// <summary>
        /// A copy of the prescription in force, or null when there is none.
        /// </summary>
        public static DeviceRxData ConvertUDFRxToEncoreRx(int patientId, SessionInformation session, DeviceRxData deviceRx, double patientTimeZoneOffset)
        {
            if (deviceRx == null)
            {
                return null;
            }

            return new DeviceRxData
            {
                Device = deviceRx.Device,
                ModelNumber = deviceRx.ModelNumber,
                CircuitType = deviceRx.CircuitType,
                InteractionTime = session.EndTime,
                CreatedByPersonID = deviceRx.CreatedByPersonID,
                PrescribedByPersonID = deviceRx.PrescribedByPersonID,
                PrescriptionType = deviceRx.PrescriptionType,
                RxState = deviceRx.RxState,
                DeviceRxSettings = deviceRx.DeviceRxSettings
            };
        }
    }
}
