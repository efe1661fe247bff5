using Zentevik.Obtedex.ActiveReports.DataContainers;

namespace Encore.DataContainers
{
    /// <summary>
    /// Report parameters handed in with therapy data; a null value means not supplied.
    /// </summary>
    public class TherapyDataReportParameters
    {
        public Patient PatientDemographics { get; set; }
        public int? MaxDetailDays { get; set; }
        public float? MinimumComplianceHours { get; set; }
        public bool? ReportComplianceByBlowerTime { get; set; }
        public bool? IsPatientStuckInAutoIQTrial { get; set; }
        public bool? IsOfficeInternational { get; set; }
        public LeakDisplayed LeakDisplayed { get; set; }
        public UnitOfPressure UnitOfPressure { get; set; }
        public UnitOfTemperature UnitOfTemperature { get; set; }
    }
}
