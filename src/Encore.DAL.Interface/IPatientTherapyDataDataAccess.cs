using System;
using System.Collections.Generic;

namespace Encore.DAL.Interface
{
    /// <summary>
    /// Days of a patient's therapy data.
    /// </summary>
    public interface IPatientTherapyDataDataAccess
    {
        IList<DateTime> GetInactiveDaysByPatient(int patientId);
    }
}
