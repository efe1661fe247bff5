/*
 * Bundles the inputs of a detail or trend therapy report: patient and device, the summarized view
 * and device sessions, display units, compliance rules and the day selection. The class only holds
 * values. Whoever builds it must fill every list, since none has an initializer and each starts
 * null.
 */
using System;
using System.Collections.Generic;
using Encore.BL.Summarization.PTD.View;
using Encore.DataContainers;
using Zentevik.Obtedex.TherapyDataContainers.PTD;

namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Everything a therapy (detail or trend) report needs.
    /// </summary>
    public class TherapyReportSettings
    {
        public string SoftwareVersion { get; set; }
        public Patient Patient { get; set; }
        public DeviceInfo DeviceData { get; set; }
        public PatientSummarizedTherapyDataView View { get; set; }
        public PatientTherapyDeviceData PTD { get; set; }
        public int MinimumComplianceHours { get; set; }
        public LeakDisplayed LeakDisplayed { get; set; }
        /// <summary>
        /// Qualified because this namespace declares its own UnitOfPressure enum, which the bare
        /// name would resolve to.
        /// </summary>
        public Encore.DataContainers.UnitOfPressure UnitOfPressure { get; set; }
        public UnitOfTemperature UnitOfTemperature { get; set; }
        public bool UseNHSNumber { get; set; }
        public bool IsOfficeInternational { get; set; }
        public bool IsPatientStuckInAutoTrial { get; set; }
        public List<DateTime> InactiveDays { get; set; }
        public List<DateTime> ExcludedDays { get; set; }
        public List<PatientEnteredComplianceData> PatientEnteredCompliance { get; set; }
        public int MaxDisplayDays { get; set; }
        public bool ReportComplianceByBlowertime { get; set; }
        public DateTime SelectionStart { get; set; }
        public DateTime SelectionEnd { get; set; }
        public bool shouldCombinePsuedoSessions { get; set; }
    }
}
