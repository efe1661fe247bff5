using System.Collections.Generic;

namespace Zentevik.Obtedex.ActiveReports.DataContainers.CrossPatient
{
    /// <summary>
    /// Patients of one group value in an office.
    /// </summary>
    public class CrossPatientGroup
    {
        public string GroupTitle { get; set; }
        public string GroupTitleValue { get; set; }
        public List<CrossPatientStatistics> PatientStatistics { get; set; } = new List<CrossPatientStatistics>();
    }
}
