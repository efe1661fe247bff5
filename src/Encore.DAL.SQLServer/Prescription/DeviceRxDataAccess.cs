using System;
using Encore.DAL.Interface.Prescription;
using Encore.DataContainers.Prescription;
using Encore.SqlServer.Contract;

namespace Encore.DAL.SQLServer.Prescription
{
    /// <summary>
    /// Device prescriptions with their settings, from the database.
    /// </summary>
    public class DeviceRxDataAccess : DALBase, IDeviceRxDataAccess
    {
        public DeviceRxData LoadByInteractionID(int interactionId)
        {
            throw new NotImplementedException();
        }

        public DeviceRxData LoadByPatientID(int patientId)
        {
            throw new NotImplementedException();
        }

        public DeviceRxData LoadDevicePrescriptionSettingsByDate(DateTime date, int patientId)
        {
            throw new NotImplementedException();
        }
    }
}
