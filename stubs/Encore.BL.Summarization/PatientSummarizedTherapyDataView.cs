// Stand-in for the therapy-data summarization engine's view: it carries the patient, the day
// range of the view and the excluded days, and no summarized figures.
using System;
using System.Collections.Generic;

namespace Encore.BL.Summarization.PTD.View
{
    /// <summary>
    /// Stand-in: the patient, the days viewed and the days left out.
    /// </summary>
    public class PatientSummarizedTherapyDataView
    {
        public int PatientId { get; set; }
        public EncoreDay Day { get; set; }
        public DateTime DataStartDate { get; set; }
        public DateTime DataEndDate { get; set; }
        public List<DateTime> ExcludedDays { get; set; }
    }
}
