using System;
using Encore.DataContainers.Prescription;

namespace Encore.DAL.Interface.Prescription
{
    /// <summary>
    /// Device prescriptions with their settings.
    /// </summary>
    public interface IDeviceRxDataAccess
    {
        /// <summary>
        /// Loads the prescription tagged with the interaction.
        /// </summary>
        /// <param name="interactionId"></param>
        /// <returns></returns>
        DeviceRxData LoadByInteractionID(int interactionId);

        /// <summary>
        /// Loads the patient's latest prescription.
        /// </summary>
        /// <param name="patientId"></param>
        /// <returns></returns>
        DeviceRxData LoadByPatientID(int patientId);

        /// <summary>
        /// Loads the patient's prescription in force at the UTC date.
        /// </summary>
        /// <param name="date"></param>
        /// <param name="patientId"></param>
        /// <returns></returns>
        DeviceRxData LoadDevicePrescriptionSettingsByDate(DateTime date, int patientId);
    }
}
