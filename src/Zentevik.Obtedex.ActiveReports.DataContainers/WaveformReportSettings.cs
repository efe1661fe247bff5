/*
 * Bundles the inputs of a waveform report: patient, device, summarized view and a selected date
 * range.
 */
using System;
using Encore.BL.Summarization.PTD.View;

namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Everything a waveform report needs.
    /// </summary>
    public class WaveformReportSettings
    {
        public Patient Patient { get; set; }
        public DateTime SelectionStartDate { get; set; }
        public DateTime SelectionEndDate { get; set; }
        public PatientSummarizedTherapyDataView View { get; set; }
        public DeviceInfo DeviceData { get; set; }
        public bool IsOfficeInternational { get; set; }
        public bool IsPatientStuckInAutoTrial { get; set; }
        /// <summary>
        /// A string here, unlike the enum-typed UnitOfPressure in TherapyReportSettings.
        /// </summary>
        public string UnitOfPressure { get; set; }
    }
}
