/*
 * Holds one office's header details and its phoned-in groups, keyed by a string.
 */
using System.Collections.Generic;

namespace Zentevik.Obtedex.ActiveReports.DataContainers.CrossPatient
{
    /// <summary>
    /// One office of the cross-patient phoned-in report and its groups by value.
    /// </summary>
    public class CrossPatientPhonedInOfficeGroup
    {
        public string OfficeName { get; set; }
        public string OfficeAddress1 { get; set; }
        public string OfficeAddress2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zipcode { get; set; }
        public string Country { get; set; }
        public int MinimumCompliance { get; set; }
        /// <summary>
        /// Starts empty; setting the indexer for a key already present replaces that group, while
        /// Add with such a key throws.
        /// </summary>
        public Dictionary<string, CrossPatientPhonedInGroup> CrossPatientPhonedInGroup { get; set; } = new Dictionary<string, CrossPatientPhonedInGroup>();
    }
}
