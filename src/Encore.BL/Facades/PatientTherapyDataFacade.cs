using System;
using System.Collections.Generic;
using Encore.SqlServer.Contract;
using Zentevik.Obtedex.ActiveReports.DataContainers;

namespace Encore.BL.Facades
{
    /// <summary>
    /// A patient's inactive days and patient-entered compliance.
    /// </summary>
    public class PatientTherapyDataFacade : DALBase
    {
        public static PatientTherapyDataFacade Factory()
        {
            return new PatientTherapyDataFacade();
        }

        public IList<DateTime> GetInactiveDaysByPatient(int patientId)
        {
            throw new NotImplementedException();
        }

        public PhonedInComplianceData GetPhoneInData(int patientId)
        {
            throw new NotImplementedException();
        }

        public ComplianceVICData GetComplianceVICDataByPatient(int patientId)
        {
            throw new NotImplementedException();
        }

        public ComplianceVIC90Data GetComplianceVIC90DataLatestByPatient(int patientId)
        {
            throw new NotImplementedException();
        }
    }
}
