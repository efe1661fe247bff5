/*
 * Extends InteractionData with a compliance summary over a period. The nullable counts and Best30
 * dates keep "not recorded" apart from zero or a real date.
 */
using System;

namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// 90-day compliance card (VIC90) data.
    /// </summary>
    public class ComplianceVIC90Data : InteractionData
    {
        public bool AverageCode { get; set; }
        public double AverageTherapyHoursPerDay { get; set; }
        public DateTime? Best30StartDate { get; set; }
        public DateTime? Best30EndDate { get; set; }
        /// <summary>
        /// A byte holds at most 255 days, enough for the 30-day and 90-day counts.
        /// </summary>
        public byte? CompliantDaysIn30DayPeriod { get; set; }
        public byte? CompliantDaysIn90DayPeriod { get; set; }
        public byte? DaysWithUsageIn90DayPeriod { get; set; }
        public string VIC90Code { get; set; }
        /// <summary>
        /// StartDate and EndDate are not nullable, so unset values stay DateTime.MinValue.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string ProvidedBy { get; set; }
        public string RecordedBy { get; set; }
        public bool NinetyDayRangeAchieved { get; set; }
    }
}
