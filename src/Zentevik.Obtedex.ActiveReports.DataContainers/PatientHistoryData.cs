using System.Collections.Generic;

namespace Zentevik.Obtedex.ActiveReports.DataContainers
{
    /// <summary>
    /// Patient history: the patient and every printable interaction.
    /// </summary>
    public class PatientHistoryData
    {
        public Patient Patient { get; set; }
        public TherapyReportSettings TherapyReportSettings { get; set; }
        public List<InteractionData> ReportDataContainers { get; set; }
        public OtherReportSettings OtherReportSettings { get; set; }
    }
}
