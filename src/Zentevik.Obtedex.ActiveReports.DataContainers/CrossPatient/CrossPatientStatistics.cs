/*
 * Holds one patient's figures on the cross-patient report. The only constructor takes all eight
 * values, so an instance cannot be created without supplying each of them, although the properties
 * stay settable afterwards. Values are stored as given, with no range checks on percentCompliant
 * or averageHoursOfUse.
 */
using System;

namespace Zentevik.Obtedex.ActiveReports.DataContainers.CrossPatient
{
    /// <summary>
    /// Therapy figures of one patient on the cross-patient report.
    /// </summary>
    public class CrossPatientStatistics
    {
        /// <summary>
        /// The patient's figures for the report.
        /// </summary>
        public CrossPatientStatistics(string patientName, string patientId, string governmentId, int totalDays, double averageHoursOfUse,
            double percentCompliant, DateTime patientSetupDate, DateTime? firstActivityDate)
        {
            PatientName = patientName;
            PatientId = patientId;
            GovernmentId = governmentId;
            TotalDays = totalDays;
            AverageHoursOfUse = averageHoursOfUse;
            PercentCompliant = percentCompliant;
            PatientSetupDate = patientSetupDate;
            FirstActivityDate = firstActivityDate;
        }

        public string PatientName { get; set; }
        /// <summary>
        /// Text here, whereas CrossPatientPhonedInStatistics keys patients by an int id.
        /// </summary>
        public string PatientId { get; set; }
        public string GovernmentId { get; set; }
        public int TotalDays { get; set; }
        public double AverageHoursOfUse { get; set; }
        public double PercentCompliant { get; set; }
        /// <summary>
        /// Required, while FirstActivityDate below can be null when there is no activity.
        /// </summary>
        public DateTime PatientSetupDate { get; set; }
        public DateTime? FirstActivityDate { get; set; }
    }
}
