using System;
using System.Collections.Generic;

namespace Encore.DAL.Interface
{
    /// <summary>
    /// Days of a patient's therapy data.
    /// </summary>
    public interface IPatientTherapyDataDataAccess
    {
        /// <summary>
        /// Gets the patient's inactive days.
        /// </summary>
        /// <param name="patientId"></param>
        /// <returns></returns>
        IList<DateTime> GetInactiveDaysByPatient(int patientId);
    }
}
