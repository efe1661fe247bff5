namespace Zentevik.Obtedex.ActiveReports.DataContainers.CrossPatient
{
    /// <summary>
    /// One phoned-in record of a patient with the figures computed from it.
    /// </summary>
    public class CrossPatientPhonedInStatistics
    {
        public int PatientId { get; set; }
        public string FacilityPatientID { get; set; }
        public string PatientReference { get; set; }
        public string PatientName { get; set; }
        public double TotalDays { get; set; }
        public double AverageBlowerHours { get; set; }
        public double AverageComplianceHours { get; set; }
        public double PercentCompliant { get; set; }
        public PhonedInComplianceData PhonedInComplianceData { get; set; } = new PhonedInComplianceData();
    }
}
