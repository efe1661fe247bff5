/*
 * Holds the options a cross-patient report is run with. Only Offices starts non-empty; the enum
 * choices default to their 0 members and the times to DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace Zentevik.Obtedex.ActiveReports.DataContainers.CrossPatient
{
    /// <summary>
    /// What a cross-patient report is asked for.
    /// </summary>
    public class CrossPatientReportSettings
    {
        public string UserName { get; set; }
        public int CompanyID { get; set; }
        /// <summary>
        /// Starts as an empty list, so an unfilled request names no offices rather than null.
        /// </summary>
        public List<int> Offices { get; set; } = new List<int>();
        public CrossPatientFilters.ReportGroup GroupBy { get; set; }
        public CrossPatientFilters.EntityGroup FilterBy { get; set; }
        public int FilterValues { get; set; }
        public CrossPatientFilters.SortGroup SortBy { get; set; }
        /// <summary>
        /// An int rather than a bool, like the two ExcludePatientWith fields; the values it takes
        /// are decided by the code that reads it.
        /// </summary>
        public int IncludeDeletedPatients { get; set; }
        public bool IncludePatientSetupDate { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public bool ProcessAllData { get; set; }
        public bool UseNHSNumber { get; set; }
        public int MinimumCompliance { get; set; }
        public int ExcludePatientWithHOU { get; set; }
        public string Exclude { get; set; }
        /// <summary>
        /// A double, unlike HoursCounterDOT, which is an int.
        /// </summary>
        public double HoursCounterHOU { get; set; }
        public int ExcludePatientWithDOT { get; set; }
        public int HoursCounterDOT { get; set; }
    }
}
