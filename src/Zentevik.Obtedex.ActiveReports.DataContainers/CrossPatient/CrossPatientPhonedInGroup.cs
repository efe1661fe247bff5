using System.Collections.Generic;

namespace Zentevik.Obtedex.ActiveReports.DataContainers.CrossPatient
{
    /// <summary>
    /// Phoned-in records of one group value, by patient id.
    /// </summary>
    public class CrossPatientPhonedInGroup
    {
        public string GroupTitle { get; set; }
        public string GroupTitleValue { get; set; }
        public Dictionary<int, List<CrossPatientPhonedInStatistics>> PatientStatistics { get; set; } = new Dictionary<int, List<CrossPatientPhonedInStatistics>>();
    }
}
