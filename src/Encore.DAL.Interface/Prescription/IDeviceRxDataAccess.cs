using System;
using Encore.DataContainers.Prescription;

namespace Encore.DAL.Interface.Prescription
{
    /// <summary>
    /// Device prescriptions with their settings.
    /// </summary>
    public interface IDeviceRxDataAccess
    {
        DeviceRxData LoadByInteractionID(int interactionId);

        DeviceRxData LoadByPatientID(int patientId);

        DeviceRxData LoadDevicePrescriptionSettingsByDate(DateTime date, int patientId);
    }
}
