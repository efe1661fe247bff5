using System;
using Encore.DataContainers.Prescription;
using Encore.SqlServer.Contract;

namespace Encore.DAL.SQLServer.Prescription
{
    /// <summary>
    /// Mask prescriptions, from the database.
    /// </summary>
    public class MaskPrescriptionDataAccess : DALBase
    {
        public MaskPrescriptionData LoadByPatientID(int patientId)
        {
            throw new NotImplementedException();
        }
    }
}
