/*
 * Carries the compliance figures a patient phoned in as plain values; nothing here checks or
 * computes them.
 */
using System;

namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Compliance figures phoned in by the patient.
    /// </summary>
    public class PhonedInComplianceData : InteractionData
    {
        public int InteractionID { get; set; }
        public double TotalTherapyHours { get; set; }
        public int TotalSessions4Hours { get; set; }
        /// <summary>
        /// Unsigned 32-bit value; nothing in this class checks it against the other figures.
        /// </summary>
        public uint Checksum { get; set; }
        public int HumidifierSetting { get; set; }
        public double TotalBlowerHours { get; set; }
        public DateTime TherapyStartDate { get; set; }
        /// <summary>
        /// Averages and 4-hour session counts are stored as supplied; nothing here derives them
        /// from the totals.
        /// </summary>
        public double TherapyHours7DayAverage { get; set; }
        public double TherapyHours30DayAverage { get; set; }
        public int SessionsMoreThan4HoursIn7Days { get; set; }
        public int SessionsMoreThan4HoursIn30Days { get; set; }
    }
}
