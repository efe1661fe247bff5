using System;

namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// A span of compliance the patient reported (phone-in, VIC, VIC90).
    /// </summary>
    public class PatientEnteredComplianceData
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public PatientEnteredComplianceType ComplianceType { get; set; }
    }

    /// <summary>
    /// Source of patient-entered compliance.
    /// </summary>
    public enum PatientEnteredComplianceType
    {
        PhoneInSession,
        PatientLifetimeCompliance,
        PatientLifetimeCompliance90Day
    }
}
