using System;
using Encore.DataContainers;
using Encore.DataContainers.People;
using Encore.SqlServer.Contract;

namespace Encore.BL.Facades
{
    /// <summary>
    /// Patient details, time zone and auto-trial state.
    /// </summary>
    public class PatientFacade : DALBase
    {
        public static PatientFacade Factory()
        {
            return new PatientFacade();
        }

        public Patient GetPatientDetail(int patientId, string userName)
        {
            throw new NotImplementedException();
        }

        public EncoreTimeZone GetPatientTimeZone(int patientId)
        {
            throw new NotImplementedException();
        }

        public bool IsPatientStuckInAutoTrial(int patientId)
        {
            throw new NotImplementedException();
        }
    }
}
