using System;
using System.Collections.Generic;
using Encore.DAL.Interface;
using Encore.SqlServer.Contract;

namespace Encore.DAL.SQLServer
{
    /// <summary>
    /// Days of a patient's therapy data, from the database.
    /// </summary>
    public class PatientTherapyDataDataAccess : DALBase, IPatientTherapyDataDataAccess
    {
        public IList<DateTime> GetInactiveDaysByPatient(int patientId)
        {
            throw new NotImplementedException();
        }
    }
}
